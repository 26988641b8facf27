/*
 * Checks the rules under the jobs without a browser: the cars.dat and history files round-tripped
 * through fresh temporary folders, clearing by age and status, the region filter, rank scoring,
 * the string parsers for listing pages, the year-by-term search list and the settings file. Each
 * test that changes Singleton.settings puts back the value Hosts set in a finally block, because
 * the "hosts" collection shares that static object with the job tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace AutoScrape.Tests
{
	/// <summary>
	/// The rules the jobs rest on: the data files, the clearing and region rules, ranking, the
	/// text extraction of listing pages, the search term list and the settings file.
	/// </summary>
	[Collection("hosts")]
	public class RulesTests
	{
		/// <summary>
		/// The trailing separator matters because callers append file names directly, as in dir +
		/// "cars.dat".
		/// </summary>
		private static string NewDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(dir);
			return dir;
		}

		private static Database.Car NewCar(string id, DateTime found, string status)
		{
			// Mileage 12345.9 and price 9999.5 come back as 12345 and 9999, so they are expected
			// to be cut to whole numbers; rounding would give 12346 and 10000.
			return new Database.Car { id = id, title = "2019 Honda Civic", city = "Toronto, ON", dateFound = found, facebookFound = found.AddDays(-2), year = 2019, mileage = 12345.9, price = 9999.5, rank = 4, status = status, stage = "called", note = "ask for the history", messaged = true, selected = true };
		}

		[Fact]
		public void FoundListingsAndVisitedPagesSurviveSaveAndLoad()
		{
			string dir = NewDir();
			DateTime now = DateTime.Now;
			Database.visited = new List<string> { "http://x/marketplace/item/1" };
			// The visited list is expected to be saved with the cars and restored by LoadFound,
			// which is why it is cleared in between.
			Database.SaveFound(new List<Database.Car> { NewCar("1", now, "w"), NewCar("2", now, null) }, dir);
			Database.visited.Clear();

			List<Database.Car> loaded = Database.LoadFound(dir);

			Assert.Equal(new[] { "1", "2" }, loaded.ConvertAll(c => c.id));
			Assert.Equal(now.Ticks, loaded[0].dateFound.Ticks);
			Assert.Equal(12345, loaded[0].mileage);
			Assert.Equal(9999, loaded[0].price);
			Assert.Equal("ask for the history", loaded[0].note);
			Assert.Equal("called", loaded[0].stage);
			Assert.True(loaded[0].messaged);
			// The car was saved with selected true, so selection is expected not to survive a
			// reload.
			Assert.False(loaded[0].selected);
			Assert.Equal("", loaded[1].status);
			Assert.Equal(new[] { "http://x/marketplace/item/1" }, Database.visited);
			// A folder with no saved file is expected to give an empty list, not an exception.
			Assert.Empty(Database.LoadFound(NewDir()));
		}

		[Fact]
		public void LoadFoundReadsAFileWrittenWithoutNotes()
		{
			string dir = NewDir();
			// Writes one car by hand in the field order LoadFound reads, with no note field, and
			// ends with a visited list holding one URL.
			using (BinaryWriter e = new BinaryWriter(File.Create(dir + "cars.dat")))
			{
				e.Write(1);
				e.Write(1L); e.Write(2L);
				foreach (string s in new[] { "", "77", "sedan", "2018 Toyota Corolla", "Ottawa" }) e.Write(s);
				e.Write(2018); e.Write(50000); e.Write(14000); e.Write(3);
				foreach (string s in new[] { "clean", "http://x/marketplace/item/77", "img", "" }) e.Write(s);
				e.Write(false); e.Write(true);
				e.Write("new");
				e.Write(1);
				e.Write("http://x/marketplace/item/77");
			}

			List<Database.Car> loaded = Database.LoadFound(dir);

			Assert.Single(loaded);
			Assert.Equal("2018 Toyota Corolla", loaded[0].title);
			Assert.Equal(14000, loaded[0].price);
			Assert.Equal("new", loaded[0].stage);
			// An old-layout file leaves note null, and the save at 772 is expected to write it
			// back as an empty string.
			Assert.Null(loaded[0].note);
			Assert.Equal(new[] { "http://x/marketplace/item/77" }, Database.visited);
			Database.SaveFound(loaded, dir);
			Assert.Equal("", Database.LoadFound(dir)[0].note);
		}

		[Fact]
		public void HistorySurvivesSaveAndLoad()
		{
			string dir = NewDir();
			DateTime when = new DateTime(2026, 3, 4, 5, 6, 7);
			Database.history = new List<Database.Activity> { new Database.Activity { timestamp = when, id = "1001", stage = "viewing" } };
			Database.SaveHistory(dir);

			List<Database.Activity> loaded = Database.LoadHistory(dir);

			Assert.Equal(when, loaded[0].timestamp);
			Assert.Equal("1001", loaded[0].id);
			Assert.Equal("viewing", loaded[0].stage);
			Assert.Empty(Database.LoadHistory(NewDir()));
		}

		[Fact]
		public void ClearDatabaseDropsOldListingsButKeepsWatchedOnes()
		{
			DateTime now = DateTime.Now;
			// With the 30 clearDays that Hosts sets, old (40 days) and old2 (31 days, null status)
			// are expected to go and new (1 day) to stay; the status "w" keeps oldWatched despite
			// its age.
			Database.found = new List<Database.Car> { NewCar("old", now.AddDays(-40), ""), NewCar("oldWatched", now.AddDays(-40), "w"), NewCar("old2", now.AddDays(-31), null), NewCar("new", now.AddDays(-1), "") };

			Assert.True(Database.ClearDatabase(MainForm.clearDays()));

			Assert.Equal(new[] { "oldWatched", "new" }, Database.found.ConvertAll(c => c.id));
		}

		[Fact]
		public void InRegionFiltersCitiesByTheSelectedRegion()
		{
			try
			{
				Singleton.settings.region = "Toronto";
				Assert.False(Database.inRegion("Montreal, QUEBEC"));
				Assert.True(Database.inRegion("Ottawa, ON"));
				// The region is given in lower case here, so the region test is expected to ignore
				// case.
				Singleton.settings.region = "ottawa";
				Assert.False(Database.inRegion("Toronto, ON"));
				Assert.False(Database.inRegion("Gatineau, Quebec"));
				Assert.True(Database.inRegion("Kanata, ON"));
				Singleton.settings.region = "Vancouver";
				Assert.True(Database.inRegion("Quebec City, QC"));
			}
			finally
			{
				Singleton.settings.region = "Toronto";
			}
		}

		[Fact]
		public void CalculateRankScoresGroupsOnceAndPlainEntriesAsStored()
		{
			FacebookAutoScraper scraper = new FacebookAutoScraper();
			try
			{
				// Expected 9: 3 for "one owner", 3 once for the "accident free" group, 2 for a
				// single rank2 entry, and 1 once for the rank3 group although both its phrases
				// appear; per the test's name, the plain rank2 entries are matched as stored, so
				// not both of them count.
				Singleton.settings.rank1 = new List<string> { "one owner", "no accidents,accident free" };
				Singleton.settings.rank2 = new List<string> { "winter tires", "Leather" };
				Singleton.settings.rank3 = new List<string> { "sunroof,heated seats" };

				Assert.Equal(3 + 3 + 2 + 1, scraper.CalculateRank("One owner, ACCIDENT FREE, winter tires, leather, sunroof and heated seats"));
				Assert.Equal(0, scraper.CalculateRank("Runs well"));
				// An empty description is expected to score -10, while null scores 0.
				Assert.Equal(-10, scraper.CalculateRank(""));
				Assert.Equal(0, scraper.CalculateRank(null));
			}
			finally
			{
				Singleton.settings.rank1 = new List<string>();
				Singleton.settings.rank2 = new List<string>();
				Singleton.settings.rank3 = new List<string>();
			}
		}

		[Fact]
		public void ListingTextIsReadIntoNumbersTextAndAge()
		{
			FacebookAutoScraper scraper = new FacebookAutoScraper();

			Assert.Equal(45000, scraper.ExtractNumber("<div>Driven 45,000 km · Automatic transmission</div>", "Driven "));
			// When no digits follow the marker, 0 is expected rather than an exception.
			Assert.Equal(0, scraper.ExtractNumber("<div>Driven far, oh so very far away indeed</div>", "Driven "));
			Assert.Equal(12500, scraper.ConvertNumber("CA$12,500"));
			Assert.Equal(0, scraper.ConvertNumber("Free"));
			Assert.Equal(0, scraper.ConvertNumber(null));
			Assert.Equal("Clean car", scraper.ExtractText("\"redacted_description\":{\"text\":\"Clean car\"},\"x\":1", "_description\":{\"text\":\"", "\"}"));
			Assert.Equal("CA$9,000", scraper.ExtractText("\"formatted_price\":{\"text\":\"CA$9,000\"}", "{\"text\":\""));
			Assert.Equal("", scraper.ExtractText("no such key here", "{\"text\":\"", "\"}"));
			Assert.Equal("", scraper.ExtractText("no such key here", "{\"text\":\""));
			Assert.Equal(12, scraper.ExtractTime("\"creation_time_text\":\"12 hours ago\"", "hours ago"));
			// "a few" has no number before the unit, so 0 is expected.
			Assert.Equal(0, scraper.ExtractTime("\"about a few hours ago\"", "hours ago"));
			Assert.True(scraper.WordsInTitle("2018 Honda Civic LX", "civic lx"));
			Assert.False(scraper.WordsInTitle("2018 Honda Civic LX", "civic ex"));
		}

		[Fact]
		public void LoadRandomTermsCrossesEveryYearWithEveryTerm()
		{
			// Years 2015 and 2016 crossed with two terms give four entries; order is not asserted,
			// so they are sorted before comparing.
			FacebookAutoScraper scraper = new FacebookAutoScraper { _startYear = 2015, _endYear = 2016 };

			scraper.LoadRandomTerms(new List<string> { "civic", "f150" });

			Assert.Equal(new[] { "2015 civic", "2015 f150", "2016 civic", "2016 f150" }, scraper.RandomTerms.OrderBy(t => t, StringComparer.Ordinal));
			// A start year after the end year is expected to give no terms at all.
			scraper._startYear = 2017;
			scraper.LoadRandomTerms(new List<string> { "civic" });
			Assert.Empty(scraper.RandomTerms);
		}

		[Fact]
		public void SettingsAreSavedAndLoadedAgain()
		{
			Settings saved = Settings.Load();
			saved.region = "Ottawa";
			saved.rank2 = new List<string> { "sunroof" };
			saved.clearDays = 12;
			// appDir ends in a separator, so it is trimmed first and the moved copy becomes a
			// sibling folder with "-moved" added.
			string moved = Singleton.appDir.TrimEnd(Path.DirectorySeparatorChar) + "-moved";
			Directory.Move(Singleton.appDir, moved);
			Settings loaded;
			try
			{
				// With the real folder moved aside, Save must create the folder itself and Load
				// reads only what this Save wrote.
				saved.Save();
				loaded = Settings.Load();
			}
			finally
			{
				// Removes the folder Save created, then restores the user's own folder whether or
				// not Save or Load threw.
				if (Directory.Exists(Singleton.appDir))
					Directory.Delete(Singleton.appDir, true);
				Directory.Move(moved, Singleton.appDir);
			}

			Assert.Equal("Ottawa", loaded.region);
			Assert.Equal(new[] { "sunroof" }, loaded.rank2);
			Assert.Equal(12, loaded.clearDays);
			Assert.Equal(saved.facebookUrl, loaded.facebookUrl);
		}
	}
}
