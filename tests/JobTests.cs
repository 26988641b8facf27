using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AutoScrape.Tests
{
	/// <summary>
	/// The jobs of the main window, run through the program's classes against the stand-ins and
	/// the real Chromium.
	/// </summary>
	[Collection("hosts")]
	public class JobTests
	{
		/// <summary>
		/// Shared by every test in the collection; its standIn holds the backend's cars and the
		/// marketplace's messages, which later tests see unless cleared.
		/// </summary>
		private Hosts hosts;

		public JobTests(Hosts hosts)
		{
			this.hosts = hosts;
		}

		[Fact]
		public void ScrapeKeepsMatchingListingsAndUploadsThem()
		{
			hosts.StartBrowser();
			// Found and visited are static, so a scrape from another test would otherwise still
			// count in the assertions below.
			Database.found = new List<Database.Car>();
			Database.visited = new List<string>();
			Singleton.settings.rank1 = new List<string> { "one owner" };
			File.Delete("models.txt");
			FacebookAutoScraper scraper = new FacebookAutoScraper();
			BackgroundWorker worker = new BackgroundWorker { WorkerSupportsCancellation = true };
			try
			{
				// Started on the thread pool so the bounded Wait below can turn a stuck scrape
				// into a failed assertion instead of a hung test run.
				Task<bool> scrape = Task.Run(() => scraper.startScrape(worker, new List<string> { "honda civic" }, "Toronto", "", 2000, false, 2019, 2019, 0, true));

				Assert.True(scrape.Wait(TimeSpan.FromMinutes(3)), "a listing whose photo never loads keeps the scrape retrying");
				Assert.True(scrape.Result);
			}
			finally
			{
				// Cancelling in finally asks a scrape that outlived the timeout to stop before the
				// next test reuses the browser and statics.
				worker.CancelAsync();
				Singleton.settings.rank1 = new List<string>();
			}
			Database.Car car = Assert.Single(Database.found);
			Assert.Equal("1001", car.id);
			Assert.Equal("2019 Honda Civic LX", car.title);
			Assert.Equal(2019, car.year);
			Assert.Equal(12500, car.price);
			Assert.Equal(45000, car.mileage);
			Assert.Equal("Toronto, ON", car.city);
			Assert.Equal("sedan, coupe", car.type);
			Assert.Equal(3 + 10, car.rank);
			Assert.True((DateTime.Now.AddMinutes(-40) - car.facebookFound).Duration() < TimeSpan.FromMinutes(5));
			Assert.True(File.Exists(Singleton.appDir + "1001.bmp"));
			Assert.Equal(5, Database.visited.Count);
			Assert.Equal(new[] { "sedan, coupe", "sedan, coupe" }, scraper.retry.Select(r => r.searchType));
			JObject uploaded = Assert.Single(hosts.standIn.listings.cars);
			Assert.Equal("1001", (string)uploaded["facebookid"]);
			Assert.Equal("toronto", (string)uploaded["partition"]);
			Assert.True(File.Exists(Path.Combine(hosts.standIn.listings.imageDir, "1001.jpg")));
			// Not in the finally block, so this only runs when every assertion above passed.
			hosts.standIn.listings.cars.Clear();
		}

		[Fact]
		public void StoppedScrapeOpensNoListing()
		{
			hosts.StartBrowser();
			Database.found = new List<Database.Car>();
			Database.visited = new List<string>();
			FacebookAutoScraper scraper = new FacebookAutoScraper();
			BackgroundWorker worker = new BackgroundWorker { WorkerSupportsCancellation = true };
			// Both the worker and the scraper are cancelled before the scrape starts; the scrape
			// must still report true while opening no listing page.
			worker.CancelAsync();
			scraper.cancel = true;

			Assert.True(Task.Run(() => scraper.startScrape(worker, new List<string> { "civic" }, "Toronto", "", 2000, false, 2019, 2019, 0, false)).Result);

			Assert.Empty(Database.found);
			Assert.Empty(Database.visited);
		}

		[Fact]
		public void MessageReachesTheSellerOnlyAfterLogin()
		{
			hosts.StartBrowser();
			FacebookAutoScraper scraper = new FacebookAutoScraper();
			FacebookMessage message = new FacebookMessage();
			Database.Car car = new Database.Car { id = "1005", url = hosts.origin + "/marketplace/item/1005" };

			Assert.False(Task.Run(() => message.sendMessage("Is it still available?", car)).Result);
			Assert.True(Task.Run(() => scraper.FacebookLogin("buyer@example.test", "open-sesame")).Result);
			Assert.True(Task.Run(() => scraper.CookieCheck()).Result);
			Assert.True(Task.Run(() => message.sendMessage("Is it still available?", car)).Result);

			JObject sent = Assert.Single(hosts.standIn.marketplace.messages);
			Assert.Equal("1005", (string)sent["id"]);
			Assert.Equal("buyer@example.test", (string)sent["account"]);
			Assert.Equal("Is it still available?", (string)sent["text"]);
		}

		/// <summary>
		/// Every helper listing says "one owner" and carries rank 50 and the url "elsewhere", so
		/// the expected rank 3 and the rebuilt marketplace URL below show that both are recomputed
		/// on load, not copied.
		/// </summary>
		private static Database.Car Listing(string id, string title, string city, int daysAgo, int rank)
		{
			return new Database.Car { id = id, title = title, city = city, year = 2019, price = 10000, rank = rank, description = "one owner", dateFound = DateTime.Now.AddDays(-daysAgo), url = "elsewhere" };
		}

		[Fact]
		public void BackendListingsAreAddedMarkedAndPrioritised()
		{
			FacebookAutoScraper scraper = new FacebookAutoScraper();
			Server toronto = new Server("Toronto");
			// Only 2001 is expected to be added; each other listing differs from it in one way:
			// 2002 is 45 days old against the 30 clearDays that Hosts sets, 2003 is in Quebec,
			// 2004 is already in found, and 2005 goes to the Ottawa server.
			toronto.AddCarModelAsync(Listing("2001", "2019 Honda Civic LX", "Toronto, ON", 1, 50)).Wait();
			toronto.AddCarModelAsync(Listing("2002", "2019 Honda Civic EX", "Toronto, ON", 45, 50)).Wait();
			toronto.AddCarModelAsync(Listing("2003", "2019 Honda Civic Si", "Laval, Quebec", 1, 50)).Wait();
			toronto.AddCarModelAsync(Listing("2004", "2019 Honda Civic Sport", "Toronto, ON", 1, 50)).Wait();
			new Server("Ottawa").AddCarModelAsync(Listing("2005", "2019 Honda Civic Touring", "Ottawa, ON", 1, 50)).Wait();
			Singleton.settings.rank1 = new List<string> { "one owner" };
			try
			{
				Database.found = new List<Database.Car> { Listing("2004", "known", "Toronto, ON", 1, 0) };
				Database.LoadCarsFromServer(scraper, Database.GetNewPrivate());
				Assert.Equal(new[] { "2004", "2001" }, Database.found.Select(c => c.id));
				Assert.Equal(hosts.origin + "/marketplace/item/2001", Database.found[1].url);
				Assert.Equal(3, Database.found[1].rank);

				Database.found = new List<Database.Car>();
				new Database().GetTitleCount("Civic LX");
				Database.LoadCarsFromServer(scraper, Database.GetCarModel("civic lx"));
				Assert.Equal(new[] { "2001" }, Database.found.Select(c => c.id));

				Assert.Equal("dealer", Database.MarkAsDealer("2001").status);
				Assert.DoesNotContain(Database.GetNewPrivate(), c => c.facebookid == "2001");
				Assert.Equal(new[] { "Civic" }, Database.SetPriorty("Civic"));
				Assert.Equal(new[] { "Civic", "Corolla" }, Database.SetPriorty("Corolla"));

				// A free port has no listener, so every backend call fails; the asserts expect
				// empty or null answers rather than an exception.
				Singleton.settings.listingsUrl = Singleton.settings.priorityUrl = "http://127.0.0.1:" + Hosts.FreePort();
				Assert.Empty(Database.GetNewPrivate());
				Assert.Empty(Database.GetCarModel("civic"));
				Assert.Null(Database.MarkAsDealer("2004").status);
				Assert.Empty(Database.SetPriorty("Civic"));
			}
			finally
			{
				Singleton.settings.listingsUrl = Singleton.settings.priorityUrl = hosts.origin;
				Singleton.settings.rank1 = new List<string>();
				hosts.standIn.listings.cars.Clear();
			}
		}

		[Fact]
		public void CarModelsAreDownloadedCachedAndLookedUp()
		{
			File.Delete("models.txt");
			CarAutoModels models = new CarAutoModels();

			Assert.Contains("\"Mercedes-Benz\"", File.ReadAllText("models.txt"));
			Assert.Equal(new[] { "Sedan", "Coupe", "Suv" }, models.getTypes("Honda", "2015", "2025"));
			Assert.Equal("sedan, coupe", models.getTypes("Honda Civic"));
			Assert.Equal("suv", models.getTypes("tesla model y"));
			Assert.Equal(new[] { "Civic", "Accord" }, models.getModels("honda", "Sedan", "2015", "2025"));
			// The underscore in "Mercedes_Benz" is expected to match the make "Mercedes-Benz".
			Assert.Equal(new[] { "C-Class", "GLC" }, models.getAllModels("Mercedes_Benz", "2015", "2025"));

			// An existing models.txt is expected to be read as is, so this file yields only
			// "Soul"; it stays on disk until a later test deletes it.
			File.WriteAllText("models.txt", "{\"results\":[{\"Make\":\"Kia\",\"Model\":\"Soul\",\"Category\":\"Hatchback\",\"Year\":2020}]}");
			Assert.Equal(new[] { "Soul" }, new CarAutoModels().getAllModels("kia", "2015", "2025"));
		}
	}
}
