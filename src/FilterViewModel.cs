/*
 * Carries dealer words, exclusions, three rank keyword lists and two text settings, each mapped by
 * JsonProperty to a lowercase JSON name for Json.NET.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace AutoScrape
{
    public class FilterViewModel : BaseModel
    {
        [JsonProperty(PropertyName = "dealerwords")]
        public List<string> dealerWords { get; set; }

        [JsonProperty(PropertyName = "exclusions")]
        public List<string> exclusions { get; set; }

        [JsonProperty(PropertyName = "rank1")]
        public List<string> rank1 { get; set; }


        [JsonProperty(PropertyName = "rank2")]
        public List<string> rank2 { get; set; }

        [JsonProperty(PropertyName = "rank3")]
        public List<string> rank3 { get; set; }

        [JsonProperty(PropertyName = "noaccidents")]
        public string noaccidents { get; set; }

        [JsonProperty(PropertyName = "vin")]
        public string vin { get; set; }


        /// <summary>
        /// Parameterless constructor leaves every list null until deserialization or the caller
        /// fills it.
        /// </summary>
        public FilterViewModel() { }


        /// <summary>
        /// DataSchemaVersion is static, and Json.NET does not serialize static members; JsonIgnore
        /// states the same explicitly.
        /// </summary>
        [JsonIgnore]
        public static readonly decimal DataSchemaVersion = 0.01m;
    }


}
