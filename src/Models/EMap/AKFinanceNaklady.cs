namespace JalviLor.Models.EMap
{
    /// <summary>
    /// A cost entry of an event; nothing here reads its fields.
    /// </summary>
    public class AKFinanceNaklady
    {
    }
}
