/*
 * Keeps the car listings, the visited page list and the lead stage log as shared static lists,
 * stores them in cars.dat and history.dat with BinaryWriter, and exchanges listings with the
 * backend over HTTP. Saving and loading must use the same field order: SaveFound writes each car
 * and then the visited strings, and LoadFound reads them back in that order. If that read fails,
 * LoadFound retries with LoadFound134, whose car records have no trailing note. Listings from
 * GetNewPrivate or GetCarModel go through LoadCarsFromServer, which skips known, old or
 * out-of-region cars before adding to found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Newtonsoft.Json;

namespace AutoScrape {

/// <summary>
/// Static helpers over shared lists, so every caller in the program sees the same found, visited
/// and history data.
/// </summary>
public class Database {

	/// <summary>
	/// Listings known to the program, filled by LoadFound and LoadCarsFromServer and pruned by
	/// ClearDatabase; inDatabase scans it to find duplicates.
	/// </summary>
	public static List<Car> found = new List<Car>();
	/// <summary>
	/// Listing pages already seen; both loaders clear it and refill it from the tail of cars.dat,
	/// and SaveFound writes this static list.
	/// </summary>
	public static List<string> visited = new List<string>();
	/// <summary>
	/// Log of stage changes per lead, saved on its own in history.dat.
	/// </summary>
	public static List<Activity> history = new List<Activity>();

	/// <summary>
	/// BinaryWriter cannot write a null string, so null goes to disk as an empty string and loads
	/// back as "" rather than null.
	/// </summary>
	public static void WriteNotNull(string text, BinaryWriter writer) {
		if (text != null) {
			writer.Write(text);
		} else {
			writer.Write("");
		}
	}

	/// <summary>
	/// Copies the list under a lock on that list, so the write loops over a snapshot while other
	/// code may still change the original. The file is recreated on every save.
	/// </summary>
	public static void SaveFound(List<Car> found, string directory) {

		List<Car> snapshot;

		lock (found) {
			snapshot = new List<Car>(found);
		}

		// The directory is joined by plain concatenation, so it must already end with a path
		// separator.
		FileStream f = new FileStream(directory + "cars.dat", FileMode.Create);
		BinaryWriter e = new BinaryWriter(f);

		// The count comes first so the loaders know how many car records follow before the visited
		// section begins.
		e.Write(snapshot.Count);
		for (int i = 0; i < snapshot.Count; i++) {

			Database.Car c = snapshot[i];

			// Dates are stored as raw ticks, so DateTime.Kind is not kept and reloaded values are
			// Unspecified.
			e.Write(c.facebookFound.Ticks);
			e.Write(c.dateFound.Ticks);
			WriteNotNull(c.rating, e);
			WriteNotNull(c.id, e);
			WriteNotNull(c.type, e);
			WriteNotNull(c.title, e);
			WriteNotNull(c.city, e);
			e.Write(c.year);
			// Mileage and price are doubles cast to int, which drops the fraction toward zero:
			// 12345.9 is stored as 12345.
			e.Write((int)c.mileage);
			e.Write((int)c.price);
			e.Write(c.rank);
			WriteNotNull(c.description, e);
			WriteNotNull(c.url, e);
			WriteNotNull(c.image, e);
			WriteNotNull(c.status, e);
			// The selected flag is never written, so every car loads with selected false.
			e.Write(c.notified);
			e.Write(c.messaged);
			WriteNotNull(c.stage, e);
			WriteNotNull(c.note, e);
		}

		e.Write(visited.Count);
		for (int i = 0; i < visited.Count; i++) {
			WriteNotNull(visited[i], e);
		}

		e.Close();
		f.Close();
	}

	public class Car {
		public DateTime facebookFound { get; set; }
		public DateTime dateFound { get; set; }
		public string rating { get; set; }
		public string id { get; set; }
		public string type { get; set; }
		public string title { get; set; }
		public string city { get; set; }
		public int year { get; set; }
		public int rank { get; set; }
		public double mileage { get; set; }
		public double price { get; set; }
		public string description { get; set; }
		public string url { get; set; }
		public string image { get; set; }
		public string status { get; set; }
		public bool notified { get; set; }
		public bool selected { get; set; }
		public bool messaged { get; set; }
		public string stage { get; set; }
		public string note { get; set; }
	}

	public class Activity {
		public DateTime timestamp { get; set; }
		public string id { get; set; }
		public string stage { get; set; }
	}

	public class SearchCar {
		public Car car { get; set; }
		public string searchTerm { get; set; }
		public string searchType { get; set; }

		public SearchCar(Car c, string term, string type) {
			this.car = c;
			this.searchTerm = term;
			this.searchType = type;
		}
	}

	/// <summary>
	/// Writes each entry as ticks, then stage, then id; LoadHistory must read these fields in the
	/// same order.
	/// </summary>
	public static void SaveHistory(string directory) {

		FileStream f = new FileStream(directory + "history.dat", FileMode.Create);
		BinaryWriter e = new BinaryWriter(f);

		e.Write(history.Count);
		for (int i = 0; i < history.Count; i++) {

			Database.Activity c = history[i];

			e.Write(c.timestamp.Ticks);
			WriteNotNull(c.stage, e);
			WriteNotNull(c.id, e);
		}
		e.Close();
		f.Close();
	}

	/// <summary>
	/// Returns an empty list if the file is missing or any read fails, so a damaged file gives no
	/// history at all rather than a partial list.
	/// </summary>
	public static List<Activity> LoadHistory(string directory) {
		try {
			List<Database.Activity> found = new List<Database.Activity>();

			string path = directory + "history.dat";

			if (!File.Exists(path))
				return found;

			using FileStream f = new FileStream(path, FileMode.OpenOrCreate);
			using BinaryReader e = new BinaryReader(f, System.Text.Encoding.UTF8, false);

			// With a stored count of 0, loopTo is -1 and the loop does not run.
			int loopTo = e.ReadInt32() - 1;
			for (int i = 0; i <= loopTo; i++) {

				Database.Activity c = new Database.Activity();

				c.timestamp = new DateTime(e.ReadInt64());
				c.stage = e.ReadString();
				c.id = e.ReadString();

				found.Add(c);
			}

			e.Close();
			f.Close();

			return found;
		} catch (Exception) {
			return new List<Database.Activity>();
		}

	}

	/// <summary>
	/// Cars are pruned by tooOld, which takes its cutoff from MainForm.clearDays(); days is only
	/// used for the file sweep and the log line. Cars with status "w" are kept whatever their age.
	/// </summary>
	public static bool ClearDatabase(int days) {
		Singleton.logInfoDebug("Startup clearing data older then " + days.ToString() + " days");
		int i = 0;
		// The index moves on only when nothing is removed, because RemoveAt shifts the next car
		// into slot i.
		while (i < found.Count) {
			if (tooOld(found[i].dateFound) && found[i].status != "w") {
				found.RemoveAt(i);
			} else {
				i += 1;
			}
		}

		// Deletes every file in Singleton.appDir that was last accessed before the cutoff; with
		// days 30, any file not accessed in the past 30 days is removed.
		foreach (string d in Directory.GetFiles(Singleton.appDir)) {
			FileInfo fi = new FileInfo(d);
			if (fi.LastAccessTime < DateTime.Now.AddDays(-days)) {
				fi.Delete();
			}
		}

		return true;
	}


	/// <summary>
	/// Reads the same layout as LoadFound except that no note is read per car, so note stays null.
	/// On any error it logs and returns an empty list.
	/// </summary>
	public static List<Car> LoadFound134(string directory) {
		try {
			// Clearing first keeps a repeated load from adding the visited entries twice.
			visited.Clear();

			List<Database.Car> found = new List<Database.Car>();

			string path = directory + "cars.dat";

			if (!File.Exists(path))
				return found;

			using FileStream f = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read);
			using BinaryReader e = new BinaryReader(f, System.Text.Encoding.UTF8, false);

			int loopTo = e.ReadInt32() - 1;
			for (int i = 0; i <= loopTo; i++) {

				Database.Car c = new Database.Car();

				c.facebookFound = new DateTime(e.ReadInt64());
				c.dateFound = new DateTime(e.ReadInt64());
				c.rating = e.ReadString();
				c.id = e.ReadString();
				c.type = e.ReadString();
				c.title = e.ReadString();
				c.city = e.ReadString();
				c.year = e.ReadInt32();
				c.mileage = e.ReadInt32();
				c.price = e.ReadInt32();
				c.rank = e.ReadInt32();
				c.description = e.ReadString();
				c.url = e.ReadString();
				c.image = e.ReadString();
				c.status = e.ReadString();
				c.notified = e.ReadBoolean();
				c.messaged = e.ReadBoolean();
				c.stage = e.ReadString();

				found.Add(c);
			}

			// visited
			loopTo = e.ReadInt32() - 1;
			for (int i = 0; i <= loopTo; i++) {
				visited.Add(e.ReadString());
			}

			e.Close();
			f.Close();

			return found;
		} catch (Exception ex) {
			Singleton.sLog("error", "LoadFound", ex.Message);
			return new List<Database.Car>();
		}

	}

	/// <summary>
	/// Reads the full car record including note. Any exception during the read, such as reaching
	/// the end of the stream, sends the work to LoadFound134, which clears visited again and
	/// rereads the file from the start.
	/// </summary>
	public static List<Car> LoadFound(string directory) {
		bool fail = false;
		try {
			visited.Clear();

			List<Database.Car> found = new List<Database.Car>();

			string path = directory + "cars.dat";

			if (!File.Exists(path))
				return found;

			using FileStream f = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read);
			using BinaryReader e = new BinaryReader(f, System.Text.Encoding.UTF8, false);

			// Record count written first by SaveFound.
			int total = e.ReadInt32();
			for (int i = 0; i < total; i++) {

				Database.Car c = new Database.Car();

				c.facebookFound = new DateTime(e.ReadInt64());
				c.dateFound = new DateTime(e.ReadInt64());
				c.rating = e.ReadString();
				c.id = e.ReadString();
				c.type = e.ReadString();
				c.title = e.ReadString();
				c.city = e.ReadString();
				c.year = e.ReadInt32();
				c.mileage = e.ReadInt32();
				c.price = e.ReadInt32();
				c.rank = e.ReadInt32();
				c.description = e.ReadString();
				c.url = e.ReadString();
				c.image = e.ReadString();
				c.status = e.ReadString();
				c.notified = e.ReadBoolean();
				c.messaged = e.ReadBoolean();
				c.stage = e.ReadString();
				c.note = e.ReadString();

				found.Add(c);
			}

			// visited
			total = e.ReadInt32();
			for (int i = 0; i < total; i++) {
				visited.Add(e.ReadString());
			}

			e.Close();
			f.Close();

			return found;
		} catch (Exception) {
			fail = true;
		}
		if (fail == true) {
			return LoadFound134(directory);
		}
		return new List<Database.Car>(); // shouldnt get here
	}

	/// <summary>
	/// Chooses the endpoint by an exact, case-sensitive match on the region ("Toronto" or "Ottawa")
	/// and otherwise uses the default. The title is URL-escaped, and any failure is logged and
	/// leaves the empty list to be returned.
	/// </summary>
	public static List<CarModel> GetCarModel(string title) {
		List<CarModel> carFound = new List<CarModel>();

		try {
			Singleton.sLog("info", "GetCarModel", "get " + title);

			string URL = Singleton.settings.listingsUrl + "/api/cars/" + Uri.EscapeDataString(title);
			if (Singleton.settings.region == "Toronto") URL = Singleton.settings.listingsUrl + "/api/GetToronto/" + Uri.EscapeDataString(title);
			if (Singleton.settings.region == "Ottawa") URL = Singleton.settings.listingsUrl + "/api/GetOttawa/" + Uri.EscapeDataString(title);
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
			// Lets the server send a gzip or deflate body, which is unpacked before JSON parsing.
			request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			using (HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse())

			using (Stream stream = httpResponse.GetResponseStream())
			using (StreamReader streamReader = new StreamReader(stream)) {
				carFound = JsonConvert.DeserializeObject<List<CarModel>>(streamReader.ReadToEnd());
			}
			Singleton.sLog("info", "GetCarModel", "found " + carFound.Count.ToString() + title);
		} catch (Exception ex) {
			Singleton.sLog("error", "GetCarModel", ex.Message);
		}

		return carFound;
	}

	/// <summary>
	/// Sends the escaped title to the model count endpoint. The response is read but not kept, and
	/// errors are ignored.
	/// </summary>
	public void GetTitleCount(string title) {
		try {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Singleton.settings.priorityUrl + "/api/GetModelCount?title=" + Uri.EscapeDataString(title));
			request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			using (HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse())

			using (Stream stream = httpResponse.GetResponseStream())
			using (StreamReader streamReader = new StreamReader(stream)) {
				string result = streamReader.ReadToEnd();
			}
		} catch (Exception) {
		}
	}

	/// <summary>
	/// Here the region is lower-cased before comparing, so any casing of "toronto" picks the
	/// Toronto dealer endpoint. On failure the fresh empty CarModel is returned.
	/// </summary>
	public static CarModel MarkAsDealer(string id) {
		CarModel carFound = new CarModel();

		try {
			Singleton.sLog("info", "GetCarModel", "get " + id);

			string URL = Singleton.settings.listingsUrl + "/api/markasdealer?id=" + id;
			if (Singleton.settings.region.ToLower() == "toronto") URL = Singleton.settings.listingsUrl + "/api/markastorontodealer?id=" + id;
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
			request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			using (HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse())

			using (Stream stream = httpResponse.GetResponseStream())
			using (StreamReader streamReader = new StreamReader(stream)) {
				carFound = JsonConvert.DeserializeObject<CarModel>(streamReader.ReadToEnd());
			}
		} catch (Exception ex) {
			Singleton.sLog("error", "MarkAsDealer", ex.Message);
		}

		return carFound;
	}

	/// <summary>
	/// Linear scan by id, so LoadCarsFromServer does one full pass over found for every server car.
	/// </summary>
	public static bool inDatabase(string id) {
		for (int i = 0; i < found.Count; i++) {
			if (found[i].id == id)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The cutoff is now minus clearDays; a car is too old unless foundDate is strictly later. With
	/// clearDays 7, a car found 8 days ago is too old, and one found exactly at the cutoff also
	/// counts as too old.
	/// </summary>
	public static bool tooOld(DateTime foundDate) {

		DateTime dateTime = DateTime.Now;

		dateTime = dateTime.AddDays(-1 * MainForm.clearDays());

		if (dateTime < foundDate) {
			return false;
		}
		return true;

	}

	/// <summary>
	/// Case-insensitive substring checks: Toronto rejects cities containing "quebec", and Ottawa
	/// rejects cities containing "toronto" or "quebec". Any other region accepts every city. city
	/// must not be null.
	/// </summary>
	public static bool inRegion(string city) {
		if (Singleton.settings.region.ToLower() == "toronto" && city.ToLower().Contains("quebec")) {
			return false;
		}
		if (Singleton.settings.region.ToLower() == "ottawa") {
			if (city.ToLower().Contains("toronto")) {
				return false;
			}
			if (city.ToLower().Contains("quebec")) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Adds only server cars that are not already in found, not too old by the server's dateFound,
	/// and in region. The local dateFound is set to now, so the age count for ClearDatabase starts
	/// again from the import. Stage and note are not copied and stay null.
	/// </summary>
	public static void LoadCarsFromServer(FacebookAutoScraper f, List<CarModel> server) {
		foreach (CarModel car in server) {
			if (inDatabase(car.facebookid) == false && !tooOld(car.dateFound) && inRegion(car.city)) {
				Database.Car c = new Database.Car();

				c.facebookFound = car.facebookFound;
				c.dateFound = System.DateTime.Now;

				c.rating = car.rating;
				c.id = car.facebookid;

				c.type = car.type;

				c.title = car.title;
				c.city = car.city;
				c.year = car.year;
				c.mileage = car.mileage;
				c.price = car.price;
				c.rank = car.rank;
				c.description = car.description;

				// The listing URL is built from the item id, not taken from the server record.
				c.url = Singleton.settings.facebookUrl + "/marketplace/item/" + car.facebookid;
				c.image = car.image;
				c.status = car.status;
				c.notified = car.notified;
				c.messaged = car.messaged;

				// Overwrites the server's rank with one computed locally from the description.
				c.rank = f.CalculateRank(c.description);

				found.Add(c);
			}
		}
	}

	/// <summary>
	/// Sends the escaped model title to the priority endpoint and returns the list the server sends
	/// back, or an empty list on any error.
	/// </summary>
	public static List<string> SetPriorty(string title) {
		List<string> carFound = new List<string>();

		try {
			string URL = Singleton.settings.priorityUrl + "/api/AddToPriority?model=" + Uri.EscapeDataString(title);
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
			request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			using (HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse())

			using (Stream stream = httpResponse.GetResponseStream())
			using (StreamReader streamReader = new StreamReader(stream)) {
				carFound = JsonConvert.DeserializeObject<List<string>>(streamReader.ReadToEnd());
			}
		} catch (Exception) {
		}

		return carFound;
	}

	/// <summary>
	/// Only the title is put in the request; the server's list is returned, or an empty list on any
	/// error.
	/// </summary>
	public static List<string> SetPriortyList(string title, List<string> search) {
		List<string> carFound = new List<string>();

		try {
			string URL = Singleton.settings.priorityUrl + "/api/SetPriority?model=" + Uri.EscapeDataString(title) + "&search=";
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
			request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			using (HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse())

			using (Stream stream = httpResponse.GetResponseStream())
			using (StreamReader streamReader = new StreamReader(stream)) {
				carFound = JsonConvert.DeserializeObject<List<string>>(streamReader.ReadToEnd());
			}
		} catch (Exception) {
		}
		return carFound;
	}

	/// <summary>
	/// Chooses the region's endpoint by exact, case-sensitive match, as GetCarModel does. Failures
	/// are logged and give an empty list, which LoadCarsFromServer handles as nothing to add.
	/// </summary>
	public static List<CarModel> GetNewPrivate() {
		List<CarModel> carFound = new List<CarModel>();

		try {
			Singleton.sLog("info", "GetNewPrivate", "get new private listings");

			string URL = Singleton.settings.listingsUrl + "/api/NewPrivateCars";
			if (Singleton.settings.region == "Toronto") URL = Singleton.settings.listingsUrl + "/api/NewTorontoPrivateCars";
			if (Singleton.settings.region == "Ottawa") URL = Singleton.settings.listingsUrl + "/api/NewOttawaPrivateCars";
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
			request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			using (HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse())

			using (Stream stream = httpResponse.GetResponseStream())
			using (StreamReader streamReader = new StreamReader(stream)) {
				carFound = JsonConvert.DeserializeObject<List<CarModel>>(streamReader.ReadToEnd());
			}
			Singleton.sLog("info", "GetNewPrivate", "found " + carFound.Count.ToString());
		} catch (Exception ex) {
			Singleton.sLog("error", "GetNewPrivate", ex.Message);
		}

		return carFound;
	}

}

}
