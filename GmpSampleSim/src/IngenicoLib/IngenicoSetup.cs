/*
 * Drives a fiscal cash register through the GMP library for requests that arrive as JSON text.
 * IngenicoIslem is the entry point. A settings request pairs with the device, reads its
 * departments and bank applications, and answers with a serialized Islem. A sale request maps each
 * item's tax rate to a department read earlier, sells the items on a ticket opened by StartTicket,
 * and pays in cash or by card through GetPayment. All calls share static state: CurrentInterface,
 * set by InterfaceCreate, and the active transaction handle, set by AddTrxHandles and cleared by
 * DeleteTrxHandles after a close, so pairing must run before any sale.
 */
using Ingenico_Start.YazarKasa;
using Newtonsoft.Json;
using SrvIngenico.YazarKasa;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using IngenicoLib;

namespace IngenicoLib
{
    /// <summary>
    /// All members are static, so the whole process shares one current interface and one active
    /// transaction handle; concurrent callers would act on the same ticket.
    /// </summary>
    public static class IngenicoSetup
    {


        public static IngenicoInfo ingenicoInfo;


        /// <summary>
        /// Interface handle passed to every device call. InterfaceCreate sets it to the last handle
        /// the library lists; it stays 0 until then.
        /// </summary>
        public static uint CurrentInterface;
        /// <summary>
        /// Passed by ref to FP3_StartPairingInit in pair, which fills it with the device's pairing
        /// answer; it is null before the first pairing.
        /// </summary>
        private static GmpSampleSim.ST_GMP_PAIR_RESP pairingResp;

        /// <summary>
        /// Maps an interface handle to the 24-byte unique id used when a transaction is started;
        /// ClearTransactionUniqueId zeroes an entry once its ticket is voided or printed.
        /// </summary>
        static  Dictionary<uint, byte[]> TransactionUniqueIdList;

        static Dictionary<uint, GmpSampleSim.ST_DEPARTMENT[]> TransactionDepartmentList;

        static Dictionary<uint, GmpSampleSim.ST_TAX_RATE[]> TransactionTaxRateList;
        static Dictionary<uint, GmpSampleSim.ST_EXCHANGE[]> TransactionExchangeList;


        /// <summary>
        /// Backing field of ACTIVE_TRX_HANDLE. A value of 0 means no open transaction, which is the
        /// condition StartTicket checks before it opens a new one.
        /// </summary>
        public static ulong ActiveTransactionHandle;
        
        /// <summary>
        /// Passed to FP3_Start and AddTrxHandles on every start; it stays 0 unless a caller assigns
        /// it.
        /// </summary>
        public static byte isBackground;

        /// <summary>
        /// Reset to 0 at the start of GetDepartmans and filled by ref from FP3_GetTaxRates_Ex.
        /// </summary>
        private static int numberOfTotalTaxRates;



        /// <summary>
        /// Replaces Turkish letters with ASCII look-alikes, lower case first and then upper case,
        /// for text placed in replies. Example: "EŞLEŞME BAŞARILI" becomes "ESLESME BASARILI". A
        /// plain "i" or "I" is left untouched; only "ı" and "İ" are changed.
        /// </summary>
        public static string TurkisCharekter(string Yazi)
        {

            string EasyChanges = Yazi;
            EasyChanges = EasyChanges.Replace("ü", "u");
            EasyChanges = EasyChanges.Replace("ı", "i");
            EasyChanges = EasyChanges.Replace("ö", "o");
            EasyChanges = EasyChanges.Replace("ü", "u");
            EasyChanges = EasyChanges.Replace("ş", "s");
            EasyChanges = EasyChanges.Replace("ğ", "g");
            EasyChanges = EasyChanges.Replace("ç", "c");

            EasyChanges = EasyChanges.Replace("Ü", "U");
            EasyChanges = EasyChanges.Replace("İ", "I");
            EasyChanges = EasyChanges.Replace("Ö", "O");
            EasyChanges = EasyChanges.Replace("Ü", "U");
            EasyChanges = EasyChanges.Replace("Ş", "S");
            EasyChanges = EasyChanges.Replace("Ğ", "G");
            EasyChanges = EasyChanges.Replace("Ç", "C");


            return EasyChanges;
        }

        /// <summary>
        /// Asks the library for the text of the code in a 256-byte buffer and builds a HATA reply
        /// from it. The code is printed in hex and padded to four digits: 0x90D gives "
        /// INGENICO@Z@HATA@090D : " followed by the text. The leading space is part of the result.
        /// </summary>
        public static string DisplayErrorMessage(UInt32 errorCode)
        {
            byte[] messageBuffer = new byte[256];
            GmpSampleSim.GMPSmartDLL.GetErrorMessage(errorCode, messageBuffer);
            string Sonuc = " INGENICO@Z@HATA@" + errorCode.ToString("X2").PadLeft(4, '0') + " : " + GmpSampleSim.GMP_Tools.GetStringFromBytes(messageBuffer);

            return Sonuc;
        }



        /// <summary>
        /// Only the transaction handle is kept; hInt and IsBackGround are not stored. The new
        /// handle replaces any active one, including a 0 returned by a failed start.
        /// </summary>
        private static void AddTrxHandles(UInt32 hInt, UInt64 hTrx, byte IsBackGround)
        {

            ACTIVE_TRX_HANDLE = hTrx;
        }


        /// <summary>
        /// For 0x90D the transaction is started again with the stored unique id, and a 0x820 answer
        /// from that start is followed by reloading the ticket. Every other code is only turned
        /// into message text. The text is that of the restart's result, or of the given code when no
        /// restart happens.
        /// </summary>
        public static string HandleErrorCode(UInt32 errorCode)
        {

            UInt64 handle = 0;
            UInt32 result = errorCode;
            if (errorCode == 0x90d)
            {
                // need to reload Transaction
                result = GmpSampleSim.GMPSmartDLL.FP3_Start(CurrentInterface, ref handle, isBackground, GetUniqueIdByInterface(CurrentInterface),
                 24, TsmSign, (TsmSign == null ? 0 : TsmSign.Length), null, 0, 10000);
                // The restart's handle becomes the active one before its result is checked, so
                // later calls use it even when the start returned an error.
                AddTrxHandles(CurrentInterface, handle, isBackground);
                if (result == 0x820)
                    result = ReloadTransaction();

            }

            return DisplayErrorMessage(result);
        }


