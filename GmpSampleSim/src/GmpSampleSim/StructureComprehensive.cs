using System;
using System.Windows.Forms;

namespace GmpSampleSim
{
    /// <summary>
    /// Pairing request sent to FP3_StartPairingInit. Every field starts as an empty string, so
    /// unset fields are sent empty rather than null.
    /// </summary>
    public class ST_GMP_PAIR
    {
        public String szProcOrderNumber;
        public String szProcDate;
        public String szProcTime;
        public String szExternalDeviceBrand;
        public String szExternalDeviceModel;
        public String szExternalDeviceSerialNumber;
        public String szEcrSerialNumber;

        public ST_GMP_PAIR()
        {
            szProcOrderNumber = "";
            szProcDate = "";
            szProcTime = "";
            szExternalDeviceBrand = "";
            szExternalDeviceModel = "";
            szExternalDeviceSerialNumber = "";
            szEcrSerialNumber = "";
        }
    };

    /// <summary>
    /// Pairing response filled by the device. It starts with a zero error code and empty strings
    /// until the call writes it.
    /// </summary>
    public class ST_GMP_PAIR_RESP
    {
        public UInt32 ErrorCode;
        public String szEcrBrand;
        public String szEcrModel;
        public String szEcrSerialNumber;
        public String szVersionNumber;

        public ST_GMP_PAIR_RESP()
        {
            szEcrBrand = "";
            szEcrModel = "";
            szEcrSerialNumber = "";
            ErrorCode = 0;
            szVersionNumber = "";
        }
    };

    public enum TTicketType
    {
        TProcessSale
    };

    public enum ETypeOfPayment
    {
        PAYMENT_CASH = 1,
        PAYMENT_BKM = 2
    };

    public enum ESubTypeOfPayment
    {
        SUBTYPE_OF_PAYMENT_NONE = 0,
        SUBTYPE_OF_PAYMENT_SALE = 1
    };

    public enum ECurrency
    {
        CURRENCY_NONE = 0,
        CURRENCY_TL = 949,
        CURRENCY_EU = 978,
        CURRENCY_DOLAR = 840
    };

    /// <summary>
    /// A department on the device, sold at the tax rate with index u8TaxIndex.
    /// </summary>
    public class ST_DEPARTMENT
    {
        public String szDeptName;
        public byte u8TaxIndex;

        public ST_DEPARTMENT()
        {
            szDeptName = "";
        }
    };

    /// <summary>
    /// A tax rate in hundredths of a percent: 1800 is 18 %.
    /// </summary>
    public class ST_TAX_RATE
    {
        public UInt16 taxRate;
    };

    public class ST_SALEINFO
    {
    };

    /// <summary>
    /// The ticket as the device reports it. Amounts are in hundredths.
    /// </summary>
    public class ST_TICKET
    {
        public UInt32 TotalReceiptAmount;
        public UInt32 TotalReceiptPayment;
        public UInt32 KatkiPayiAmount;
        public ST_SALEINFO[] SaleInfo;

        public ST_TICKET()
        {
            SaleInfo = new ST_SALEINFO[512];
        }
    };

    /// <summary>
    /// One item line. The amount is in hundredths; the quantity is count over
    /// 10^countPrecition.
    /// </summary>
    public class ST_ITEM
    {
        public byte type;
        public byte subType;
        public byte deptIndex;
        public UInt32 amount;
        public UInt16 currency;
        public UInt32 count;
        public byte unitType;
        public UInt16 pluPriceIndex;
        public byte countPrecition;
        public String name;
        public String barcode;

        public ST_ITEM()
        {
            name = "";
            barcode = "";
        }
    };

    /// <summary>
    /// One payment. A card payment names its bank by BKM id.
    /// </summary>
    public class ST_PAYMENT_REQUEST
    {
        public UInt32 typeOfPayment;
        public UInt32 subtypeOfPayment;
        public UInt32 payAmount;
        public UInt32 payAmountBonus;
        public UInt16 payAmountCurrencyCode;
        public UInt16 bankBkmId;
        public UInt16 numberOfinstallments;
        public UInt32 transactionFlag;
        public String BankPaymentUniqueId;

        public ST_PAYMENT_REQUEST()
        {
            BankPaymentUniqueId = "";
        }
    };

    public class ST_USER_MESSAGE
    {
    };

    public class ST_ECHO
    {
    };

    public class ST_EXCHANGE
    {
    };

    /// <summary>
    /// A payment application on the device. The name is a zero-ended byte buffer.
    /// </summary>
    public class ST_PAYMENT_APPLICATION_INFO
    {
        public byte[] name;
        public UInt16 u16BKMId;
        public UInt16 u16AppId;
        public byte Status;
        public byte Priority;
        public byte AppType;

        public ST_PAYMENT_APPLICATION_INFO()
        {
            name = new byte[32];
        }
    };

}
