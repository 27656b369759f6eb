/*
 * A result row with non-nullable decimal quantity, unit price and two totals, plus text codes and
 * an optional date.
 */
namespace JalviLor.Models.EMap.Results
{
    using System;

    public class AkFinanceNakladyVypocetCenySpResult
    {
        public string DruhOdmeny { get; set; }

        public decimal PocetKusu { get; set; }

        public decimal JednotkovaCena { get; set; }

        public string SazbaDPHTyp { get; set; }

        public string Mena { get; set; }

        public Nullable<System.DateTime> Datum { get; set; }

        public decimal CastkaBezDPHCelkem { get; set; }

        public decimal CastkaSDPHCelkem { get; set; }
    }
}
