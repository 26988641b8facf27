/*
 * The main window: the search, rank and account fields that fill Singleton.settings, the grid of
 * Database.found whose status, stage and note the user edits, and one button per task. Browser and
 * backend calls run off the UI thread; the scrape runs in the BackgroundWorker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace AutoScrape
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Rebuilt on a worker thread during load and again before each scrape; the login, cookie
		/// and marketplace buttons use whichever instance is current.
		/// </summary>
		private FacebookAutoScraper scraper;
		/// <summary>
		/// Created only during load, so the Types and Models buttons depend on load having
		/// finished.
		/// </summary>
		private CarAutoModels carModels;

		public MainForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns the stored keep period, which the days box updates only when ReadSettings runs.
		/// </summary>
		public static int clearDays()
		{
			return Singleton.settings.clearDays;
		}

		/// <summary>
		/// Joins a settings list into text-box lines; a null list gives an empty string.
		/// </summary>
		private static string Lines(List<string> list)
		{
			return string.Join(Environment.NewLine, list ?? new List<string>());
		}

		/// <summary>
		/// Splits on CR and LF, trims each piece and drops blanks, so "a\r\n\r\n b " gives ["a",
		/// "b"].
		/// </summary>
		private static List<string> Lines(string text)
		{
			return text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x != "").ToList();
		}

		/// <summary>
		/// Controls are filled, stored listings and history are loaded and pruned, and the grid is
		/// bound before the browser starts, so the window shows data while startup runs on a pool
		/// thread.
		/// </summary>
		private async void MainForm_Load(object sender, EventArgs e)
		{
			Settings s = Singleton.settings;
			txtTerms.Text = Lines(s.searchTerms);
			txtRegion.Text = s.region;
			// NumericUpDown throws if the stored value is outside its range, which is 0 to 2100 as
			// designed.
			numStartYear.Value = s.startYear;
			numEndYear.Value = s.endYear;
			numRadius.Value = s.radius;
			numClearDays.Value = s.clearDays;
			txtRank1.Text = Lines(s.rank1);
			txtRank2.Text = Lines(s.rank2);
			txtRank3.Text = Lines(s.rank3);
			chkUpload.Checked = s.upload;
			txtAccount.Text = s.account;

			Database.found = Database.LoadFound(Singleton.appDir);
			Database.history = Database.LoadHistory(Singleton.appDir);
			// Pruning uses the stored keep period, before the user can change the box.
			Database.ClearDatabase(clearDays());
			ShowListings();

			Status("Starting the browser");
			try
			{
				// Any exception from the constructors or the browser start comes back at the await
				// and is caught below.
				await Task.Run(() =>
				{
					scraper = new FacebookAutoScraper();
					carModels = new CarAutoModels();
					Singleton.startBrowser();
				});
				Status("Ready: " + Database.found.Count + " listings");
			}
			catch (Exception ex)
			{
				Singleton.logError("Browser could not start " + ex.Message);
				Status("The browser could not start: " + ex.Message);
			}
		}

		/// <summary>
		/// Copies every field except the password into the shared settings; buttons call this first
		/// so the work they start sees the current input.
		/// </summary>
		private void ReadSettings()
		{
			Settings s = Singleton.settings;
			s.searchTerms = Lines(txtTerms.Text);
			s.region = txtRegion.Text.Trim();
			s.startYear = (int)numStartYear.Value;
			s.endYear = (int)numEndYear.Value;
			s.radius = (int)numRadius.Value;
			s.clearDays = (int)numClearDays.Value;
			s.rank1 = Lines(txtRank1.Text);
			s.rank2 = Lines(txtRank2.Text);
			s.rank3 = Lines(txtRank3.Text);
			s.upload = chkUpload.Checked;
			s.account = txtAccount.Text.Trim();
		}

		/// <summary>
		/// Clearing DataSource first forces the grid to regenerate its columns from Database.found.
		/// </summary>
		private void ShowListings()
		{
			grid.DataSource = null;
			grid.DataSource = Database.found;
			foreach (DataGridViewColumn column in grid.Columns)
				column.ReadOnly = column.DataPropertyName != "status" && column.DataPropertyName != "stage" && column.DataPropertyName != "note";
			string[] first = { "title", "year", "price", "mileage", "city", "rank", "status", "stage", "note", "messaged" };
			// Moves the named columns to the front in this order; the Count check skips reordering
			// when binding produced no columns.
			for (int i = 0; i < first.Length && grid.Columns.Count > 0; i++)
				grid.Columns[first[i]].DisplayIndex = i;
		}

		private void Status(string text)
		{
			lblStatus.Text = text;
		}

		/// <summary>
		/// Prefers the first selected row, falls back to the current row, and returns null when
		/// neither is bound to a Car.
		/// </summary>
		private Database.Car SelectedCar()
		{
			DataGridViewRow row = grid.SelectedRows.Count > 0 ? grid.SelectedRows[0] : grid.CurrentRow;
			return row == null ? null : row.DataBoundItem as Database.Car;
		}

		/// <summary>
		/// Adds a history entry for each edit to a stage cell; the header row (index -1) and other
		/// columns are ignored.
		/// </summary>
		private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 || grid.Columns[e.ColumnIndex].DataPropertyName != "stage")
				return;
			Database.Car car = (Database.Car)grid.Rows[e.RowIndex].DataBoundItem;
			Database.history.Add(new Database.Activity() { timestamp = DateTime.Now, id = car.id, stage = (string)grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value });
		}

		private async void btnLogin_Click(object sender, EventArgs e)
		{
			ReadSettings();
			// Text is read on the UI thread and passed in, because the task runs on a pool thread
			// where controls must not be touched.
			string account = txtAccount.Text, password = txtPassword.Text;
			Status("Logging in");
			Status("Login " + (await Task.Run(() => scraper.FacebookLogin(account, password)) ? "done" : "failed"));
		}

		private async void btnCookies_Click(object sender, EventArgs e)
		{
			Status("Checking cookies");
			Status("Cookies " + (await Task.Run(() => scraper.CookieCheck()) ? "accepted" : "not found"));
		}

		private async void btnMarketplace_Click(object sender, EventArgs e)
		{
			await Task.Run(() => scraper.GotoMarketplace());
			Status("Marketplace opened");
		}

		private void btnScrape_Click(object sender, EventArgs e)
		{
			// A second click while a scrape runs does nothing.
			if (worker.IsBusy)
				return;
			ReadSettings();
			scraper = new FacebookAutoScraper();
			Status("Scraping");
			worker.RunWorkerAsync();
		}

		/// <summary>
		/// Runs on the worker thread, so blocking on Result holds only that thread until the scrape
		/// finishes.
		/// </summary>
		private void worker_DoWork(object sender, DoWorkEventArgs e)
		{
			Settings s = Singleton.settings;
			e.Result = scraper.startScrape(worker, s.searchTerms, s.region, s.lastTerm, s.lastYear, false, s.startYear, s.endYear, s.radius, s.upload).Result;
		}

		/// <summary>
		/// Back on the UI thread, and it fires after a stop as well: it keeps the scraper's
		/// lastYear for the next run, rebinds the grid and writes the listings to disk.
		/// </summary>
		private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			Singleton.settings.lastYear = scraper.lastYear;
			ShowListings();
			Database.SaveFound(Database.found, Singleton.appDir);
			Status("Scrape ended: " + scraper.found.Count + " listings found, " + Database.found.Count + " listings in all");
		}

		private void btnStop_Click(object sender, EventArgs e)
		{
			// Sets both the worker's cancel request and the scraper's own flag; completion still
			// goes through RunWorkerCompleted.
			worker.CancelAsync();
			scraper.cancel = true;
			Status("Stopping");
		}

		private async void btnMessage_Click(object sender, EventArgs e)
		{
			Database.Car car = SelectedCar();
			if (car == null)
				return;
			string message = txtMessage.Text;
			Status("Messaging the seller of " + car.title);
			// The message is sent off the UI thread; only a true result marks the car as messaged.
			if (await Task.Run(() => new FacebookMessage().sendMessage(message, car)))
			{
				car.messaged = true;
				Status("Message sent to the seller of " + car.title);
			}
			else
				Status("Message not sent");
			// Refresh redraws the grid so the changed messaged value shows.
			grid.Refresh();
		}

		private async void btnNewPrivate_Click(object sender, EventArgs e)
		{
			ReadSettings();
			List<CarModel> list = await Task.Run(() => Database.GetNewPrivate());
			// Merging into the listings and rebinding happen after the await, back on the UI
			// thread.
			Database.LoadCarsFromServer(scraper, list);
			ShowListings();
			Status(list.Count + " private listings on the server");
		}

		private async void btnSearchServer_Click(object sender, EventArgs e)
		{
			ReadSettings();
			string title = txtTitle.Text.Trim();
			List<CarModel> list = await Task.Run(() =>
			{
				new Database().GetTitleCount(title);
				return Database.GetCarModel(title);
			});
			Database.LoadCarsFromServer(scraper, list);
			ShowListings();
			Status(list.Count + " listings on the server for " + title);
		}

		private async void btnDealer_Click(object sender, EventArgs e)
		{
			Database.Car car = SelectedCar();
			if (car == null)
				return;
			ReadSettings();
			CarModel marked = await Task.Run(() => Database.MarkAsDealer(car.id));
			// The local status changes only when the server returns a non-empty one.
			if (!string.IsNullOrEmpty(marked.status))
				car.status = marked.status;
			grid.Refresh();
			Status(car.title + " marked as dealer");
		}

		private async void btnPriority_Click(object sender, EventArgs e)
		{
			string title = txtTitle.Text.Trim();
			List<string> list = await Task.Run(() => Database.SetPriorty(title));
			Status("Priority: " + string.Join(", ", list));
		}

		private void btnTypes_Click(object sender, EventArgs e)
		{
			cmbType.Items.Clear();
			// Years are passed as decimal strings, so a box showing 2015 sends "2015".
			cmbType.Items.AddRange(carModels.getTypes(txtMake.Text.Trim(), numStartYear.Value.ToString(), numEndYear.Value.ToString()).ToArray());
			Status(cmbType.Items.Count + " body types for " + txtMake.Text);
		}

		private void btnModels_Click(object sender, EventArgs e)
		{
			string make = txtMake.Text.Trim(), from = numStartYear.Value.ToString(), to = numEndYear.Value.ToString();
			// An empty body type fetches every model of the make in the year range; otherwise only
			// models of that type.
			List<string> models = cmbType.Text == "" ? carModels.getAllModels(make, from, to) : carModels.getModels(make, cmbType.Text, from, to);
			// New models are appended after the existing terms; the round trip through Lines drops
			// blank lines but keeps duplicates.
			txtTerms.Text = Lines(Lines(txtTerms.Text).Concat(models).ToList());
			Status(models.Count + " models added to the search terms");
		}

		/// <summary>
		/// Settings, listings and history are written before the browser closes; the close blocks
		/// until it completes.
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			ReadSettings();
			Singleton.settings.Save();
			Database.SaveFound(Database.found, Singleton.appDir);
			Database.SaveHistory(Singleton.appDir);
			if (Singleton.browser != null)
				Task.Run(() => Singleton.browser.CloseAsync()).Wait();
		}
	}
}
