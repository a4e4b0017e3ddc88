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

}
