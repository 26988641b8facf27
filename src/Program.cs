/*
 * Starts the program: one MainForm on the Windows Forms message loop.
 */
using System;
using System.Windows.Forms;

namespace AutoScrape
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
