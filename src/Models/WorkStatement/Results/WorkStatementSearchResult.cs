namespace JalviLor.Models.WorkStatement.Results
{
    /// <summary>
    /// A case found by the full-text search.
    /// </summary>
    public class WorkStatementSearchResult
    {
        public int IdPripad { get; set; }

        public string CisloPripadu { get; set; }

        public string AKVec { get; set; }
    }
}
