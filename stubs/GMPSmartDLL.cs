// Stand-in for the fiscal cash register and its driver DLL (GMPSmartDLL and Json_GMPSmartDLL),
// which are a device and can't be had here. One simulated register on one interface keeps a real
// ticket (items, totals, payments) and prints the receipt to standard output. Its programmed
// state: the id, tax rates, departments and bank payment applications below.
using System;
using System.Collections.Generic;
using System.Text;

namespace GmpSampleSim
{
    internal static class SimRegister
    {
        internal const UInt32 OK = 0x0000;
        internal const UInt32 ERR_INTERFACE = 0x0101;
        internal const UInt32 ERR_HANDLE = 0x0102;
        internal const UInt32 ERR_DEPARTMENT = 0x0201;
        internal const UInt32 ERR_AMOUNT = 0x0202;
        internal const UInt32 ERR_BANK = 0x0301;
        internal const UInt32 ERR_NOT_PAID = 0x0302;
        internal const UInt32 ERR_TICKET_OPEN = 0x0820;

        internal static readonly Dictionary<UInt32, String> Messages = new Dictionary<UInt32, String>
        {
            { OK, "Islem basarili" },
            { ERR_INTERFACE, "Gecersiz arayuz" },
            { ERR_HANDLE, "Gecersiz islem" },
            { ERR_DEPARTMENT, "Tanimsiz departman" },
            { ERR_AMOUNT, "Tutar sifir olamaz" },
            { ERR_BANK, "Tanimsiz banka" },
            { ERR_NOT_PAID, "Fis odenmedi" },
            { ERR_TICKET_OPEN, "Acik fis var" },
        };

        internal const UInt32 Interface = 0x00000001;
        internal const String Id = "SIM00000001";
        internal static readonly UInt16[] TaxRates = { 2000, 1000, 100 };
        internal static readonly String[] DeptNames = { "İLAÇ", "KOZMETİK", "GIDA" };
        internal static readonly byte[] DeptTaxIndex = { 1, 0, 2 };
        // BKM id, app id, status, priority, type
        internal static readonly UInt16[][] Banks = { new UInt16[] { 111, 1, 1, 1, 1 }, new UInt16[] { 222, 2, 1, 2, 1 }, new UInt16[] { 333, 3, 1, 3, 1 } };
        internal static readonly String[] BankNames = { "ÇINAR BANK", "İPEK BANK", "ÖZ KATILIM" };

        internal static String IniFilePath;
        internal static UInt64 LastHandle, TicketHandle, Flags;
        internal static int TicketNumber;
        internal static UInt32 Total, Paid;
        internal static bool Voided;
        internal static List<String> Payments = new List<String>();

        internal static UInt32 Check(UInt32 hInt, UInt64 hTrx)
        {
            if (hInt != Interface)
                return ERR_INTERFACE;
            return (hTrx != 0 && hTrx == TicketHandle) ? OK : ERR_HANDLE;
        }

        internal static UInt32 Fill(UInt32 result, ST_TICKET ticket)
        {
            if (ticket != null && result == OK)
            {
                ticket.TotalReceiptAmount = Total;
                ticket.TotalReceiptPayment = Paid;
                ticket.KatkiPayiAmount = 0;
            }
            return result;
        }

        internal static String Money(UInt64 amount)
        {
            return String.Format("{0}.{1:00}", amount / 100, amount % 100);
        }

