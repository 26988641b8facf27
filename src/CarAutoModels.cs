/*
 * Builds an in-memory list of car makes, models, body categories and years from a public dataset,
 * and answers lookups against it. The constructor reads the dataset from a local cache file,
 * downloading and caching it on first use, then appends fixed entries. Every lookup filters that
 * one list by case-insensitive make, and by year range where one is given, and returns distinct
 * models or categories. CarModel holds the listings found during a search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using Newtonsoft.Json;

namespace AutoScrape
{
	class CarAutoModels
	{
		public CarTypes carTypes;

		// Load the car models into a list for facebook marketplace.
		public CarAutoModels()
		{
			try
			{
				Uri url = new Uri(Singleton.settings.modelsUrl);

				string json = "";
				// models.txt is a relative path, so the cache lives in the process's current
				// directory. Once the file exists, the download is skipped and the cached text is
				// used as it is.
				if (!System.IO.File.Exists("models.txt"))
				{
					using (WebClient wc = new WebClient())
					{
						wc.Headers.Set("X-Parse-Application-Id", "YOUR_PARSE_APPLICATION_ID");
						wc.Headers.Set("X-Parse-Master-Key", "YOUR_PARSE_MASTER_KEY");
						json = wc.DownloadString(url);
						// The file is written only after the download succeeds, so a failed
						// request leaves no cache and the next construction tries again.
						System.IO.File.WriteAllText("models.txt", json);
					}
				}
				else
				{
					json = System.IO.File.ReadAllText("models.txt");
				}

				carTypes = JsonConvert.DeserializeObject<CarTypes>(json);
			}
			catch (Exception)
			{
				// Any download, file or parse failure is swallowed and replaced by a new CarTypes,
				// so construction goes on to the manual entries.
				carTypes = new CarTypes();
			}
			// These rows are added after the cache is written, so they are never saved to
			// models.txt and are appended again on every construction.
			carTypes.results.Add(addManual("Tesla", "Model Y", "SUV", 2019));
			carTypes.results.Add(addManual("Tesla", "Model Y", "SUV", 2020));
			carTypes.results.Add(addManual("Tesla", "Model Y", "SUV", 2021));
			carTypes.results.Add(addManual("Tesla", "Model Y", "SUV", 2022));
			carTypes.results.Add(addManual("Tesla", "Model Y", "SUV", 2023));

		}

		public CarType addManual(string make, string model, string category, int year)
		{
			return new CarType()
			{
				Make = make,
				Model = model,
				Category = category,
				Year = year
			};
		}

		/// <summary>
		/// Matches "make model" as one lowercase string. For example, "Tesla Model Y" matches the
		/// manual rows above and yields "suv". Several categories are joined with ", ", and no
		/// match gives an empty string.
		/// </summary>
		public string getTypes(string model)
		{
			var list = carTypes.results.FindAll(x => (x.Make.ToLower() +" " +x.Model.ToLower()) == model.ToLower()).Select(x=>x.Category.ToLower()).Distinct().ToList();
			return String.Join(", ", list);
		}

		public List<string> getTypes(string make, string fromYear, string toYear)
		{
			int iFromYear = 0;
			int.TryParse(fromYear, out iFromYear);
			int iToYear = 2100;
			int.TryParse(toYear, out iToYear);
			var list = carTypes.results.FindAll(x => (x.Make.ToLower() == make.ToLower() && x.Year >= iFromYear && x.Year <= iToYear)).Select(x => x.Category.ToLower()).Distinct().ToList();
			string output = String.Join(", ", list);
			List<string> returnList = new List<string>();

			// Each known type is found by substring in the joined category text. For example,
			// "sedan, coupe" yields Sedan then Coupe, always in this fixed order rather than
			// dataset order.
			if (output.IndexOf("sedan") > -1)
			{
				returnList.Add("Sedan");
			}
			if (output.IndexOf("convertible") > -1)
			{
				returnList.Add("Convertible");
			}
			if (output.IndexOf("wagon") > -1)
			{
				returnList.Add("Wagon");
			}
			if (output.IndexOf("hatchback") > -1)
			{
				returnList.Add("Hatchback");
			}
			if (output.IndexOf("pickup") > -1)
			{
				returnList.Add("Pickup");
			}
			if (output.IndexOf("van") > -1)
			{
				returnList.Add("Van");
			}
			if (output.IndexOf("coupe") > -1)
			{
				returnList.Add("Coupe");
			}
			if (output.IndexOf("suv") > -1)
			{
				returnList.Add("Suv");
			}
			return returnList;
		}

		public List<string> getModels(string make, string carType, string fromYear, string toYear)
		{
			int iFromYear = 0;
			int.TryParse(fromYear, out iFromYear);
			int iToYear = 2100;
			int.TryParse(toYear, out iToYear);
			// The category must contain carType as a substring, ignoring case; model names keep
			// their dataset spelling.
			var list = carTypes.results.FindAll(x => (x.Make.ToLower() == make.ToLower() && x.Category.ToLower().Contains(carType.ToLower()) && x.Year >= iFromYear && x.Year <= iToYear)).Select(x => x.Model).Distinct().ToList();

			return list;
		}

		public List<string> getAllModels(string make, string fromYear, string toYear)
		{
			int iFromYear = 0;
			int.TryParse(fromYear, out iFromYear);
			int iToYear = 2100;
			int.TryParse(toYear, out iToYear);
			// These three spellings are rewritten before the exact, case-insensitive make
			// comparison; for example, Mercedes_Benz becomes Mercedes-Benz.
			if (make == "LandRover")
				make = "Land Rover";
			if (make == "Mercedes_Benz")
				make = "Mercedes-Benz";
			if (make == "Rolls Royce")
				make = "Rolls-Royce";
			var list = carTypes.results.FindAll(x => (x.Make.ToLower() == make.ToLower() && x.Year >= iFromYear && x.Year <= iToYear)).Select(x => x.Model).Distinct().ToList();


			return list;
		}
	}

	public class CarModel : BaseModel
	{
		[JsonProperty(PropertyName = "facebookFound")]
		public DateTime facebookFound { get; set; }
		/// <summary>
		/// The JSON key is odateFound, not dateFound, so stored listings use that key.
		/// </summary>
		[JsonProperty(PropertyName = "odateFound")]
		public DateTime dateFound { get; set; }
		[JsonProperty(PropertyName = "rating")]
		public string rating { get; set; }
		[JsonProperty(PropertyName = "facebookid")] 
		public string facebookid { get; set; }

		[JsonProperty(PropertyName = "searchGUID")]
		public string searchGUID { get; set; }
		[JsonProperty(PropertyName = "type")]
		public string type { get; set; }
		[JsonProperty(PropertyName = "title")]
		public string title { get; set; }
		[JsonProperty(PropertyName = "city")]
		public string city { get; set; }
		[JsonProperty(PropertyName = "year")]
		public int year { get; set; }
		[JsonProperty(PropertyName = "rank")]
		public int rank { get; set; }
		[JsonProperty(PropertyName = "mileage")]
		public double mileage { get; set; }
		[JsonProperty(PropertyName = "price")]
		public double price { get; set; }
		[JsonProperty(PropertyName = "description")]
		public string description { get; set; }
		[JsonProperty(PropertyName = "notes")]
		public string notes { get; set; }
		[JsonProperty(PropertyName = "url")]
		public string url { get; set; }
		[JsonProperty(PropertyName = "image")]
		public string image { get; set; }
		[JsonProperty(PropertyName = "status")]
		public string status { get; set; }
		[JsonProperty(PropertyName = "notified")]
		public bool notified { get; set; }
		[JsonProperty(PropertyName = "selected")]
		public bool selected { get; set; }
		[JsonProperty(PropertyName = "messaged")]
		public bool messaged { get; set; }
		[JsonProperty(PropertyName = "proxy")]
		public string proxy { get; set; }
		[JsonProperty(PropertyName = "facebookaccount")]
		public string facebookaccount { get; set; }

		public CarModel()
		{

		}

		[JsonIgnore]
		public static readonly decimal DataSchemaVersion = 0.01m;
	}
}
