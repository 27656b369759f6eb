/*
 * A deserialization wrapper whose Strings list is read from the JSON property "values".
 */
namespace JalviLor.Models.DB
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class StringsArray
    {
        [JsonProperty(PropertyName = "values")]
        public List<Strings> Strings { get; set; }
    }
}