        /// <summary>
        /// Picks up a ticket the device still holds. It sends the same option-flag call that
        /// StartTicket makes, then reads the ticket. The ticket read is not used further; only the
        /// result code comes back, and the first nonzero code stops the sequence.
        /// </summary>
        private static UInt32 ReloadTransaction()
        {
            UInt32 resultCode = 0;
            GmpSampleSim.ST_TICKET pTicket = new GmpSampleSim.ST_TICKET();
            UInt64 Value = 0;

            resultCode = GmpSampleSim.GMPSmartDLL.FP3_OptionFlags(CurrentInterface, GetTransactionHandle(CurrentInterface), ref Value, 0x07, 0x00, 10000);
            if (resultCode != 0)
                return resultCode;

            resultCode = GmpSampleSim.Json_GMPSmartDLL.FP3_GetTicket(CurrentInterface, GetTransactionHandle(CurrentInterface), ref pTicket, 10000);
            if (resultCode != 0)
                return resultCode;

            return resultCode;
        }


        /// <summary>
        /// Sells one item of amount 100 (1.00 in hundredths) in TL on department deptIndex - 1, so
        /// callers pass a 1-based index: 1 becomes 0. A deptIndex of 0 wraps to byte 255. The count
        /// is 0 with precision 3. The item goes on a new or open ticket through StartTicket and is
        /// not paid.
        /// </summary>
        public static Int32 DepartmentSaleTest(Int32 deptIndex)
        {

            UInt32 resultCode = 0;
            String szName = "";
            String szBarcode = "";
            Int32 Amount = 100;
            ushort CurrencyCode = (ushort)GmpSampleSim.ECurrency.CURRENCY_TL;
            byte UnitType = 3; // 1:KG, 2:GRAM, 3:PCS
            UInt32 NumberOfPcs = 0;
            byte CountPrecition = 3;

            GmpSampleSim.ST_TICKET pTicket = new GmpSampleSim.ST_TICKET();

            GmpSampleSim.ST_ITEM stItem = new GmpSampleSim.ST_ITEM();

            stItem.type = 0x01;
            stItem.subType = 0x00;
            stItem.deptIndex = (byte)(deptIndex - 1);
            stItem.amount = (uint)Amount;
            stItem.currency = CurrencyCode;
            stItem.count = NumberOfPcs;
            stItem.unitType = UnitType;
            stItem.pluPriceIndex = 0; // not a plu transaction
            stItem.countPrecition = CountPrecition;
            stItem.name = szName;
            stItem.barcode = szBarcode;

            // A failed start returns its code at once; StartTicket has already closed the
            // transaction when the close succeeded.
            resultCode = StartTicket(GmpSampleSim.TTicketType.TProcessSale);
            if (resultCode != 0)
                return (int)resultCode;

            UInt32 pinHandle = GmpSampleSim.GMPSmartDLL.FiscalPrinter_GetHandle();

            resultCode = GmpSampleSim.Json_GMPSmartDLL.FP3_ItemSale(CurrentInterface, GetTransactionHandle(CurrentInterface), ref stItem, ref pTicket, 10000);
            if (resultCode != 0)
            {
                HandleErrorCode(resultCode);
                return (Int32)resultCode;
            }

            HandleErrorCode(resultCode);

            return (Int32)resultCode;
        }



        /// <summary>
        /// Sells one item and pays it in cash on the same ticket. The price is in hundredths. The
        /// count is sent with precision 0, so SatisMiktar is whole units. When StartTicket fails no
        /// item is sent, and when the item sale fails no payment is attempted. The reply is OK text
        /// or HATA text carrying the first failing code.
        /// </summary>
        public static string KalemSatis( Int32 SatisFiyat, Int32 SatisMiktar, Int32 departman, string barkod, string urunAdi)
        {



            UInt32 resultCode = 0;
            GmpSampleSim.ST_TICKET pTicket = new GmpSampleSim.ST_TICKET();
            GmpSampleSim.ST_ITEM stItem = new GmpSampleSim.ST_ITEM();


            string Sonuc = "";
            stItem.type = 0x01;  // You must send the item with valid data
            stItem.subType = 0x00; 
            stItem.deptIndex = (byte)departman;   // if department index is 0 then this is a PLU transaction and must have PLU index and PLU number // step will start from 1. if you are going to send 0 it will take Default Department which is 1 
            stItem.amount =  (uint)SatisFiyat;
            stItem.currency = (ushort)GmpSampleSim.ECurrency.CURRENCY_TL;   // if you are not sure then just send it as TL, otherwise ECR device will not display correct the total amount and payment amount 
            stItem.count = (uint)SatisMiktar;  // this precision according to the Unit Type selection
            stItem.unitType = 0; // 1:KG, 2:GRAM, 3:PCS
            stItem.pluPriceIndex = 0; // not a plu transaction
            stItem.countPrecition = 0; // 0.001 or 0.00 this precision is used while calculating a sub-total
            stItem.name =urunAdi;
            stItem.barcode = barkod;

            resultCode = StartTicket(GmpSampleSim.TTicketType.TProcessSale);
            if (resultCode != 0)
            {
                HandleErrorCode(resultCode);
            }
            else
            {
                UInt32 pinHandle = GmpSampleSim.GMPSmartDLL.FiscalPrinter_GetHandle();

                resultCode = GmpSampleSim.Json_GMPSmartDLL.FP3_ItemSale(CurrentInterface, GetTransactionHandle(CurrentInterface), ref stItem, ref pTicket, 10000);
                if (resultCode == 0)
                {
                    ushort CurrencyCode = (ushort)GmpSampleSim.ECurrency.CURRENCY_TL;
                    // One cash request with amount 0, as in SatisBitir. GetPayment prints and
                    // closes the receipt only if the ticket's payment then covers its total.
                    GmpSampleSim.ST_PAYMENT_REQUEST[] stPaymentRequest = new GmpSampleSim.ST_PAYMENT_REQUEST[1];
                    for (int ctr = 0; ctr < stPaymentRequest.Length; ctr++)
                    {
                        stPaymentRequest[ctr] = new GmpSampleSim.ST_PAYMENT_REQUEST();
                    }

                    stPaymentRequest[0].typeOfPayment = (uint)GmpSampleSim.ETypeOfPayment.PAYMENT_CASH;
                    stPaymentRequest[0].subtypeOfPayment = (uint)GmpSampleSim.ESubTypeOfPayment.SUBTYPE_OF_PAYMENT_NONE;
                    stPaymentRequest[0].payAmount = 0;
                    stPaymentRequest[0].payAmountCurrencyCode = CurrencyCode;
                    resultCode = GetPayment(stPaymentRequest, 1);
                }
            }
            // The OK reply needs both the item sale and the payment to succeed.
            if (resultCode == 0)
                Sonuc = "INGENICO@E@OK@Eslesme Basarili";
            else
                Sonuc = "INGENICO@E@HATA@Nakit Satış Hata " + HandleErrorCode(resultCode);

            return Sonuc;
        }



