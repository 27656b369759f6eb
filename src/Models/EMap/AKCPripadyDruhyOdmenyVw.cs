namespace JalviLor.Models.EMap
{
    /// <summary>
    /// A reward type a work statement entry can be billed by.
    /// </summary>
    public class AKCPripadyDruhyOdmenyVw
    {
        public string DruhOdmeny { get; set; }

        public string Nazev { get; set; }
    }
}
