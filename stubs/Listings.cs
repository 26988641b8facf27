/*
 * Stand-in for the listings backend, both its named host and the server at its fixed IP: keeps the
 * CarModel records that AddCar receives (or that a JSON file given at start holds), the photos that
 * SaveImage receives, and the model priority list, and answers the program's queries from them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns
{
	public class Listings
	{
		public List<JObject> cars = new List<JObject>();
		public List<string> priority = new List<string>();
		public string imageDir = Path.Combine(Path.GetTempPath(), "standin-images-" + Guid.NewGuid().ToString("N"));

		public Listings(string file)
		{
			if (file != null)
				cars = JArray.Parse(File.ReadAllText(file)).Cast<JObject>().ToList();
			Directory.CreateDirectory(imageDir);
		}

		public void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string[] parts = request.Url.AbsolutePath.Substring("/api/".Length).Split(new[] { '/' }, 2);
			string action = parts[0].ToLower();
			string argument = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
			object answer;
			lock (this)
			{
				switch (action)
				{
					case "cars": answer = Find(null, argument); break;
					case "gettoronto": answer = Find("toronto", argument); break;
					case "getottawa": answer = Find("ottawa", argument); break;
					case "newprivatecars": answer = Private(null); break;
					case "newtorontoprivatecars": answer = Private("toronto"); break;
					case "newottawaprivatecars": answer = Private("ottawa"); break;
					case "markasdealer": answer = MarkDealer(null, request.QueryString["id"]); break;
					case "markastorontodealer": answer = MarkDealer("toronto", request.QueryString["id"]); break;
					case "getmodelcount": answer = Find(null, request.QueryString["title"] ?? "").Count; break;
					case "addtopriority":
					case "setpriority": answer = AddPriority(request.QueryString["model"]); break;
					case "addcar": answer = AddCar(JObject.Parse(StandIn.Body(request))); break;
					case "saveimage": answer = SaveImage(request.QueryString["id"], request.InputStream); break;
					default: answer = null; break;
				}
			}
			if (answer == null)
				StandIn.Reply(context, 404, "application/json", "{\"error\":\"not found\"}");
			else
				StandIn.Reply(context, 200, "application/json", JsonConvert.SerializeObject(answer));
		}

		private IEnumerable<JObject> InPartition(string partition)
		{
			return cars.Where(c => partition == null || (string)c["partition"] == partition);
		}

		private List<JObject> Find(string partition, string title)
		{
			return InPartition(partition).Where(c => ((string)c["title"] ?? "").IndexOf(title, StringComparison.OrdinalIgnoreCase) > -1).ToList();
		}

		private List<JObject> Private(string partition)
		{
			return InPartition(partition).Where(c => (string)c["status"] != "dealer").ToList();
		}

		private JObject MarkDealer(string partition, string id)
		{
			JObject car = InPartition(partition).FirstOrDefault(c => (string)c["facebookid"] == id);
			if (car != null)
				car["status"] = "dealer";
			return car;
		}

		private List<string> AddPriority(string model)
		{
			if (!string.IsNullOrEmpty(model) && !priority.Contains(model))
				priority.Add(model);
			return priority;
		}

		private JObject AddCar(JObject car)
		{
			cars.RemoveAll(c => (string)c["facebookid"] == (string)car["facebookid"]);
			cars.Add(car);
			return car;
		}

		private string SaveImage(string id, Stream body)
		{
			string path = Path.Combine(imageDir, Path.GetFileName(id) + ".jpg");
			using (FileStream file = File.Create(path))
				body.CopyTo(file);
			return path;
		}
	}
}
