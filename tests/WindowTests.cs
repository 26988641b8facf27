using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace AutoScrape.Tests
{
	/// <summary>
	/// The main window on its own UI thread, as Program runs it: start, a stage edit in the grid,
	/// and close.
	/// </summary>
	[Collection("hosts")]
	public class WindowTests
	{
		[Fact]
		public void WindowLoadsEditsAndSavesTheListings()
		{
			Singleton.settings.searchTerms = new List<string> { "civic", "accord" };
			Singleton.settings.Save();
			DateTime now = DateTime.Now;
			Database.visited = new List<string>();
			Database.history = new List<Database.Activity>();
			Database.SaveHistory(Singleton.appDir);
			Database.SaveFound(new List<Database.Car> { new Database.Car { id = "5001", title = "2019 Honda Civic LX", city = "Toronto, ON", dateFound = now }, new Database.Car { id = "5002", title = "2012 Mazda 3", city = "Toronto, ON", dateFound = now.AddDays(-40) } }, Singleton.appDir);
			Exception error = null;
			// The window starts its own Chromium: one left open by another test would let the edit
			// and close run before it, and the window's browser would then outlive the close.
			if (Singleton.browser != null && !Singleton.browser.IsClosed)
				Singleton.browser.CloseAsync().Wait();
			Singleton.browser = null;

			Thread ui = new Thread(() =>
			{
				try
				{
					MainForm form = new MainForm();
					form.Shown += async (sender, e) =>
					{
						while (Singleton.browser == null || Singleton.browser.IsClosed)
							await Task.Delay(200);
						DataGridView grid = (DataGridView)form.Controls["grid"];
						grid.Rows[0].Cells["stage"].Value = "called";
						form.Close();
					};
					Application.Run(form);
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();

			Assert.True(ui.Join(TimeSpan.FromMinutes(2)));
			Assert.Null(error);
			Assert.True(Singleton.browser.IsClosed);
			Database.Car car = Assert.Single(Database.LoadFound(Singleton.appDir));
			Assert.Equal("called", car.stage);
			Database.Activity activity = Assert.Single(Database.LoadHistory(Singleton.appDir));
			Assert.Equal("5001", activity.id);
			Assert.Equal("called", activity.stage);
			Assert.Equal(new[] { "civic", "accord" }, Settings.Load().searchTerms);
		}
	}
}
