/*
 * Stand-in for the Facebook site: a login form and cookie banner at /, marketplace searches that
 * link the catalogue's listings whose titles hold every query word, listing pages that carry the
 * data the scraper reads (title, meta description, the embedded listing JSON, mileage, photo), and,
 * for a logged-in browser, a seller message box whose Send posts to /messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns
{
	public class Marketplace
	{
		public string origin;
		public List<JObject> messages = new List<JObject>();
		private JObject catalogue;
		private string imageDir;
		private Dictionary<string, string> sessions = new Dictionary<string, string>();

		public Marketplace(string catalogueFile)
		{
			catalogue = JObject.Parse(File.ReadAllText(catalogueFile));
			imageDir = Path.GetDirectoryName(Path.GetFullPath(catalogueFile));
		}

		public void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
			string account = Account(request);
			if (request.HttpMethod == "POST" && path[0] == "login")
				Login(context);
			else if (request.HttpMethod == "POST" && path[0] == "messages" && account != null)
			{
				lock (messages)
					messages.Add(new JObject { ["id"] = request.QueryString["id"], ["account"] = account, ["text"] = StandIn.Body(request), ["time"] = DateTime.Now });
				StandIn.Reply(context, 200, "application/json", "{\"sent\":true}");
			}
			else if (path[0] == "messages")
			{
				// Any request to /messages that is not a logged-in POST, with or without a
				// session, gets every message sent through this stub as JSON; Facebook has no such
				// open list of sent messages.
				lock (messages)
					StandIn.Reply(context, 200, "application/json", JsonConvert.SerializeObject(messages));
			}
			else if (path[0] == "images" && path.Length == 2 && File.Exists(Path.Combine(imageDir, path[1])))
				StandIn.Reply(context, 200, "image/jpeg", File.ReadAllBytes(Path.Combine(imageDir, path[1])));
			else if (path[0] == "marketplace" && path.Length == 3 && path[2] == "search")
				Search(context, request.QueryString["query"] ?? "");
			else if (path[0] == "marketplace" && path.Length >= 3 && path[1] == "item")
				Item(context, path[2], account);
			else if (path[0] == "")
				Home(context, account, request.Cookies["cookies"] == null, "");
			else
				Page(context, 404, "<h2>This content isn't available right now</h2>");
		}

		private string Account(HttpListenerRequest request)
		{
			Cookie session = request.Cookies["session"];
			lock (sessions)
				return session != null && sessions.ContainsKey(session.Value) ? sessions[session.Value] : null;
		}

		private void Page(HttpListenerContext context, int status, string body, string head = "")
		{
			StandIn.Reply(context, status, "text/html; charset=utf-8", "<!DOCTYPE html><html><head><title>Marketplace</title>" + head + "</head><body>" + body + "</body></html>");
		}

		private void Home(HttpListenerContext context, string account, bool askCookies, string error)
		{
			StringBuilder body = new StringBuilder();
			if (askCookies)
				body.Append("<div id=\"cookies\"><p>Allow the use of cookies by this site?</p><button name=\"Allow all cookies\" onclick=\"document.cookie='cookies=allowed; path=/'; this.parentNode.remove();\">Allow all cookies</button></div>");
			if (account != null)
				body.Append("<h2>Welcome, " + HttpUtility.HtmlEncode(account) + "</h2>");
			else
				body.Append(error + "<form method=\"post\" action=\"/login\"><input id=\"email\" name=\"email\" type=\"text\"><input id=\"pass\" name=\"pass\" type=\"password\"><button name=\"login\" type=\"submit\">Log in</button></form>");
			Page(context, 200, body.ToString());
		}

		private void Login(HttpListenerContext context)
		{
			var form = HttpUtility.ParseQueryString(StandIn.Body(context.Request));
			bool known = catalogue["accounts"].Any(a => (string)a["email"] == form["email"] && (string)a["password"] == form["pass"]);
			if (!known)
			{
				Home(context, null, context.Request.Cookies["cookies"] == null, "<p id=\"error\">The password that you entered is incorrect.</p>");
				return;
			}
			string session = Guid.NewGuid().ToString("N");
			lock (sessions)
				sessions[session] = form["email"];
			context.Response.Headers.Add("Set-Cookie", "session=" + session + "; Path=/");
			context.Response.Redirect(origin + "/");
			context.Response.Close();
		}

		private void Search(HttpListenerContext context, string query)
		{
			// The city segment of /marketplace/{city}/search is ignored here, so results do not
			// depend on location as they do on Facebook. The only filter is that the title must
			// hold every query word, compared case-insensitively.
			string[] words = query.ToLower().Split(new[] { ' ', '\t', '+' }, StringSplitOptions.RemoveEmptyEntries);
			StringBuilder body = new StringBuilder("<div role=\"main\">");
			foreach (JToken listing in catalogue["listings"].Where(l => words.All(w => ((string)l["title"]).ToLower().Contains(w))))
				body.Append("<a href=\"/marketplace/item/" + listing["id"] + "/?ref=search\">" + HttpUtility.HtmlEncode((string)listing["title"]) + " " + HttpUtility.HtmlEncode((string)listing["price"]) + "</a>");
			Page(context, 200, body.Append("</div>").ToString());
		}

		private void Item(HttpListenerContext context, string id, string account)
		{
			JToken listing = catalogue["listings"].FirstOrDefault(l => (string)l["id"] == id);
			if (listing == null)
			{
				Page(context, 404, "<h2>This listing isn't available anymore</h2>");
				return;
			}
			JObject data = new JObject
			{
				["sale_type"] = "SINGLE_QUANTITY",
				["formatted_price"] = new JObject { ["text"] = listing["price"] },
				["redacted_description"] = new JObject { ["text"] = listing["description"] },
				["buy_location"] = new JObject { ["display_name"] = listing["city"], ["id"] = 1 },
				["creation_time_text"] = listing["age"]
			};
			string json = JsonConvert.SerializeObject(data, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });
			StringBuilder body = new StringBuilder("<h1>" + HttpUtility.HtmlEncode((string)listing["title"]) + "</h1>");
			body.Append("<script type=\"application/json\">" + json + "</script>");
			body.Append("<div>Driven " + listing["km"] + " km &middot; Automatic transmission</div>");
			if (listing["image"] != null)
				body.Append("<img src=\"" + origin + "/images/" + listing["image"] + "\">");
			if (account != null)
				body.Append("<textarea aria-label=\"Send seller a message\"></textarea><div aria-label=\"Send\" role=\"button\" onclick=\"var x = new XMLHttpRequest(); x.open('POST', '/messages?id=" + id + "', false); x.send(document.querySelector('textarea').value);\">Send</div>");
			Page(context, 200, body.ToString(), "<meta name=\"description\" content=\"" + HttpUtility.HtmlAttributeEncode((string)listing["description"]) + "\">");
		}
	}
}