        /// <summary>
        /// Zeroes the first 24 bytes of the id kept for the interface; an interface with no entry
        /// is left as it is. It is called after a ticket is voided or fully printed, before or
        /// after its close.
        /// </summary>
        public static void ClearTransactionUniqueId(UInt32 InterfaceHandle)
        {
            if (TransactionUniqueIdList.ContainsKey(InterfaceHandle))
                Array.Clear(TransactionUniqueIdList[InterfaceHandle], 0, 24);
        }




        /// <summary>
        /// Cancels every line of the active ticket, then closes the transaction. The handle is
        /// dropped and the unique id cleared only after both steps return 0. A failure at either
        /// step returns that code and leaves the handle active. GetPayment calls this when a
        /// payment fails.
        /// </summary>
        public static UInt32 OnBnClickedButtonVoidAll()
        {

            UInt32 resultCode = 0;
            GmpSampleSim.ST_TICKET pTicket = new GmpSampleSim.ST_TICKET();

            resultCode = GmpSampleSim.Json_GMPSmartDLL.FP3_VoidAll(CurrentInterface, GetTransactionHandle(CurrentInterface), ref pTicket, 10000);
            if (resultCode != 0)
            {
                HandleErrorCode(resultCode);
                return resultCode;
            }

            resultCode = GmpSampleSim.GMPSmartDLL.FP3_Close(CurrentInterface, GetTransactionHandle(CurrentInterface), 10000);
            if (resultCode != 0)
            {
                HandleErrorCode(resultCode);
                return resultCode;
            }
            DeleteTrxHandles(CurrentInterface, GetTransactionHandle(CurrentInterface));

            ClearTransactionUniqueId(CurrentInterface);

            HandleErrorCode(resultCode);
            return resultCode;
        }



        /// <summary>
        /// Sends only stPaymentRequest[0], with a 120-second timeout. On failure the ticket is
        /// voided. On success, the receipt prints and closes only if the ticket is fully paid. A
        /// partial payment returns 0 and leaves the ticket open for another payment.
        /// </summary>
        public static UInt32 GetPayment(GmpSampleSim.ST_PAYMENT_REQUEST[] stPaymentRequest, int numberOfPayments)
        {
            UInt32 resultCode = 0;
            GmpSampleSim.ST_TICKET pTicket = new GmpSampleSim.ST_TICKET();

            string szTextBox = "";

            resultCode =GmpSampleSim.Json_GMPSmartDLL.FP3_Payment(CurrentInterface, GetTransactionHandle(CurrentInterface), ref stPaymentRequest[0], ref pTicket, 120000);

            // The amount due is the receipt total plus KatkiPayiAmount. Example: a total of 1000
            // and 50 require TotalReceiptPayment of at least 1050 before printing starts.
            uint PaymentTotalTicketAmount = pTicket.TotalReceiptAmount+pTicket.KatkiPayiAmount;

            if (resultCode != 0)
            {
                // The void's own result is not kept, so resultCode still carries the payment error
                // that is returned.
                OnBnClickedButtonVoidAll();
            }
            if (resultCode == 0)
                if (pTicket.TotalReceiptPayment >= PaymentTotalTicketAmount)
                {
                    resultCode = GmpSampleSim.GMPSmartDLL.FP3_PrintTotalsAndPayments(CurrentInterface, GetTransactionHandle(CurrentInterface), 10000);
                    // 0x820 is accepted at each print step as well as 0, so the sequence goes on
                    // to the next print call.
                    if (resultCode == 0 || resultCode == 0x820)
                    {
                        resultCode = GmpSampleSim.GMPSmartDLL.FP3_PrintBeforeMF(CurrentInterface, GetTransactionHandle(CurrentInterface), 10000);
                        if (resultCode == 0 || resultCode == 0x820)
                        {
                            GmpSampleSim.ST_USER_MESSAGE[] stUserMessage = new GmpSampleSim.ST_USER_MESSAGE[1];
                            for (int ctr = 0; ctr < stUserMessage.Length; ctr++)
                            {
                                stUserMessage[ctr] = new GmpSampleSim.ST_USER_MESSAGE();
                            }

                            resultCode = GmpSampleSim.Json_GMPSmartDLL.FP3_PrintUserMessage(CurrentInterface, GetTransactionHandle(CurrentInterface), ref stUserMessage, (ushort)(stUserMessage.Length), ref pTicket, 10000);
                            // PrintMF's result replaces the user-message result, so only PrintMF
                            // decides whether the receipt is closed.
                            resultCode = GmpSampleSim.GMPSmartDLL.FP3_PrintMF(CurrentInterface, GetTransactionHandle(CurrentInterface), 100000);
                            if (resultCode == 0 || resultCode == 0x820)
                            {
                                // The id is cleared before the close. The handle is dropped only
                                // when the close returns 0, so a failed close leaves the
                                // transaction active.
                                ClearTransactionUniqueId(CurrentInterface);
                                ulong transactionHandle = GetTransactionHandle(CurrentInterface);
                                resultCode = GmpSampleSim.GMPSmartDLL.FP3_Close(CurrentInterface, transactionHandle, 10000);
                                if (resultCode == 0)
                                    DeleteTrxHandles(CurrentInterface, transactionHandle);
                            }
                        }
                    }
                }
            HandleErrorCode(resultCode);
            return resultCode;
        }



        /// <summary>
        /// Maps the text "1" to 2 and "2" to 3. Any other text, including "3", empty or null, gives
        /// 0.
        /// </summary>
        static byte convertKdv(String kdvOrani)
        {
            if (kdvOrani == "1")
            {
                return 2;
            }
            else if (kdvOrani == "2")
            {
                return 3;
            }
            else if (kdvOrani == "3")
            {
                return 0;
            }
            else
                return 0;

        }



        private static void DisplayTransaction(GmpSampleSim.ST_TICKET pTicket, bool itemDetail)
        {
        }



