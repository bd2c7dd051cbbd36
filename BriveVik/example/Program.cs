using System;
using System.Windows.Forms;
using BriveVik;
using TaldaLin;

// A host of the browser control: a form with a dHtmlChrome linked to a dHtml3Com, printing what
// the control tells the host, navigating to the address on the command line.
static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		var form = new Form { Text = "BriveVik", Width = 800, Height = 600 };
		var browser = new dHtmlChrome { Dock = DockStyle.Fill };
		var host = new dHtml3Com();
		host.DocumentCompleted += url => Console.WriteLine("DocumentCompleted " + url);
		host.HtmlMessages += s => { Console.WriteLine("HtmlMessages " + s); return "OK"; };
		browser.SetCtl(host);
		form.Controls.Add(browser);
		form.Shown += (s, e) => browser.Navigate(args.Length > 0 ? args[0] : "about:blank");
		Application.Run(form);
	}
}
