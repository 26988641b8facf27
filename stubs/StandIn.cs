/*
 * Stand-in host for the program's tests and start script: one HttpListener on 127.0.0.1 that
 * serves the marketplace site (Marketplace.cs, for Facebook), the listings backend and its fixed-IP
 * twin (Listings.cs) and the car model dataset (ModelList.cs). Run it as
 *   mono StandIns.exe PORT [catalogue.json] [models.json] [listings.json]
 * or start it in-process with new StandIn(...).Start(port).
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace StandIns
{
	public class StandIn
	{
		public Marketplace marketplace;
		public Listings listings;
		public ModelList modelList;
		private HttpListener listener;

		public StandIn(string catalogueFile, string modelsFile, string listingsFile)
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			marketplace = new Marketplace(catalogueFile ?? Path.Combine(dir, "catalogue.json"));
			listings = new Listings(listingsFile);
			modelList = new ModelList(modelsFile ?? Path.Combine(dir, "models.json"));
		}

		public void Start(int port)
		{
			marketplace.origin = "http://127.0.0.1:" + port;
			listener = new HttpListener();
			listener.Prefixes.Add(marketplace.origin + "/");
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					try
					{
						HttpListenerContext context = listener.GetContext();
						ThreadPool.QueueUserWorkItem(_ => Handle(context));
					}
					catch (Exception)
					{
					}
				}
			}) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Stop();
			listener.Close();
		}

		private void Handle(HttpListenerContext context)
		{
			try
			{
				string path = context.Request.Url.AbsolutePath;
				if (path.StartsWith("/api/"))
					listings.Handle(context);
				else if (path.StartsWith("/classes/"))
					modelList.Handle(context);
				else
					marketplace.Handle(context);
			}
			catch (Exception ex)
			{
				Reply(context, 500, "text/plain", ex.Message);
			}
		}

		public static void Reply(HttpListenerContext context, int status, string type, string body)
		{
			Reply(context, status, type, Encoding.UTF8.GetBytes(body));
		}

		public static void Reply(HttpListenerContext context, int status, string type, byte[] body)
		{
			context.Response.StatusCode = status;
			context.Response.ContentType = type;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		public static string Body(HttpListenerRequest request)
		{
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				return reader.ReadToEnd();
		}

		static void Main(string[] args)
		{
			StandIn standIn = new StandIn(args.Length > 1 ? args[1] : null, args.Length > 2 ? args[2] : null, args.Length > 3 ? args[3] : null);
			standIn.Start(args.Length > 0 ? int.Parse(args[0]) : 8300);
			Console.WriteLine("Stand-ins listening on " + standIn.marketplace.origin);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
