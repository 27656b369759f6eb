namespace JalviLor.Models.EMap
{
    /// <summary>
    /// Customer settings a case links to; nothing here reads its fields.
    /// </summary>
    public class NastaveniZakaznik
    {
    }
}
