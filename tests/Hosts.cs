using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using StandIns;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoScrape.Tests
{
	/// <summary>
	/// Starts the stand-ins on a free port of 127.0.0.1, points every host setting at them and runs
	/// the tests in a folder of their own, so models.txt and the data files stay out of the checkout.
	/// Chromium is started only by the tests that drive it.
	/// </summary>
	public class Hosts : IDisposable
	{
		public StandIn standIn;
		public string origin;

		public Hosts()
		{
			string work = Path.Combine(Path.GetTempPath(), "autoscrape-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(work);
			Environment.CurrentDirectory = work;
			standIn = new StandIn(null, null, null);
			standIn.Start(FreePort());
			origin = standIn.marketplace.origin;
			Singleton.settings.facebookUrl = origin;
			Singleton.settings.listingsUrl = origin;
			Singleton.settings.priorityUrl = origin;
			Singleton.settings.modelsUrl = origin + "/classes/Car_Model_List?count=1&limit=10000";
			Singleton.settings.region = "Toronto";
			Singleton.settings.clearDays = 30;
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void StartBrowser()
		{
			if (Singleton.browser == null || Singleton.browser.IsClosed)
				Singleton.startBrowser();
		}

		public void Dispose()
		{
			if (Singleton.browser != null && !Singleton.browser.IsClosed)
				Singleton.browser.CloseAsync().Wait();
			standIn.Stop();
		}
	}

	[CollectionDefinition("hosts")]
	public class HostsCollection : ICollectionFixture<Hosts>
	{
	}
}
