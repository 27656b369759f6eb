namespace JalviLor.Models.EMap
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// A list the server sends under "values".
    /// </summary>
    public class EMapResult<T>
    {
        [JsonProperty(PropertyName = "values")]
        public List<T> Values { get; set; }
    }
}