        /// <summary>
        /// Splits an amount in hundredths into whole units and two fraction digits, then adds a
        /// currency sign. Example: 12345 with TL gives "123.45 TL", and 5 gives "0.05". A code
        /// outside the enum gets " ?".
        /// </summary>
        private static string formatAmount(UInt32 amount, GmpSampleSim.ECurrency currency)
        {
            String szAmount = "";
            szAmount = String.Format("{0}.{1:00}", amount / 100, amount % 100);
            switch (currency)
            {
                case GmpSampleSim.ECurrency.CURRENCY_NONE:
                    break;
                case GmpSampleSim.ECurrency.CURRENCY_TL:
                    szAmount += " TL";
                    break;
                case GmpSampleSim.ECurrency.CURRENCY_EU:
                    szAmount += " \u20AC";
                    break;
                case GmpSampleSim.ECurrency.CURRENCY_DOLAR:
                    szAmount += " $";
                    break;
                default:
                    szAmount += " ?";
                    break;
            }

            return szAmount;
        }



        /// <summary>
        /// All reads and writes of the active transaction handle go through this property.
        /// </summary>
        public static ulong ACTIVE_TRX_HANDLE
        {
            get 
            {
                return ActiveTransactionHandle;
            }
            set
            {
                ActiveTransactionHandle = value;
            }
        }



        /// <summary>
        /// Stays null, so FP3_Start receives null with length 0 for it.
        /// </summary>
        static byte[] TsmSign = null;

        /// <summary>
        /// Returns a new 24-byte array for FP3_Start, filled from the stored id when the interface
        /// has an entry.
        /// </summary>
        private static byte[] GetUniqueIdByInterface(UInt32 InterfaceHandle)
        {
            byte[] UniqueID = new byte[24];
            TransactionUniqueIdList = new Dictionary<UInt32, byte[]>();

            if (TransactionUniqueIdList.ContainsKey(InterfaceHandle))
                Array.Copy(TransactionUniqueIdList[InterfaceHandle], UniqueID, 24);

            return UniqueID;

        }




        /// <summary>
        /// The argument is not used; the single active handle is returned for any interface.
        /// </summary>
        private static UInt64 GetTransactionHandle(UInt32 InterfaceHandle)
        {
            return ACTIVE_TRX_HANDLE;
        }



        /// <summary>
        /// Clears the active handle only when both the interface and the handle match the current
        /// ones, so closing an older handle does not drop a newer transaction.
        /// </summary>
        private static void DeleteTrxHandles(UInt32 hInt, UInt64 hTrx)
        {

           
            if (CurrentInterface == hInt)
                if (ACTIVE_TRX_HANDLE == hTrx)
                    ACTIVE_TRX_HANDLE = 0;

        }

        /// <summary>
        /// Department list filled by GetDepartmans and searched by IngenicoIslem to turn an item's
        /// tax rate into a department id. It is empty until the first successful read.
        /// </summary>
        static List<Departman> _Departman = new List<Departman>();



        /// <summary>
        /// Opens a transaction only when no handle is active. With an open handle it returns 0 and
        /// items go on that ticket. A new start runs FP3_Start, then a header, or a reload when the
        /// device answers 0x820, and then the option flags.
        /// </summary>
        private static UInt32 StartTicket(GmpSampleSim.TTicketType ticketType)
        {

            UInt32 resultCode = 0;

            ulong trxHandle = 0;

            if (GetTransactionHandle(CurrentInterface) == 0x00)
            {
                // creta a new transaction handle if there is not existing or the existing one does not anymore valid
                byte[] TsmLabel = { (byte)'t', (byte)'e', (byte)'s', (byte)'t', (byte)'d', (byte)'a', (byte)'t', (byte)'a' };
                resultCode = GmpSampleSim.GMPSmartDLL.FP3_Start(CurrentInterface, ref trxHandle, isBackground, GetUniqueIdByInterface(CurrentInterface),
                    24, TsmSign, (TsmSign == null ? 0 : TsmSign.Length), TsmLabel, TsmLabel.Length, 10000);

                AddTrxHandles(CurrentInterface, trxHandle, isBackground);
                // 0x820 means the device still holds an unfinished ticket. It is reloaded instead
                // of printing a new header, and the sale goes on with it when the reload succeeds.
                if (resultCode == 0x820)
                {
                    resultCode = ReloadTransaction();
                }
                else if (resultCode == 0)
                    resultCode = GmpSampleSim.GMPSmartDLL.FP3_TicketHeader(CurrentInterface, GetTransactionHandle(CurrentInterface), ticketType, 10000);

                // The option flags are set only after a successful header or reload.
                if (resultCode == 0)
                {
                    ulong Value = 0;
                    resultCode = GmpSampleSim.GMPSmartDLL.FP3_OptionFlags(CurrentInterface, GetTransactionHandle(CurrentInterface), ref Value, 0x07, 0x00, 10000);
                }
            }
            // Any failure closes the active transaction. The handle is dropped only if that close
            // succeeds; otherwise the next StartTicket sees it as still open.
            if (resultCode != 0)
            {
                UInt64 transactionHandle = GetTransactionHandle(CurrentInterface);
                UInt32 resultCode2 = GmpSampleSim.GMPSmartDLL.FP3_Close(CurrentInterface, transactionHandle, 10000);
                if (resultCode2 == 0)
                    DeleteTrxHandles(CurrentInterface, transactionHandle);
            }
            return resultCode;
        }



        /// <summary>
        /// Reads up to 20 interface handles and builds a "handle-in-hex-posId" text for each.
        /// CurrentInterface ends as the last handle listed. Example: a size of 3 leaves the handle
        /// at index 2. When the library lists none, CurrentInterface keeps its value.
        /// </summary>
        public static void InterfaceCreate()
        {

            UInt32[] InterfaceArray = new UInt32[20];

            UInt32 size = GmpSampleSim.GMPSmartDLL.FP3_GetInterfaceHandleList(InterfaceArray, (uint)InterfaceArray.Length);
            // Create TreeView' items
            for (UInt32 cnt = 0; cnt < size; cnt++)
            {
                byte[] posId = new byte[64];
                GmpSampleSim.GMPSmartDLL.FP3_GetInterfaceID(InterfaceArray[cnt], posId, (UInt32)posId.Length);
                String szText = InterfaceArray[cnt].ToString("X8") + "-" + GmpSampleSim.GMP_Tools.GetStringFromBytes(posId);

                TreeNode tn = new TreeNode(szText);
                tn.Tag = InterfaceArray[cnt];

                CurrentInterface = (uint)tn.Tag;
            }
        }


