/*
 * Holds three decimal rates returned together; each reads zero if never set.
 */
namespace JalviLor.Models.EMap.Results
{
    public class AkFinanceSazbaDPHSpResult
    {
        public decimal SazbaSnizena { get; set; }

        public decimal SazbaSnizena2 { get; set; }

        public decimal SazbaZakladni { get; set; }
    }
}
