/*
 * A user account record for Newtonsoft.Json. It adds these fields to the shared BaseModel fields:
 * a login, contact details, roles, notification switches, server-side proxy and account settings,
 * and a list of saved searches. Every property has an explicit JSON key, so the stored shape
 * follows those keys and not the C# names.
 */
using AutoScrape;

namespace Autoscrape
{
	using System.Collections.Generic;
	using System.Dynamic;
	using System.ComponentModel.DataAnnotations;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	public class UserModel : BaseModel
	{
		[JsonProperty(PropertyName = "username")]
		[Required]
		public string Username { get; set; }

		[JsonProperty(PropertyName = "emailAddress")]
		[Required]
		public string EmailAddress { get; set; }

		[JsonProperty(PropertyName = "firstName")]
		public string FirstName { get; set; }

		[JsonProperty(PropertyName = "lastName")]
		public string LastName { get; set; }

		[JsonProperty(PropertyName = "roles")]
		public List<string> Roles { get; set; }

		[JsonProperty(PropertyName = "password")]
		[Required]
		public string Password { get; set; }

		[JsonProperty(PropertyName = "accessLevel")]
		public string AccessLevel { get; set; }

		[JsonProperty(PropertyName = "phoneNumber")]
		public string PhoneNumber { get; set; }

		[JsonProperty(PropertyName = "emailNotification")]
		public bool EmailNotification { get; set; }

		[JsonProperty(PropertyName = "smsNotification")]
		public bool SmsNotification { get; set; }

		[JsonProperty(PropertyName = "active")]
		public bool Active { get; set; }

		[JsonProperty(PropertyName = "serverProxy")]
		public string ServerProxy { get; set; }

		[JsonProperty(PropertyName = "serverFacebookAccount")]
		public string ServerFacebookAccount { get; set; }

		[JsonProperty(PropertyName = "serverFacebookPassword")]
		public string ServerFacebookPassword { get; set; }

		[JsonProperty(PropertyName = "searchList")]
		public List<string> SearchList { get; set; }

		[JsonProperty(PropertyName = "token")]
		public string Token { get; set; }

		/// <summary>
		/// Both lists start empty, so code can add roles or searches to a new user without a null
		/// check.
		/// </summary>
		public UserModel()
			: base()
		{
			this.Roles = new List<string>();
			this.SearchList = new List<string>();
		}

		/// <summary>
		/// A class-level value that is not part of any record's JSON; 0.01 is also the lowest value
		/// BaseModel's Range accepts for the version fields.
		/// </summary>
		[JsonIgnore]
		public static readonly decimal DataSchemaVersion = 0.01m;
	}
}
