/*
 * Uploads scraped listings and their photos to the listings backend at settings.listingsUrl. Each
 * car goes as one CarModel record in the region's partition; failures are logged and dropped so a
 * scrape goes on without the backend.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace AutoScrape
{
	/// <summary>
	/// Holds the region that becomes the lower-cased partition of every uploaded record.
	/// </summary>
	public class Server
	{
		private string _region;

		public Server(string region)
		{
			_region = region;
		}

		/// <summary>
		/// Copies the car into a CarModel and posts it as JSON; any exception, including an HTTP
		/// error status, is logged and not rethrown, so the caller gets no signal of failure.
		/// </summary>
		public async Task AddCarModelAsync(Database.Car car)
		{
			try
			{
				// Id is a fresh GUID on each call, while the listing's own id travels in
				// facebookid.
				CarModel model = new CarModel()
				{
					facebookid = car.id,
					facebookFound = car.facebookFound,
					dateFound = car.dateFound,
					rating = car.rating,
					type = car.type,
					title = car.title,
					city = car.city,
					year = car.year,
					rank = car.rank,
					mileage = car.mileage,
					price = car.price,
					description = car.description,
					url = car.url,
					image = car.image,
					status = car.status,
					notified = car.notified,
					selected = car.selected,
					messaged = car.messaged,
					Partition = _region.ToLower(),
					Id = Guid.NewGuid().ToString(),
					Model = "car",
					DataVersion = CarModel.DataSchemaVersion,
					SchemaVersion = CarModel.DataSchemaVersion,
					LastModified = DateTime.Now,
					IsLatest = true
				};
				// A new client per upload, disposed once the post completes.
				using (WebClient client = new WebClient())
				{
					client.Headers[HttpRequestHeader.ContentType] = "application/json";
					await client.UploadStringTaskAsync(Singleton.settings.listingsUrl + "/api/AddCar", JsonConvert.SerializeObject(model));
				}
			}
			catch (Exception ex)
			{
				Singleton.sLog("error", "AddCarModelAsync", ex.Message);
			}
		}

		/// <summary>
		/// Re-encodes the image as JPEG in memory and posts the bytes synchronously, with the id
		/// URL-escaped into the query; failures are logged, not thrown.
		/// </summary>
		public void saveImageBlob(string id, Image image)
		{
			try
			{
				using (MemoryStream stream = new MemoryStream())
				using (WebClient client = new WebClient())
				{
					image.Save(stream, ImageFormat.Jpeg);
					client.Headers[HttpRequestHeader.ContentType] = "image/jpeg";
					client.UploadData(Singleton.settings.listingsUrl + "/api/SaveImage?id=" + Uri.EscapeDataString(id), stream.ToArray());
				}
			}
			catch (Exception ex)
			{
				Singleton.sLog("error", "saveImageBlob", ex.Message);
			}
		}
	}
}