        internal static void Write(String text, byte[] buffer, int length)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            int count = Math.Min(bytes.Length, Math.Min(length, buffer.Length) - 1);
            Array.Clear(buffer, 0, buffer.Length);
            Array.Copy(bytes, buffer, count);
        }
    }

    public static class GMPSmartDLL
    {
        public static void SetIniFilePath(String path)
        {
            SimRegister.IniFilePath = path;
        }

        public static UInt32 FiscalPrinter_GetHandle()
        {
            return SimRegister.Interface;
        }

        public static UInt32 FP3_GetInterfaceHandleList(UInt32[] list, UInt32 maxCount)
        {
            if (maxCount == 0 || list.Length == 0)
                return 0;
            list[0] = SimRegister.Interface;
            return 1;
        }

        public static UInt32 FP3_GetInterfaceID(UInt32 hInt, byte[] id, UInt32 length)
        {
            if (hInt != SimRegister.Interface)
                return SimRegister.ERR_INTERFACE;
            SimRegister.Write(SimRegister.Id, id, (int)length);
            return SimRegister.OK;
        }

        public static void GetErrorMessage(UInt32 errorCode, byte[] buffer)
        {
            String text;
            if (!SimRegister.Messages.TryGetValue(errorCode, out text))
                text = "Bilinmeyen hata";
            SimRegister.Write(text, buffer, buffer.Length);
        }

        public static void GenerateUniqueID(byte[] buffer)
        {
            SimRegister.Write(Guid.NewGuid().ToString("N").ToUpperInvariant(), buffer, buffer.Length);
        }

        /// <summary>
        /// Opens a ticket with a new handle, or answers 0x820 with the handle of the open one.
        /// </summary>
        public static UInt32 FP3_Start(UInt32 hInt, ref UInt64 hTrx, byte isBackground, byte[] uniqueId, int uniqueIdLength,
            byte[] tsmSign, int tsmSignLength, byte[] tsmLabel, int tsmLabelLength, int timeout)
        {
            if (hInt != SimRegister.Interface)
                return SimRegister.ERR_INTERFACE;
            if (SimRegister.TicketHandle != 0)
            {
                hTrx = SimRegister.TicketHandle;
                return SimRegister.ERR_TICKET_OPEN;
            }
            hTrx = SimRegister.TicketHandle = ++SimRegister.LastHandle;
            SimRegister.TicketNumber++;
            SimRegister.Total = SimRegister.Paid = 0;
            SimRegister.Flags = 0;
            SimRegister.Voided = false;
            SimRegister.Payments.Clear();
            return SimRegister.OK;
        }

        public static UInt32 FP3_TicketHeader(UInt32 hInt, UInt64 hTrx, TTicketType ticketType, int timeout)
        {
            UInt32 result = SimRegister.Check(hInt, hTrx);
            if (result == SimRegister.OK)
            {
                Console.WriteLine("========== " + SimRegister.Id + " ==========");
                Console.WriteLine("FIS NO: {0:0000}  {1}  {2:dd.MM.yyyy HH:mm}", SimRegister.TicketNumber, ticketType, DateTime.Now);
            }
            return result;
        }

        public static UInt32 FP3_OptionFlags(UInt32 hInt, UInt64 hTrx, ref UInt64 flags, UInt64 flagsToSet, UInt64 flagsToClear, int timeout)
        {
            UInt32 result = SimRegister.Check(hInt, hTrx);
            if (result == SimRegister.OK)
                flags = SimRegister.Flags = (SimRegister.Flags | flagsToSet) & ~flagsToClear;
            return result;
        }

        public static UInt32 FP3_PrintTotalsAndPayments(UInt32 hInt, UInt64 hTrx, int timeout)
        {
            UInt32 result = SimRegister.Check(hInt, hTrx);
            if (result == SimRegister.OK)
            {
                Console.WriteLine("TOPLAM {0,30}", SimRegister.Money(SimRegister.Total));
                foreach (String payment in SimRegister.Payments)
                    Console.WriteLine(payment);
                if (SimRegister.Paid > SimRegister.Total)
                    Console.WriteLine("PARA USTU {0,27}", SimRegister.Money(SimRegister.Paid - SimRegister.Total));
            }
            return result;
        }

        public static UInt32 FP3_PrintBeforeMF(UInt32 hInt, UInt64 hTrx, int timeout)
        {
            UInt32 result = SimRegister.Check(hInt, hTrx);
            if (result == SimRegister.OK)
                Console.WriteLine("-------------------------------------");
            return result;
        }

        public static UInt32 FP3_PrintMF(UInt32 hInt, UInt64 hTrx, int timeout)
        {
            UInt32 result = SimRegister.Check(hInt, hTrx);
            if (result == SimRegister.OK)
                Console.WriteLine("MF  FIS NO: {0:0000}", SimRegister.TicketNumber);
            return result;
        }

        /// <summary>
        /// Ends the open ticket once it is paid or voided.
        /// </summary>
        public static UInt32 FP3_Close(UInt32 hInt, UInt64 hTrx, int timeout)
        {
            UInt32 result = SimRegister.Check(hInt, hTrx);
            if (result != SimRegister.OK)
                return result;
            if (!SimRegister.Voided && SimRegister.Paid < SimRegister.Total)
                return SimRegister.ERR_NOT_PAID;
            SimRegister.TicketHandle = 0;
            Console.WriteLine("FIS KAPANDI");
            return SimRegister.OK;
        }
    }

    public static class Json_GMPSmartDLL
    {
        public static UInt32 FP3_StartPairingInit(UInt32 hInt, ref ST_GMP_PAIR pairing, ref ST_GMP_PAIR_RESP response, int timeout)
        {
            if (hInt != SimRegister.Interface)
                return SimRegister.ERR_INTERFACE;
            response = response ?? new ST_GMP_PAIR_RESP();
            response.ErrorCode = SimRegister.OK;
            response.szEcrBrand = "SIM";
            response.szEcrModel = "SIMREGISTER";
            response.szEcrSerialNumber = SimRegister.Id;
            response.szVersionNumber = "1.0";
            return SimRegister.OK;
        }

        public static UInt32 FP3_GetTaxRates_Ex(UInt32 hInt, byte start, ref int numberOfTotal, ref int numberReturned, ref ST_TAX_RATE[] taxRates, int maxCount)
        {
            if (hInt != SimRegister.Interface)
                return SimRegister.ERR_INTERFACE;
            numberOfTotal = SimRegister.TaxRates.Length;
            numberReturned = Math.Max(0, Math.Min(Math.Min(maxCount, taxRates.Length), numberOfTotal - start));
            for (int i = 0; i < numberReturned; i++)
                taxRates[i] = new ST_TAX_RATE { taxRate = SimRegister.TaxRates[start + i] };
            return SimRegister.OK;
        }

        public static UInt32 FP3_GetDepartments(UInt32 hInt, ref int numberOfTotal, ref int numberReturned, ref ST_DEPARTMENT[] departments, int maxCount)
        {
            if (hInt != SimRegister.Interface)
                return SimRegister.ERR_INTERFACE;
            numberOfTotal = SimRegister.DeptNames.Length;
            numberReturned = Math.Min(Math.Min(maxCount, departments.Length), numberOfTotal);
            for (int i = 0; i < numberReturned; i++)
                departments[i] = new ST_DEPARTMENT { szDeptName = SimRegister.DeptNames[i], u8TaxIndex = SimRegister.DeptTaxIndex[i] };
            return SimRegister.OK;
        }

        public static UInt32 FP3_GetPaymentApplicationInfo(UInt32 hInt, ref byte appType, ref byte numberOfApplications, ref ST_PAYMENT_APPLICATION_INFO[] applications, int maxCount)
        {
            if (hInt != SimRegister.Interface)
                return SimRegister.ERR_INTERFACE;
            numberOfApplications = (byte)Math.Min(Math.Min(maxCount, applications.Length), SimRegister.Banks.Length);
            for (int i = 0; i < numberOfApplications; i++)
            {
                UInt16[] bank = SimRegister.Banks[i];
                applications[i] = new ST_PAYMENT_APPLICATION_INFO { u16BKMId = bank[0], u16AppId = bank[1], Status = (byte)bank[2], Priority = (byte)bank[3], AppType = (byte)bank[4] };
                SimRegister.Write(SimRegister.BankNames[i], applications[i].name, applications[i].name.Length);
            }
            return SimRegister.OK;
        }

        public static UInt32 FP3_GetTicket(UInt32 hInt, UInt64 hTrx, ref ST_TICKET ticket, int timeout)
        {
            return SimRegister.Fill(SimRegister.Check(hInt, hTrx), ticket);
        }

        /// <summary>
        /// Adds amount x quantity to the ticket; the quantity is count over 10^countPrecition, and a
        /// count of 0 sells one.
        /// </summary>
        public static UInt32 FP3_ItemSale(UInt32 hInt, UInt64 hTrx, ref ST_ITEM item, ref ST_TICKET ticket, int timeout)
        {
            UInt32 result = SimRegister.Check(hInt, hTrx);
            if (result != SimRegister.OK)
                return result;
            if (item.deptIndex >= SimRegister.DeptNames.Length)
                return SimRegister.ERR_DEPARTMENT;
            if (item.amount == 0)
                return SimRegister.ERR_AMOUNT;
            UInt64 divisor = (UInt64)Math.Pow(10, item.countPrecition);
            UInt64 count = item.count == 0 ? divisor : item.count;
            UInt32 lineTotal = (UInt32)(item.amount * count / divisor);
            SimRegister.Total += lineTotal;
            Console.WriteLine("{0} {1}", item.barcode, item.name);
            Console.WriteLine("  {0} x {1}  %{2} {3}", (decimal)count / divisor, SimRegister.Money(item.amount),
                SimRegister.TaxRates[SimRegister.DeptTaxIndex[item.deptIndex]] / 100, SimRegister.DeptNames[item.deptIndex]);
            Console.WriteLine("{0,37}", SimRegister.Money(lineTotal));
            return SimRegister.Fill(result, ticket);
        }

        /// <summary>
        /// Records a payment; a zero payAmount pays what is left. A card payment names its bank by
        /// BKM id.
        /// </summary>
        public static UInt32 FP3_Payment(UInt32 hInt, UInt64 hTrx, ref ST_PAYMENT_REQUEST request, ref ST_TICKET ticket, int timeout)
        {
            UInt32 result = SimRegister.Check(hInt, hTrx);
            if (result != SimRegister.OK)
                return result;
            String text = "NAKIT";
            if (request.typeOfPayment == (UInt32)ETypeOfPayment.PAYMENT_BKM)
            {
                UInt16 bkmId = request.bankBkmId;
                int bank = Array.FindIndex(SimRegister.Banks, b => b[0] == bkmId);
                if (bank < 0)
                    return SimRegister.ERR_BANK;
                text = String.Format("KREDI KARTI {0} {1} TAKSIT", SimRegister.BankNames[bank], request.numberOfinstallments);
            }
            UInt32 amount = request.payAmount != 0 ? request.payAmount : (SimRegister.Paid < SimRegister.Total ? SimRegister.Total - SimRegister.Paid : 0);
            SimRegister.Paid += amount;
            SimRegister.Payments.Add(String.Format("{0,-26} {1,10}", text, SimRegister.Money(amount)));
            return SimRegister.Fill(result, ticket);
        }

        public static UInt32 FP3_PrintUserMessage(UInt32 hInt, UInt64 hTrx, ref ST_USER_MESSAGE[] messages, UInt16 numberOfMessages, ref ST_TICKET ticket, int timeout)
        {
            return SimRegister.Fill(SimRegister.Check(hInt, hTrx), ticket);
        }

        public static UInt32 FP3_VoidAll(UInt32 hInt, UInt64 hTrx, ref ST_TICKET ticket, int timeout)
        {
            UInt32 result = SimRegister.Check(hInt, hTrx);
            if (result == SimRegister.OK)
            {
                SimRegister.Voided = true;
                Console.WriteLine("*** FIS IPTAL ***");
            }
            return SimRegister.Fill(result, ticket);
        }
    }
}
