/*
 * Program-wide state: the settings, the data and cache folders under the user's application data,
 * the log, and the one Chromium that every scraper and message tab opens its pages in.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using PuppeteerSharp;

namespace AutoScrape
{
	public static class Singleton
	{
		public static string appDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Melvalor") + Path.DirectorySeparatorChar;
		public static string cacheDir = appDir + "cache" + Path.DirectorySeparatorChar;
		public static Settings settings;
		public static IBrowser browser;
		private static object logLock = new object();

		static Singleton()
		{
			Directory.CreateDirectory(appDir);
			Directory.CreateDirectory(cacheDir);
			settings = Settings.Load();
		}

		public static void logInfoDebug(string message)
		{
			sLog("info", "AutoScrape", message);
		}

		public static void logError(string message)
		{
			sLog("error", "AutoScrape", message);
		}

		public static void sLog(string level, string source, string message)
		{
			string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + " " + source + ": " + message;
			lock (logLock)
			{
				Console.WriteLine(line);
				File.AppendAllText(appDir + "log.txt", line + Environment.NewLine);
			}
		}

		/// <summary>
		/// Chromium runs with a window, so the user can watch the tabs and finish a login by hand.
		/// </summary>
		public static void startBrowser()
		{
			browser = Task.Run(() => Puppeteer.LaunchAsync(new LaunchOptions
			{
				Headless = false,
				ExecutablePath = settings.browserPath,
				Args = new[] { "--no-sandbox" }
			})).Result;
		}
	}
}
