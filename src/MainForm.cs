using System.Windows.Forms;

namespace AutoScrape
{
	public partial class MainForm : Form
	{
		public static int clearDays()
		{
			return Singleton.settings.clearDays;
		}
	}
}
