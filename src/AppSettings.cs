/*
 * Stores one settings object of type T as JSON in a fixed file under the user's roaming
 * application data folder, and reads it back. The instance Save and the static Save both overwrite
 * that same file, creating its folder when missing. Load falls back to a fresh T when the file is
 * missing.
 */
using System;
using System.IO;

namespace AutoScrape
{
	public class AppSettings<T> where T : new()
	{
		private static string DEFAULT_FILENAME = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Melvalor\\settings.json";

		public void Save()
		{
			lock (this)
			{
				System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
				Directory.CreateDirectory(Path.GetDirectoryName(DEFAULT_FILENAME));
				File.WriteAllText(DEFAULT_FILENAME, serializer.Serialize(this));
			}
		}

		public static void Save(T pSettings)
		{
			System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
			Directory.CreateDirectory(Path.GetDirectoryName(DEFAULT_FILENAME));
			File.WriteAllText(DEFAULT_FILENAME, serializer.Serialize(pSettings));
		}

		public static T Load()
		{
			T t = new T();
			if (File.Exists(DEFAULT_FILENAME))
			{
				System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
				t = serializer.Deserialize<T>(File.ReadAllText(DEFAULT_FILENAME));
			}
			return t;
		}
	}
}
