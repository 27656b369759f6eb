// Stand-in for CzechPOINTLib (the CzechPOINT authorized conversion library, which no registry
// serves): what the user entered in DialogAuthConversion for one conversion.
using System;

namespace CzechPOINTLib.Models
{
    public class DialogAuthConversionResult
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string CertSerialKeyCommercial { get; set; }
        public string CertSerialKeyQualified { get; set; }
        public bool JeAISPrihlaseni { get; set; }
        public bool JeVodoznak { get; set; }
        public bool JeSuchaPecet { get; set; }
        public bool JeReliefniTisk { get; set; }
        public bool JeReliefniRazba { get; set; }
        public bool JeEmbossing { get; set; }
        public bool JeOptickyVarPrvek { get; set; }
        public string JinyZajistovaciPrvek { get; set; }
        public string OznaceniVstupu { get; set; }
        public DateTime? DatumSepsani { get; set; }
        public string OchrannePrvky { get; set; }
        public decimal SpravniPoplatekCena { get; set; }
        public bool JeOsvobozenoOdSpravnihoPoplatku { get; set; }
        public string SpravniPoplatekDuvodOsvobozeni { get; set; }
    }
}
