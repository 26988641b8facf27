/*
 * Shared record fields that the user and listing models inherit: partition and id keys, a model
 * tag, data and schema versions, modification times, deleted and latest flags, and an originalId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace AutoScrape
{
	public class BaseModel
	{
		[JsonProperty(PropertyName = "partition")] 
		public string Partition;

		[JsonProperty(PropertyName = "id")] 
		public string Id { get; set; }

		[JsonProperty(PropertyName = "model")]
		public string Model { get; set; }

		[JsonProperty(PropertyName = "dataVersion")]
		[Range(0.01, int.MaxValue)]
		public decimal? DataVersion { get; set; }

		[JsonProperty(PropertyName = "schemaVersion")]
		[Range(0.01, int.MaxValue)]
		public decimal? SchemaVersion { get; set; }

		/// <summary>
		/// This has no JsonProperty, so Newtonsoft writes it under its own name LastModified.
		/// LastRetrieved is ignored and never leaves the process.
		/// </summary>
		public DateTime LastModified { get; set; }
		[JsonIgnore]
		public DateTime LastRetrieved { get; set; }

		[JsonProperty(PropertyName = "isDeleted")]
		public bool IsDeleted { get; set; }
		[JsonProperty(PropertyName = "isLatest")]
		public bool IsLatest { get; set; }

		[JsonProperty(PropertyName = "originalId")]
		public string OriginalId { get; set; }

		public BaseModel()
		{
		}
	}
}
