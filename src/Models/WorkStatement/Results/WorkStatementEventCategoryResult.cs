namespace JalviLor.Models.WorkStatement.Results
{
    /// <summary>
    /// An event category of a case's product.
    /// </summary>
    public class WorkStatementEventCategoryResult
    {
        public int IdUdalostSeznam { get; set; }

        public string Nazev { get; set; }
    }
}