        /// <summary>
        /// Points the library at GMP.INI in the application's base directory, selects an interface,
        /// and starts pairing. The current date is sent as ddMMyy and the time as HHmmss. It
        /// returns OK text, or DisplayErrorMessage's text when the pairing call fails.
        /// </summary>
        public static string pair(Ingenico_Start.YazarKasa.YAZARKASAAYARLAR info)
        {
            
              
                GmpSampleSim.ST_ECHO stEcho = new GmpSampleSim.ST_ECHO();
                GmpSampleSim.ST_GMP_PAIR stPairParam = new GmpSampleSim.ST_GMP_PAIR();
                ulong handle = 0;
                UInt32 resultCode;

                string path = AppDomain.CurrentDomain.BaseDirectory;
                string ingenicoDosyaYolu = path + "GMP.INI";
                GmpSampleSim.GMPSmartDLL.SetIniFilePath(ingenicoDosyaYolu);
                InterfaceCreate();

            string ProcDate;
           
            DateTime dateTimeObject = DateTime.Now.Date;
            ProcDate = dateTimeObject.ToString("ddMMyy");

            string ProcTime;
            dateTimeObject = DateTime.Now;
            ProcTime = dateTimeObject.ToString("HHmmss");
            String szbrand = "INGENICO";
            String szmodel = "IWE280";
            String szserial = "12344567";
            stPairParam.szExternalDeviceBrand = szbrand;
            stPairParam.szExternalDeviceModel = szmodel;
            stPairParam.szExternalDeviceSerialNumber = szserial;
            stPairParam.szEcrSerialNumber = "JHWE20000079";
            stPairParam.szProcOrderNumber = "000001";
            stPairParam.szProcDate = ProcDate;
            stPairParam.szProcTime = ProcTime;

                InterfaceCreate();
                resultCode = GmpSampleSim.Json_GMPSmartDLL.FP3_StartPairingInit(CurrentInterface, ref stPairParam, ref pairingResp, 10000);
                if (resultCode != 0)
                {
            
                    return DisplayErrorMessage(resultCode);
                }
      
   
            return "INGENICO@E@OK@Eslesme Basarili";

        }




        /// <summary>
        /// Reads up to 8 tax rates and 12 departments, then fills the static list with one entry per
        /// department, in place of the entries of an earlier call. The rate is
        /// divided by 100 with integer division. Example: a taxRate of 1800 becomes 18, which sale
        /// requests match against SATIS_KDV_ORANI.
        /// </summary>
        public static List<Departman> GetDepartmans()
        {
            UInt32 resultCode = 0;
            Int32 posIndex = 0;
            Int32 deptIndex = 0;
            Int32 indexTaxRate = 0;
            byte startNumberOfTax = 0;
            byte countNumberOfTax = 0;
            numberOfTotalTaxRates = 0;
            GmpSampleSim.ST_DEPARTMENT[] departments = new GmpSampleSim.ST_DEPARTMENT[12];
            GmpSampleSim.ST_TAX_RATE[] taxRates = new GmpSampleSim.ST_TAX_RATE[8];
            _Departman.Clear();
            // Tax rates are read from index 0, for at most 8 entries, into taxRates, which each
            // department's u8TaxIndex indexes into.
            resultCode = GmpSampleSim.Json_GMPSmartDLL.FP3_GetTaxRates_Ex(CurrentInterface, startNumberOfTax, ref numberOfTotalTaxRates, ref deptIndex, ref taxRates, 8 - startNumberOfTax);
            if (resultCode != 0)
            {
                for (int ctr = 0; ctr < departments.Length; ctr++)
                {
                    departments[ctr] = new GmpSampleSim.ST_DEPARTMENT();
                }
            }
            // On success deptIndex holds the number of departments returned, which bounds the loop
            // below.
            resultCode = GmpSampleSim.Json_GMPSmartDLL.FP3_GetDepartments(CurrentInterface, ref indexTaxRate, ref deptIndex, ref departments, 12);
          

            string szTxt = "";
            // The loop runs only when the department read returned 0; on failure the list stays
            // empty after the Clear above.
            for (int i = 0; resultCode == 0 && i < deptIndex; i++)
            {
                Departman Departman = new Departman();
                Departman.ILACADI = departments[i].szDeptName;
                Departman.IlACKDVORANI = ((taxRates[departments[i].u8TaxIndex].taxRate) / 100);
                // DEPARTMANID is the 0-based position in the device list. KalemSatis and
                // TopluKalemSatis send it unchanged as deptIndex.
                Departman.DEPARTMANID = i;
                _Departman.Add(Departman);
            }
            if (resultCode != 0)
                DisplayErrorMessage(resultCode);

            return _Departman;
        }




        /// <summary>
        /// Reads up to 24 payment applications and returns one BankaList per application the device
        /// reports. The numeric fields are turned into text, and the name is read from its
        /// zero-ended byte buffer.
        /// </summary>
        public static List<BankaList> BankaListe()
        {
            byte AppType = 0;
            byte NumberofApplications = 0;
            GmpSampleSim.ST_PAYMENT_APPLICATION_INFO[] achPaymentApplicationInfo = new GmpSampleSim.ST_PAYMENT_APPLICATION_INFO[24];
            UInt32 resultCodegpm = 0;
            UInt32 resultCode = GmpSampleSim.Json_GMPSmartDLL.FP3_GetPaymentApplicationInfo(CurrentInterface, ref AppType, ref NumberofApplications, ref achPaymentApplicationInfo, 24);
            if (resultCode != 0)
                HandleErrorCode(resultCode);


            IsLoyalty = false;
   

            GmpSampleSim.ST_PAYMENT_APPLICATION_INFO[] stPaymentApplicationInfo = new GmpSampleSim.ST_PAYMENT_APPLICATION_INFO[24];
            System.Array.Copy(achPaymentApplicationInfo, stPaymentApplicationInfo, achPaymentApplicationInfo.Length);

            List<BankaList> BankaListe = new List<BankaList>();

            for (int ctr = 0; ctr < NumberofApplications; ctr++)
            {
                var Banka = new BankaList();
                Banka.name = GmpSampleSim.GMP_Tools.GetStringFromBytes(achPaymentApplicationInfo[ctr].name);
                Banka.u16BKMId = achPaymentApplicationInfo[ctr].u16BKMId.ToString();
                Banka.u16AppId = achPaymentApplicationInfo[ctr].u16AppId.ToString();
                Banka.Status = achPaymentApplicationInfo[ctr].Status.ToString();
                Banka.Priority = achPaymentApplicationInfo[ctr].Priority.ToString();
                Banka.AppType = achPaymentApplicationInfo[ctr].AppType.ToString();



                BankaListe.Add(Banka);
            }


            return BankaListe;

        }



