using System;
using System.Collections.Generic;

namespace Ingenico_Start.YazarKasa
{
    /// <summary>
    /// Pair request: {"YAZARKASA_AYARLAR":{...}}.
    /// </summary>
    public class YazarKasaRoot
    {
        public YAZARKASAAYARLAR YAZARKASA_AYARLAR { get; set; }
    }

    public class YAZARKASAAYARLAR
    {
    }

    /// <summary>
    /// Sale request: {"SATIS":{...}}. Amounts are in hundredths.
    /// </summary>
    public class RootObjectSatis
    {
        public SATIS SATIS { get; set; }
    }

    /// <summary>
    /// SATIS_TIPI "0" is cash, "1" is card at the bank with BKM id BANKA_ID.
    /// </summary>
    public class SATIS
    {
        public String SATIS_TIPI { get; set; }
        public List<URUNLER> URUNLER { get; set; }
        public String BANKA_ID { get; set; }
        public String TAKSIT_SAYI { get; set; }
        public String TOPLAM_TUTAR { get; set; }
    }

    public class URUNLER
    {
        public String SATIS_KDV_ORANI { get; set; }
        public String SATIS_FIYAT { get; set; }
        public String SATIS_MIKTAR { get; set; }
        public String BARKOD { get; set; }
        public String URUN_ADI { get; set; }
    }
}

namespace SrvIngenico.YazarKasa
{
    /// <summary>
    /// A department of the register with its tax rate in percent.
    /// </summary>
    public class Departman
    {
        public String ILACADI { get; set; }
        public Int32 IlACKDVORANI { get; set; }
        public Int32 DEPARTMANID { get; set; }
    }

    public class BankaList
    {
        public String name { get; set; }
        public String u16BKMId { get; set; }
        public String u16AppId { get; set; }
        public String Status { get; set; }
        public String Priority { get; set; }
        public String AppType { get; set; }
    }

    public class BANKA_BILGILERI
    {
        public String BANKA_ADI { get; set; }
        public Int32 BANKA_ID { get; set; }
        public String YAZAR_KASA_ADI { get; set; }
    }

    public class IngenicoInfo
    {
    }
}
