/*
 * Configures Windows Forms rendering, then runs the RaamAken window on a single-threaded apartment
 * until it closes.
 */
using System;
using System.Windows.Forms;

namespace e2_Raamat
{
	static class Program
	{
		[STAThread]
		static void Main(){
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new RaamAken());
		}
	}
}
