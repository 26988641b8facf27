namespace AutoScrape
{
	partial class MainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtTerms = new System.Windows.Forms.TextBox();
			this.lblTerms = new System.Windows.Forms.Label();
			this.txtRegion = new System.Windows.Forms.TextBox();
			this.lblRegion = new System.Windows.Forms.Label();
			this.numStartYear = new System.Windows.Forms.NumericUpDown();
			this.lblStartYear = new System.Windows.Forms.Label();
			this.numEndYear = new System.Windows.Forms.NumericUpDown();
			this.lblEndYear = new System.Windows.Forms.Label();
			this.numRadius = new System.Windows.Forms.NumericUpDown();
			this.lblRadius = new System.Windows.Forms.Label();
			this.numClearDays = new System.Windows.Forms.NumericUpDown();
			this.lblClearDays = new System.Windows.Forms.Label();
			this.txtRank1 = new System.Windows.Forms.TextBox();
			this.lblRank1 = new System.Windows.Forms.Label();
			this.txtRank2 = new System.Windows.Forms.TextBox();
			this.lblRank2 = new System.Windows.Forms.Label();
			this.txtRank3 = new System.Windows.Forms.TextBox();
			this.lblRank3 = new System.Windows.Forms.Label();
			this.chkUpload = new System.Windows.Forms.CheckBox();
			this.txtAccount = new System.Windows.Forms.TextBox();
			this.lblAccount = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtMessage = new System.Windows.Forms.TextBox();
			this.lblMessage = new System.Windows.Forms.Label();
			this.txtTitle = new System.Windows.Forms.TextBox();
			this.lblTitle = new System.Windows.Forms.Label();
			this.txtMake = new System.Windows.Forms.TextBox();
			this.lblMake = new System.Windows.Forms.Label();
			this.cmbType = new System.Windows.Forms.ComboBox();
			this.lblType = new System.Windows.Forms.Label();
			this.btnLogin = new System.Windows.Forms.Button();
			this.btnCookies = new System.Windows.Forms.Button();
			this.btnMarketplace = new System.Windows.Forms.Button();
			this.btnScrape = new System.Windows.Forms.Button();
			this.btnStop = new System.Windows.Forms.Button();
			this.btnMessage = new System.Windows.Forms.Button();
			this.btnNewPrivate = new System.Windows.Forms.Button();
			this.btnSearchServer = new System.Windows.Forms.Button();
			this.btnDealer = new System.Windows.Forms.Button();
			this.btnPriority = new System.Windows.Forms.Button();
			this.btnTypes = new System.Windows.Forms.Button();
			this.btnModels = new System.Windows.Forms.Button();
			this.grid = new System.Windows.Forms.DataGridView();
			this.lblStatus = new System.Windows.Forms.Label();
			this.worker = new System.ComponentModel.BackgroundWorker();
			((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
			this.SuspendLayout();
			// lblTerms
			this.lblTerms.Location = new System.Drawing.Point(12, 15);
			this.lblTerms.Name = "lblTerms";
			this.lblTerms.Size = new System.Drawing.Size(90, 15);
			this.lblTerms.Text = "Search terms";
			// txtTerms
			this.txtTerms.Location = new System.Drawing.Point(105, 12);
			this.txtTerms.Name = "txtTerms";
			this.txtTerms.Size = new System.Drawing.Size(180, 90);
			this.txtTerms.Multiline = true;
			this.txtTerms.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			// lblRegion
			this.lblRegion.Location = new System.Drawing.Point(12, 111);
			this.lblRegion.Name = "lblRegion";
			this.lblRegion.Size = new System.Drawing.Size(90, 15);
			this.lblRegion.Text = "Region";
			// txtRegion
			this.txtRegion.Location = new System.Drawing.Point(105, 108);
			this.txtRegion.Name = "txtRegion";
			this.txtRegion.Size = new System.Drawing.Size(180, 20);
			// lblStartYear
			this.lblStartYear.Location = new System.Drawing.Point(12, 139);
			this.lblStartYear.Name = "lblStartYear";
			this.lblStartYear.Size = new System.Drawing.Size(90, 15);
			this.lblStartYear.Text = "Start year";
			// numStartYear
			this.numStartYear.Location = new System.Drawing.Point(105, 136);
			this.numStartYear.Name = "numStartYear";
			this.numStartYear.Size = new System.Drawing.Size(180, 20);
			this.numStartYear.Maximum = new decimal(new int[] { 2100, 0, 0, 0 });
			// lblEndYear
			this.lblEndYear.Location = new System.Drawing.Point(12, 167);
			this.lblEndYear.Name = "lblEndYear";
			this.lblEndYear.Size = new System.Drawing.Size(90, 15);
			this.lblEndYear.Text = "End year";
			// numEndYear
			this.numEndYear.Location = new System.Drawing.Point(105, 164);
			this.numEndYear.Name = "numEndYear";
			this.numEndYear.Size = new System.Drawing.Size(180, 20);
			this.numEndYear.Maximum = new decimal(new int[] { 2100, 0, 0, 0 });
			// lblRadius
			this.lblRadius.Location = new System.Drawing.Point(12, 195);
			this.lblRadius.Name = "lblRadius";
			this.lblRadius.Size = new System.Drawing.Size(90, 15);
			this.lblRadius.Text = "Radius (km)";
			// numRadius
			this.numRadius.Location = new System.Drawing.Point(105, 192);
			this.numRadius.Name = "numRadius";
			this.numRadius.Size = new System.Drawing.Size(180, 20);
			this.numRadius.Maximum = new decimal(new int[] { 2100, 0, 0, 0 });
			// lblClearDays
			this.lblClearDays.Location = new System.Drawing.Point(12, 223);
			this.lblClearDays.Name = "lblClearDays";
			this.lblClearDays.Size = new System.Drawing.Size(90, 15);
			this.lblClearDays.Text = "Days to keep";
			// numClearDays
			this.numClearDays.Location = new System.Drawing.Point(105, 220);
			this.numClearDays.Name = "numClearDays";
			this.numClearDays.Size = new System.Drawing.Size(180, 20);
			this.numClearDays.Maximum = new decimal(new int[] { 2100, 0, 0, 0 });
			// lblRank1
			this.lblRank1.Location = new System.Drawing.Point(12, 251);
			this.lblRank1.Name = "lblRank1";
			this.lblRank1.Size = new System.Drawing.Size(90, 15);
			this.lblRank1.Text = "Rank 1";
			// txtRank1
			this.txtRank1.Location = new System.Drawing.Point(105, 248);
			this.txtRank1.Name = "txtRank1";
			this.txtRank1.Size = new System.Drawing.Size(180, 56);
			this.txtRank1.Multiline = true;
			this.txtRank1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			// lblRank2
			this.lblRank2.Location = new System.Drawing.Point(12, 313);
			this.lblRank2.Name = "lblRank2";
			this.lblRank2.Size = new System.Drawing.Size(90, 15);
			this.lblRank2.Text = "Rank 2";
			// txtRank2
			this.txtRank2.Location = new System.Drawing.Point(105, 310);
			this.txtRank2.Name = "txtRank2";
			this.txtRank2.Size = new System.Drawing.Size(180, 56);
			this.txtRank2.Multiline = true;
			this.txtRank2.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			// lblRank3
			this.lblRank3.Location = new System.Drawing.Point(12, 375);
			this.lblRank3.Name = "lblRank3";
			this.lblRank3.Size = new System.Drawing.Size(90, 15);
			this.lblRank3.Text = "Rank 3";
			// txtRank3
			this.txtRank3.Location = new System.Drawing.Point(105, 372);
			this.txtRank3.Name = "txtRank3";
			this.txtRank3.Size = new System.Drawing.Size(180, 56);
			this.txtRank3.Multiline = true;
			this.txtRank3.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			// chkUpload
			this.chkUpload.Location = new System.Drawing.Point(12, 434);
			this.chkUpload.Name = "chkUpload";
			this.chkUpload.Size = new System.Drawing.Size(273, 20);
			this.chkUpload.Text = "Upload";
			// lblAccount
			this.lblAccount.Location = new System.Drawing.Point(12, 463);
			this.lblAccount.Name = "lblAccount";
			this.lblAccount.Size = new System.Drawing.Size(90, 15);
			this.lblAccount.Text = "Account";
			// txtAccount
			this.txtAccount.Location = new System.Drawing.Point(105, 460);
			this.txtAccount.Name = "txtAccount";
			this.txtAccount.Size = new System.Drawing.Size(180, 20);
			// lblPassword
			this.lblPassword.Location = new System.Drawing.Point(12, 491);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(90, 15);
			this.lblPassword.Text = "Password";
			// txtPassword
			this.txtPassword.Location = new System.Drawing.Point(105, 488);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size(180, 20);
			this.txtPassword.PasswordChar = '*';
			// lblMessage
			this.lblMessage.Location = new System.Drawing.Point(12, 519);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(90, 15);
			this.lblMessage.Text = "Message";
			// txtMessage
			this.txtMessage.Location = new System.Drawing.Point(105, 516);
			this.txtMessage.Name = "txtMessage";
			this.txtMessage.Size = new System.Drawing.Size(180, 56);
			this.txtMessage.Multiline = true;
			this.txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			// lblTitle
			this.lblTitle.Location = new System.Drawing.Point(12, 581);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(90, 15);
			this.lblTitle.Text = "Title";
			// txtTitle
			this.txtTitle.Location = new System.Drawing.Point(105, 578);
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.Size = new System.Drawing.Size(180, 20);
			// lblMake
			this.lblMake.Location = new System.Drawing.Point(12, 609);
			this.lblMake.Name = "lblMake";
			this.lblMake.Size = new System.Drawing.Size(90, 15);
			this.lblMake.Text = "Make";
			// txtMake
			this.txtMake.Location = new System.Drawing.Point(105, 606);
			this.txtMake.Name = "txtMake";
			this.txtMake.Size = new System.Drawing.Size(180, 20);
			// lblType
			this.lblType.Location = new System.Drawing.Point(12, 637);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(90, 15);
			this.lblType.Text = "Body type";
			// cmbType
			this.cmbType.Location = new System.Drawing.Point(105, 634);
			this.cmbType.Name = "cmbType";
			this.cmbType.Size = new System.Drawing.Size(180, 21);
			// btnLogin
			this.btnLogin.Location = new System.Drawing.Point(300, 12);
			this.btnLogin.Name = "btnLogin";
			this.btnLogin.Size = new System.Drawing.Size(98, 25);
			this.btnLogin.Text = "Login";
			this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
			// btnCookies
			this.btnCookies.Location = new System.Drawing.Point(404, 12);
			this.btnCookies.Name = "btnCookies";
			this.btnCookies.Size = new System.Drawing.Size(98, 25);
			this.btnCookies.Text = "Cookies";
			this.btnCookies.Click += new System.EventHandler(this.btnCookies_Click);
			// btnMarketplace
			this.btnMarketplace.Location = new System.Drawing.Point(508, 12);
			this.btnMarketplace.Name = "btnMarketplace";
			this.btnMarketplace.Size = new System.Drawing.Size(98, 25);
			this.btnMarketplace.Text = "Marketplace";
			this.btnMarketplace.Click += new System.EventHandler(this.btnMarketplace_Click);
			// btnScrape
			this.btnScrape.Location = new System.Drawing.Point(612, 12);
			this.btnScrape.Name = "btnScrape";
			this.btnScrape.Size = new System.Drawing.Size(98, 25);
			this.btnScrape.Text = "Scrape";
			this.btnScrape.Click += new System.EventHandler(this.btnScrape_Click);
			// btnStop
			this.btnStop.Location = new System.Drawing.Point(716, 12);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new System.Drawing.Size(98, 25);
			this.btnStop.Text = "Stop";
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			// btnMessage
			this.btnMessage.Location = new System.Drawing.Point(820, 12);
			this.btnMessage.Name = "btnMessage";
			this.btnMessage.Size = new System.Drawing.Size(98, 25);
			this.btnMessage.Text = "Message";
			this.btnMessage.Click += new System.EventHandler(this.btnMessage_Click);
			// btnNewPrivate
			this.btnNewPrivate.Location = new System.Drawing.Point(300, 42);
			this.btnNewPrivate.Name = "btnNewPrivate";
			this.btnNewPrivate.Size = new System.Drawing.Size(98, 25);
			this.btnNewPrivate.Text = "New private";
			this.btnNewPrivate.Click += new System.EventHandler(this.btnNewPrivate_Click);
			// btnSearchServer
			this.btnSearchServer.Location = new System.Drawing.Point(404, 42);
			this.btnSearchServer.Name = "btnSearchServer";
			this.btnSearchServer.Size = new System.Drawing.Size(98, 25);
			this.btnSearchServer.Text = "Search server";
			this.btnSearchServer.Click += new System.EventHandler(this.btnSearchServer_Click);
			// btnDealer
			this.btnDealer.Location = new System.Drawing.Point(508, 42);
			this.btnDealer.Name = "btnDealer";
			this.btnDealer.Size = new System.Drawing.Size(98, 25);
			this.btnDealer.Text = "Dealer";
			this.btnDealer.Click += new System.EventHandler(this.btnDealer_Click);
			// btnPriority
			this.btnPriority.Location = new System.Drawing.Point(612, 42);
			this.btnPriority.Name = "btnPriority";
			this.btnPriority.Size = new System.Drawing.Size(98, 25);
			this.btnPriority.Text = "Priority";
			this.btnPriority.Click += new System.EventHandler(this.btnPriority_Click);
			// btnTypes
			this.btnTypes.Location = new System.Drawing.Point(716, 42);
			this.btnTypes.Name = "btnTypes";
			this.btnTypes.Size = new System.Drawing.Size(98, 25);
			this.btnTypes.Text = "Types";
			this.btnTypes.Click += new System.EventHandler(this.btnTypes_Click);
			// btnModels
			this.btnModels.Location = new System.Drawing.Point(820, 42);
			this.btnModels.Name = "btnModels";
			this.btnModels.Size = new System.Drawing.Size(98, 25);
			this.btnModels.Text = "Models";
			this.btnModels.Click += new System.EventHandler(this.btnModels_Click);
			// grid
			this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.grid.AllowUserToAddRows = false;
			this.grid.AllowUserToDeleteRows = false;
			this.grid.Location = new System.Drawing.Point(300, 76);
			this.grid.Name = "grid";
			this.grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.grid.Size = new System.Drawing.Size(960, 560);
			this.grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellValueChanged);
			// lblStatus
			this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblStatus.Location = new System.Drawing.Point(300, 640);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(960, 36);
			// worker
			this.worker.WorkerSupportsCancellation = true;
			this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DoWork);
			this.worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);
			// MainForm
			this.ClientSize = new System.Drawing.Size(1272, 688);
			this.Controls.Add(this.lblTerms);
			this.Controls.Add(this.txtTerms);
			this.Controls.Add(this.lblRegion);
			this.Controls.Add(this.txtRegion);
			this.Controls.Add(this.lblStartYear);
			this.Controls.Add(this.numStartYear);
			this.Controls.Add(this.lblEndYear);
			this.Controls.Add(this.numEndYear);
			this.Controls.Add(this.lblRadius);
			this.Controls.Add(this.numRadius);
			this.Controls.Add(this.lblClearDays);
			this.Controls.Add(this.numClearDays);
			this.Controls.Add(this.lblRank1);
			this.Controls.Add(this.txtRank1);
			this.Controls.Add(this.lblRank2);
			this.Controls.Add(this.txtRank2);
			this.Controls.Add(this.lblRank3);
			this.Controls.Add(this.txtRank3);
			this.Controls.Add(this.chkUpload);
			this.Controls.Add(this.lblAccount);
			this.Controls.Add(this.txtAccount);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.txtMessage);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.txtTitle);
			this.Controls.Add(this.lblMake);
			this.Controls.Add(this.txtMake);
			this.Controls.Add(this.lblType);
			this.Controls.Add(this.cmbType);
			this.Controls.Add(this.btnLogin);
			this.Controls.Add(this.btnCookies);
			this.Controls.Add(this.btnMarketplace);
			this.Controls.Add(this.btnScrape);
			this.Controls.Add(this.btnStop);
			this.Controls.Add(this.btnMessage);
			this.Controls.Add(this.btnNewPrivate);
			this.Controls.Add(this.btnSearchServer);
			this.Controls.Add(this.btnDealer);
			this.Controls.Add(this.btnPriority);
			this.Controls.Add(this.btnTypes);
			this.Controls.Add(this.btnModels);
			this.Controls.Add(this.grid);
			this.Controls.Add(this.lblStatus);
			this.Name = "MainForm";
			this.Text = "AutoScrape";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TextBox txtTerms;
		private System.Windows.Forms.Label lblTerms;
		private System.Windows.Forms.TextBox txtRegion;
		private System.Windows.Forms.Label lblRegion;
		private System.Windows.Forms.NumericUpDown numStartYear;
		private System.Windows.Forms.Label lblStartYear;
		private System.Windows.Forms.NumericUpDown numEndYear;
		private System.Windows.Forms.Label lblEndYear;
		private System.Windows.Forms.NumericUpDown numRadius;
		private System.Windows.Forms.Label lblRadius;
		private System.Windows.Forms.NumericUpDown numClearDays;
		private System.Windows.Forms.Label lblClearDays;
		private System.Windows.Forms.TextBox txtRank1;
		private System.Windows.Forms.Label lblRank1;
		private System.Windows.Forms.TextBox txtRank2;
		private System.Windows.Forms.Label lblRank2;
		private System.Windows.Forms.TextBox txtRank3;
		private System.Windows.Forms.Label lblRank3;
		private System.Windows.Forms.CheckBox chkUpload;
		private System.Windows.Forms.TextBox txtAccount;
		private System.Windows.Forms.Label lblAccount;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtMessage;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.TextBox txtTitle;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.TextBox txtMake;
		private System.Windows.Forms.Label lblMake;
		private System.Windows.Forms.ComboBox cmbType;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.Button btnLogin;
		private System.Windows.Forms.Button btnCookies;
		private System.Windows.Forms.Button btnMarketplace;
		private System.Windows.Forms.Button btnScrape;
		private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.Button btnMessage;
		private System.Windows.Forms.Button btnNewPrivate;
		private System.Windows.Forms.Button btnSearchServer;
		private System.Windows.Forms.Button btnDealer;
		private System.Windows.Forms.Button btnPriority;
		private System.Windows.Forms.Button btnTypes;
		private System.Windows.Forms.Button btnModels;
		private System.Windows.Forms.DataGridView grid;
		private System.Windows.Forms.Label lblStatus;
		private System.ComponentModel.BackgroundWorker worker;
	}
}
