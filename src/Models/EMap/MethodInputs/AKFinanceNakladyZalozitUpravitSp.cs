/*
 * Gathers every argument for one call. Identifiers, dates, amounts and texts are nullable so they
 * can be left unset, while the yes/no switches are plain bool and always carry a value, which is
 * false when never assigned.
 */
namespace JalviLor.Models.EMap.MethodInputs
{
    using System;

    public class AKFinanceNakladyZalozitUpravitSp
    {
        public Nullable<int> IdPripad { get; set; }

        public Nullable<int> IdFinanceNakladSeq { get; set; }

        public Nullable<int> IdUdalost { get; set; }

        public Nullable<int> IdUkol { get; set; }

        public Nullable<int> IdUdalostSeznam { get; set; }

        public string PredmetUdalosti { get; set; }

        public Nullable<System.DateTime> Datum { get; set; }

        public string Druh { get; set; }

        public string DruhOdmeny { get; set; }

        public string SazbaDPHTyp { get; set; }

        public string Stav { get; set; }

        public string Typ { get; set; }

        /// <summary>
        /// PocetKusu and PocetKusuSkutecny are separate nullable decimals, so either can be set
        /// without the other.
        /// </summary>
        public Nullable<decimal> PocetKusu { get; set; }

        public Nullable<decimal> PocetKusuSkutecny { get; set; }

        public Nullable<decimal> CastkaBezDPHPredSlevou { get; set; }

        public string Poznamka { get; set; }

        public string Objednatel { get; set; }

        public Nullable<int> Provedl { get; set; }

        public string Mena { get; set; }

        /// <summary>
        /// DatumOd and DatumDo are independent, and nothing here checks that one comes before the
        /// other.
        /// </summary>
        public Nullable<System.DateTime> DatumOd { get; set; }

        public Nullable<System.DateTime> DatumDo { get; set; }

        /// <summary>
        /// This is non-nullable, so an unassigned flag reads false and cannot be told apart from an
        /// explicit false.
        /// </summary>
        public bool JePocetUkonuRucne { get; set; }

        public bool JeCastkaRezijniPausalRucne { get; set; }

        public bool JeNarocnost { get; set; }

        public Nullable<decimal> NarocnostHodnota { get; set; }

        public bool JeSleva { get; set; }

        public bool JePovodnovaSleva { get; set; }

        public bool JeZastoupeniViceOsob { get; set; }

        public bool JeUstanoveniMax5000 { get; set; }

        /// <summary>
        /// These are whole numbers only; unlike the decimal fields, they cannot hold fractions.
        /// </summary>
        public Nullable<int> ProcentoOdmeny { get; set; }

        public Nullable<int> KazdychZapocatychMinuty { get; set; }

        public Nullable<int> MinimalniCasMinuty { get; set; }

        public bool JePodobnyUkon { get; set; }

        public bool JeZmeskaneJednaniPolovina { get; set; }

        public bool JeZmeskaneJednaniCtvrtina { get; set; }

        /// <summary>
        /// This second pair of dates is kept apart from DatumOd and DatumDo; setting one pair
        /// leaves the other untouched.
        /// </summary>
        public Nullable<System.DateTime> DatumOdSkutecne { get; set; }

        public Nullable<System.DateTime> DatumDoSkutecne { get; set; }

        public Nullable<decimal> PromeskanyCasPocet { get; set; }

        public Nullable<decimal> SlevaHodnota { get; set; }

        public bool JeNezapocitavatPausaly { get; set; }

        public Nullable<int> IdAdvokatniTarifUkon { get; set; }

        public string Podrobnosti { get; set; }

        public bool JeRucneZadanaCastka { get; set; }

        public string InfoVytvoreniVykazu { get; set; }

        /// <summary>
        /// Nullable like the other identifiers; null leaves it unset.
        /// </summary>
        public Nullable<int> IdAKFinanceCenik { get; set; }
    }
}
