/*
 * The program's settings, stored by AppSettings as JSON: the region and rank keyword lists used by
 * the scraper, the days a listing is kept, the addresses of the hosts the program talks to, and
 * what the main window keeps between runs.
 */
using System.Collections.Generic;

namespace AutoScrape
{
	public class Settings : AppSettings<Settings>
	{
		public string region = "Toronto";
		public List<string> rank1 = new List<string>();
		public List<string> rank2 = new List<string>();
		public List<string> rank3 = new List<string>();
		public int clearDays = 30;

		public string facebookUrl = "https://www.facebook.com";
		public string listingsUrl = "http://listings-service.example";
		public string priorityUrl = "http://203.0.113.10";
		public string modelsUrl = "https://parseapi.back4app.com/classes/Car_Model_List?count=1&limit=10000";
		public string browserPath = "/usr/bin/chromium";

		public List<string> searchTerms = new List<string>();
		public int startYear = 2015;
		public int endYear = 2025;
		public int radius = 0;
		public bool upload = false;
		public string lastTerm = "";
		public int lastYear = 2000;
		public string account = "";
	}
}
