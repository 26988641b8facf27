/*
 * Stand-in for the car model dataset host: GET /classes/Car_Model_List answers the rows of a data
 * file as {"results":[...]}, and refuses a request that lacks the X-Parse application and key
 * headers, as the real service does.
 */
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;

namespace StandIns
{
	public class ModelList
	{
		private JArray rows;

		public ModelList(string file)
		{
			JToken data = JToken.Parse(File.ReadAllText(file));
			rows = data is JArray ? (JArray)data : (JArray)data["results"];
		}

		public void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			if (request.Url.AbsolutePath != "/classes/Car_Model_List")
			{
				StandIn.Reply(context, 404, "application/json", "{\"error\":\"class not found\"}");
				return;
			}
			if (string.IsNullOrEmpty(request.Headers["X-Parse-Application-Id"]) || string.IsNullOrEmpty(request.Headers["X-Parse-Master-Key"]))
			{
				StandIn.Reply(context, 401, "application/json", "{\"error\":\"unauthorized\"}");
				return;
			}
			JObject answer = new JObject { ["results"] = rows };
			if (request.QueryString["count"] == "1")
				answer["count"] = rows.Count;
			StandIn.Reply(context, 200, "application/json", answer.ToString());
		}
	}
}