        /// <summary>
        /// Makes the same read as BankaListe, shaped for the pair reply. The bank name has its
        /// Turkish letters replaced, the BKM id stays numeric, and the application id goes as text
        /// into YAZAR_KASA_ADI.
        /// </summary>
        public static List<BANKA_BILGILERI> BankaGetir()
        {
            byte AppType = 0;
            byte NumberofApplications = 0;
            GmpSampleSim.ST_PAYMENT_APPLICATION_INFO[] achPaymentApplicationInfo = new GmpSampleSim.ST_PAYMENT_APPLICATION_INFO[24];
            UInt32 resultCodegpm = 0;
            UInt32 resultCode = GmpSampleSim.Json_GMPSmartDLL.FP3_GetPaymentApplicationInfo(CurrentInterface, ref AppType, ref NumberofApplications, ref achPaymentApplicationInfo, 24);
            if (resultCode != 0)
                HandleErrorCode(resultCode);


            IsLoyalty = false;
  
            GmpSampleSim.ST_PAYMENT_APPLICATION_INFO[] stPaymentApplicationInfo = new GmpSampleSim.ST_PAYMENT_APPLICATION_INFO[24];
            System.Array.Copy(achPaymentApplicationInfo, stPaymentApplicationInfo, achPaymentApplicationInfo.Length);



            List<BANKA_BILGILERI> BankaListe = new List<BANKA_BILGILERI>();

            for (int ctr = 0; ctr < NumberofApplications; ctr++)
            {
                var Banka = new BANKA_BILGILERI();
                Banka.BANKA_ADI  = TurkisCharekter(GmpSampleSim.GMP_Tools.GetStringFromBytes(achPaymentApplicationInfo[ctr].name));
                Banka.BANKA_ID = achPaymentApplicationInfo[ctr].u16BKMId;
                Banka.YAZAR_KASA_ADI = achPaymentApplicationInfo[ctr].u16AppId.ToString();


                BankaListe.Add(Banka);
            }


            return BankaListe;

        }



        /// <summary>
        /// Finishes a cash sale with a zero amount, which leaves the amount to the device. The
        /// receipt prints and closes only if the ticket ends up fully paid. It returns GetPayment's
        /// result.
        /// </summary>
        public static UInt32 SatisBitir()
        {

            UInt32 resultCode = 0;

            Int32 Tutar = 0;

            ushort CurrencyCode = (ushort)GmpSampleSim.ECurrency.CURRENCY_TL;
            GmpSampleSim.ST_PAYMENT_REQUEST[] stPaymentRequest = new GmpSampleSim.ST_PAYMENT_REQUEST[1];
            for (int ctr = 0; ctr < stPaymentRequest.Length; ctr++)
            {
                stPaymentRequest[ctr] = new GmpSampleSim.ST_PAYMENT_REQUEST();
            }

            stPaymentRequest[0].typeOfPayment = (uint)GmpSampleSim.ETypeOfPayment.PAYMENT_CASH;
            stPaymentRequest[0].subtypeOfPayment = (uint)GmpSampleSim.ESubTypeOfPayment.SUBTYPE_OF_PAYMENT_NONE;
            stPaymentRequest[0].payAmount = (uint)Tutar;
            stPaymentRequest[0].payAmountCurrencyCode = CurrencyCode;
            return GetPayment(stPaymentRequest, 1);

        }


        /// <summary>
        /// Adds one item to a new or open ticket without paying, so the ticket stays open for more
        /// items and a later Kredikart or SatisBitir. The item fields match KalemSatis. The reply
        /// is OK text, or HATA text with the failing code.
        /// </summary>
        public static string TopluKalemSatis(Int32 SatisFiyat, Int32 SatisMiktar, Int32 departman, string barkod, string urunAdi)
        {



            UInt32 resultCode = 0;
            GmpSampleSim.ST_TICKET pTicket = new GmpSampleSim.ST_TICKET();
            GmpSampleSim.ST_ITEM stItem = new GmpSampleSim.ST_ITEM();


            string Sonuc = "";
            stItem.type = 0x01;  // You must send the item with valid data
            stItem.subType = 0x00; 
            stItem.deptIndex = (byte)departman;   // if department index is 0 then this is a PLU transaction and must have PLU index and PLU number // step will start from 1. if you are going to send 0 it will take Default Department which is 1 
            stItem.amount =  (uint)SatisFiyat;
            stItem.currency = (ushort)GmpSampleSim.ECurrency.CURRENCY_TL;   // if you are not sure then just send it as TL, otherwise ECR device will not display correct the total amount and payment amount 
            stItem.count = (uint)SatisMiktar;  // this precision according to the Unit Type selection
            stItem.unitType = 0; // 1:KG, 2:GRAM, 3:PCS
            stItem.pluPriceIndex = 0; // not a plu transaction
            stItem.countPrecition = 0; // 0.001 or 0.00 this precision is used while calculating a sub-total
            stItem.name =urunAdi;
            stItem.barcode = barkod;

            resultCode = StartTicket(GmpSampleSim.TTicketType.TProcessSale);
            if (resultCode != 0)
            {
                HandleErrorCode(resultCode);
            }
            else
            {
                UInt32 pinHandle = GmpSampleSim.GMPSmartDLL.FiscalPrinter_GetHandle();

                resultCode = GmpSampleSim.Json_GMPSmartDLL.FP3_ItemSale(CurrentInterface, GetTransactionHandle(CurrentInterface), ref stItem, ref pTicket, 10000);


            }
            if (resultCode != 0)
                Sonuc = "INGENICO@E@HATA@Nakit Satış Hata " + HandleErrorCode(resultCode);
            else
                Sonuc = "INGENICO@E@OK@Eslesme Basarili";

            return Sonuc;
        }





        /// <summary>
        /// Sells one item on a new or open ticket without paying; the item is sent only when the
        /// ticket is open. SaleInfo[0] is reset before the sale.
        /// </summary>
        public static string TopluKalemSatisKrediKart(Int32 SatisFiyat, Int32 SatisMiktar, Int32 departman, string barkod, string urunAdi)
        {


            string Sonuc = "";
       
            UInt32 resultCode = 0;
            ushort CurrencyCode = (ushort)GmpSampleSim.ECurrency.CURRENCY_TL;
            bool IsRefund = false;

            bool IsLoyaltyPoints = false;
            UInt32 NumberOfPcs = (uint)SatisMiktar;
            byte UnitType = 0; // 1:KG, 2:GRAM, 3:PCS
            GmpSampleSim.ST_TICKET pTicket = new GmpSampleSim.ST_TICKET();

            GmpSampleSim.ST_ITEM stItem = new GmpSampleSim.ST_ITEM();



            stItem.type = 0x01;
            stItem.subType = 0x00;
            stItem.deptIndex = (byte)departman;
            stItem.amount = (uint)SatisFiyat;
            stItem.currency = CurrencyCode;
            stItem.count = NumberOfPcs;
            stItem.unitType = UnitType;
            stItem.pluPriceIndex = 0; // not a plu transaction
            stItem.countPrecition = 0;
            stItem.name = urunAdi;
            stItem.barcode = barkod;





            resultCode = StartTicket(GmpSampleSim.TTicketType.TProcessSale);
            // The slot is replaced whatever the start's result; the sale call below runs only when
            // the start returned 0.
            pTicket.SaleInfo[0] = new GmpSampleSim.ST_SALEINFO();
            if (resultCode == 0)
                resultCode = GmpSampleSim.Json_GMPSmartDLL.FP3_ItemSale(CurrentInterface, GetTransactionHandle(CurrentInterface), ref stItem, ref pTicket, 10000);


            if (resultCode != 0)
                Sonuc = "INGENICO@E@HATA@Nakit Satış Hata " + HandleErrorCode(resultCode);
            else
                Sonuc = "INGENICO@E@OK@Eslesme Basarili";



            return Sonuc;
        }





        /// <summary>
        /// The library writes the id into a 17-byte buffer, which is converted to text for
        /// BankPaymentUniqueId.
        /// </summary>
        public static string GenerateUniqueId()
        {
            byte[] UniqueID = new byte[17];
            GmpSampleSim.GMPSmartDLL.GenerateUniqueID(UniqueID);
            string UniqueIdStr = GmpSampleSim.GMP_Tools.GetStringFromBytes(UniqueID);
            return UniqueIdStr;
        }
        /// <summary>
        /// Pays the open ticket by card through the given bank's BKM id with TaksitAdet
        /// instalments. The subtype is always NONE, so the instalment count always comes from
        /// TaksitAdet. It returns GetPayment's result.
        /// </summary>
        public static UInt32 Kredikart(Int32 tutar,Int32 bankaId, Int32 TaksitAdet)
        {
            GmpSampleSim.ST_PAYMENT_REQUEST[] stPaymentRequest = new GmpSampleSim.ST_PAYMENT_REQUEST[1];
            for (int ctr = 0; ctr < stPaymentRequest.Length; ctr++)
            {
                stPaymentRequest[ctr] = new GmpSampleSim.ST_PAYMENT_REQUEST();
            }

            ushort CurrencyCode = (ushort)GmpSampleSim.ECurrency.CURRENCY_TL;

            stPaymentRequest[0].subtypeOfPayment = ((uint)GmpSampleSim.ESubTypeOfPayment.SUBTYPE_OF_PAYMENT_NONE);

            // one shot sale we need the installment details
            int numberOfInstallment = 0;
            // This value stays 0, so payAmountBonus is sent as 0.
            int totalInstallmentSaleAmount = 0;
            if (stPaymentRequest[0].subtypeOfPayment == ((uint)GmpSampleSim.ESubTypeOfPayment.SUBTYPE_OF_PAYMENT_NONE) || stPaymentRequest[0].subtypeOfPayment == ((uint)GmpSampleSim.ESubTypeOfPayment.SUBTYPE_OF_PAYMENT_SALE))
            {
                numberOfInstallment = TaksitAdet;
            }



            stPaymentRequest[0].typeOfPayment = (uint)GmpSampleSim.ETypeOfPayment.PAYMENT_BKM;
            // The amount is in hundredths, like item prices.
            stPaymentRequest[0].payAmount = (uint)tutar;
            stPaymentRequest[0].payAmountBonus = (uint)totalInstallmentSaleAmount;

            stPaymentRequest[0].payAmountCurrencyCode = CurrencyCode;

            // The BKM id is cast to 16 bits through decimal, so values above 65535 throw.
            stPaymentRequest[0].bankBkmId = (UInt16)Convert.ToDecimal(bankaId);
            stPaymentRequest[0].numberOfinstallments = (UInt16)numberOfInstallment;
            stPaymentRequest[0].transactionFlag = 0x00;
            stPaymentRequest[0].BankPaymentUniqueId = GenerateUniqueId();

            return GetPayment(stPaymentRequest, 1);

        }

        /// <summary>
        /// Dispatches on substrings of the raw JSON. Text containing the settings key pairs, text
        /// containing "SATIS" sells, and the two checks are independent. Text with neither returns
        /// an empty string.
        /// </summary>
        public static String IngenicoIslem(String IngenicoClass)
        {
            String sonuc = "";



            if (IngenicoClass.Contains("YAZARKASA_AYARLAR"))
            {



                var info = JsonConvert.DeserializeObject<YazarKasaRoot>(IngenicoClass);
            
               
               // A null result leaves sonuc empty, which yields a HATA reply with an empty
               // message; the bank list is still read.
               if(info != null)
                    sonuc =pair(info.YAZARKASA_AYARLAR);

                // Departments are read right after a successful pairing, so later sales can map
                // tax rates to department ids.
                if (sonuc.Contains("Eslesme Basarili"))
                    GetDepartmans();

                // The pair reply reports OK with the bank list, or HATA with the error text from
                // pair().
                IngenicoSetup.Islem IngenicoCevap = new IngenicoSetup.Islem();
                IngenicoCevap.ISLEM_ADI = "Pair";
                IngenicoCevap.ISLEM_DURUMU = sonuc.Contains("Eslesme Basarili") ? "OK" : "HATA";
                IngenicoCevap.YAZARKASA_ADI = "INGENICO";
                IngenicoCevap.ISLEM_MESAJ = sonuc.Contains("Eslesme Basarili") ? TurkisCharekter("EŞLEŞME BAŞARILI") : sonuc;
                IngenicoCevap.BANKA_BILGILERI = BankaGetir();

                sonuc = JsonConvert.SerializeObject(IngenicoCevap);
            }

            if (IngenicoClass.Contains("SATIS"))
            {

                var info = JsonConvert.DeserializeObject<RootObjectSatis>(IngenicoClass);
                // An empty item list skips the sale and returns the empty string.
                if (info.SATIS.URUNLER.Count > 0)
                {
                    // A tax rate with no department, as before any pairing, refuses the whole sale.
                    if (info.SATIS.URUNLER.Any(u => !_Departman.Any(b => b.IlACKDVORANI == Convert.ToInt32(u.SATIS_KDV_ORANI))))
                        return "INGENICO@E@HATA@Departman Bulunamadi";

                    // Type "1" pays by card through Kredikart, and type "0" pays in cash. Any
                    // other value sells nothing and returns the empty string.
                    if (info.SATIS.SATIS_TIPI == "1")
                    {
                        if (info.SATIS.URUNLER.Count == 1)
                        {
                            var kdvoran = Convert.ToInt32(info.SATIS.URUNLER[0].SATIS_KDV_ORANI.ToString());
                            // Takes the first department whose rate equals the item's tax rate.
                            var departman = _Departman.Where(b => b.IlACKDVORANI == kdvoran).FirstOrDefault();
                            Int32 SatisFiyat = Convert.ToInt32(info.SATIS.URUNLER[0].SATIS_FIYAT);
                            Int32 SatisMiktar = Convert.ToInt32(info.SATIS.URUNLER[0].SATIS_MIKTAR);
                            // departman cannot be null here, since the check above refused every
                            // item whose rate has no department.
                            Int32 departmanId = departman.DEPARTMANID;
                            String barkod = info.SATIS.URUNLER[0].BARKOD.ToString();
                            String urunAdi = info.SATIS.URUNLER[0].URUN_ADI.ToString();

                            // Payment runs even if the item sale failed. A failed payment replaces
                            // the item's reply with the payment error text.
                            sonuc = IngenicoSetup.TopluKalemSatis(SatisFiyat, SatisMiktar, departmanId, barkod, urunAdi);
                            // A single card item is paid with its price times its quantity. The
                            // multi-item branch pays TOPLAM_TUTAR instead.
                            UInt32 odemeSonuc = IngenicoSetup.Kredikart(SatisFiyat * SatisMiktar, Convert.ToInt32(info.SATIS.BANKA_ID), Convert.ToInt32(info.SATIS.TAKSIT_SAYI));
                            if (odemeSonuc != 0)
                                sonuc = "INGENICO@E@HATA@Kredi Kart Hata " + DisplayErrorMessage(odemeSonuc);

                        }
                        else if (info.SATIS.URUNLER.Count > 1)
                        {
                            foreach (var item in info.SATIS.URUNLER)
                            {
                                var kdvoran = Convert.ToInt32(item.SATIS_KDV_ORANI.ToString());
                                var departman = _Departman.Where(b => b.IlACKDVORANI == kdvoran).FirstOrDefault();
                                Int32 SatisFiyat = Convert.ToInt32(item.SATIS_FIYAT);
                                Int32 SatisMiktar = Convert.ToInt32(item.SATIS_MIKTAR);
                                Int32 departmanId = departman.DEPARTMANID;
                                String barkod = item.BARKOD.ToString();
                                String urunAdi = item.URUN_ADI.ToString();
                                String kalemSonuc = IngenicoSetup.TopluKalemSatis(SatisFiyat, SatisMiktar, departmanId, barkod, urunAdi);
                                // sonuc starts empty, so the first item's result is taken. Once a
                                // HATA is stored, later results do not replace it. Example:
                                // results OK, HATA, OK leave the HATA.
                                if (!sonuc.StartsWith("INGENICO@E@HATA"))
                                    sonuc = kalemSonuc;
                            }
                            // Card payment for several items uses the request's TOPLAM_TUTAR and
                            // is attempted whatever the item results were.
                            UInt32 odemeSonuc = IngenicoSetup.Kredikart(Convert.ToInt32(info.SATIS.TOPLAM_TUTAR), Convert.ToInt32(info.SATIS.BANKA_ID), Convert.ToInt32(info.SATIS.TAKSIT_SAYI));
                            if (odemeSonuc != 0)
                                sonuc = "INGENICO@E@HATA@Kredi Kart Hata " + DisplayErrorMessage(odemeSonuc);

                        }


                    }

                        if (info.SATIS.SATIS_TIPI == "0")
                        {

                            if (info.SATIS.URUNLER.Count == 1)
                            {
                                var kdvoran = Convert.ToInt32(info.SATIS.URUNLER[0].SATIS_KDV_ORANI.ToString());
                                var departman = _Departman.Where(b => b.IlACKDVORANI == kdvoran).FirstOrDefault();
                                Int32 SatisFiyat = Convert.ToInt32(info.SATIS.URUNLER[0].SATIS_FIYAT);
                                Int32 SatisMiktar = Convert.ToInt32(info.SATIS.URUNLER[0].SATIS_MIKTAR);
                                Int32 departmanId = departman.DEPARTMANID;
                                String barkod = info.SATIS.URUNLER[0].BARKOD.ToString();
                                String urunAdi = info.SATIS.URUNLER[0].URUN_ADI.ToString();

                                // A single cash item goes through KalemSatis, which sells it and
                                // pays it on the same ticket.
                                sonuc = IngenicoSetup.KalemSatis(SatisFiyat, SatisMiktar, departmanId, barkod, urunAdi);

                            }
                            else
                            {

                            foreach (var item in info.SATIS.URUNLER)
                            {
                                var kdvoran = Convert.ToInt32(item.SATIS_KDV_ORANI.ToString());
                                var departman = _Departman.Where(b => b.IlACKDVORANI == kdvoran).FirstOrDefault();
                                Int32 SatisFiyat = Convert.ToInt32(item.SATIS_FIYAT);
                                Int32 SatisMiktar = Convert.ToInt32(item.SATIS_MIKTAR);
                                Int32 departmanId = departman.DEPARTMANID;
                                String barkod = item.BARKOD.ToString();
                                String urunAdi = item.URUN_ADI.ToString();
                                String kalemSonuc = IngenicoSetup.TopluKalemSatis(SatisFiyat, SatisMiktar, departmanId, barkod, urunAdi);
                                if (!sonuc.StartsWith("INGENICO@E@HATA"))
                                    sonuc = kalemSonuc;

                            }


                                // After all items, a zero-amount cash payment is made. A failure
                                // replaces the reply with the payment error text.
                                UInt32 odemeSonuc = IngenicoSetup.SatisBitir();
                                if (odemeSonuc != 0)
                                    sonuc = "INGENICO@E@HATA@Nakit Satış Hata " + DisplayErrorMessage(odemeSonuc);
                            }


                        }
                    }

            }
            return sonuc;

        }


        /// <summary>
        /// The pair reply serialized by IngenicoIslem; JsonConvert writes each property name as its
        /// JSON key.
        /// </summary>
        public class Islem
        {

            public String ISLEM_ADI { get; set; }
            public String ISLEM_DURUMU { get; set; }
            public String ISLEM_MESAJ { get; set; }
            public String YAZARKASA_ADI { get; set; }
            public List<BANKA_BILGILERI> BANKA_BILGILERI { get; set; }




        }

        private static bool IsLoyalty = false;

     
    }
}
