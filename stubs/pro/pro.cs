// Stand-in for the parent program ("pro") that drives the CefTest window over two named pipes:
// it creates the pipe server PIPE + "X", starts CefTest.exe with PIPE, a cache folder, a title and
// a size, connects to PIPE, sends each line typed on its standard input as a command and prints
// the answer, and prints each line the window sends (answering each with "OK").
// Usage: pro.exe PATH/CefTest.exe [PIPE] [TITLE] [WxH]
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;

static class Pro
{
	static int Main(string[] args)
	{
		if (args.Length < 1) {
			Console.Error.WriteLine("usage: pro.exe PATH/CefTest.exe [PIPE] [TITLE] [WxH]");
			return 2;
		}
		string pipe = args.Length > 1 ? args[1] : "DAUPRO" + Process.GetCurrentProcess().Id;
		string title = args.Length > 2 ? args[2] : "DAU";
		string size = args.Length > 3 ? args[3] : "800X600";
		string cache = Path.Combine(Path.GetTempPath(), pipe + ".cache");

		var commands = new NamedPipeServerStream(pipe + "X", PipeDirection.InOut, 1, PipeTransmissionMode.Byte);
		var window = Process.Start(new ProcessStartInfo(Path.GetFullPath(args[0]), string.Format("\"{0}\" \"{1}\" \"{2}\" {3}", pipe, cache, title, size)) { UseShellExecute = false });
		// ends when the window's program has ended, even while waiting for a line to be typed
		window.EnableRaisingEvents = true;
		window.Exited += (sender, e) => Environment.Exit(0);

		var messages = new NamedPipeClientStream(".", pipe, PipeDirection.InOut);
		messages.Connect(30000);
		var fromWindow = new StreamReader(messages);
		var toWindow = new StreamWriter(messages);
		new Thread(() => {
			string line;
			while ((line = fromWindow.ReadLine()) != null) {
				Console.WriteLine("window: " + line);
				toWindow.WriteLine("OK");
				toWindow.Flush();
			}
		}) { IsBackground = true }.Start();

		commands.WaitForConnection();
		var reader = new StreamReader(commands);
		var writer = new StreamWriter(commands);
		Console.WriteLine("ready");
		string command;
		while ((command = Console.ReadLine()) != null) {
			writer.WriteLine(command);
			writer.Flush();
			string answer = reader.ReadLine();
			if (answer == null) break; // CLOSEME: closes the pipes without an answer
			Console.WriteLine("answer: " + answer);
		}
		Thread.Sleep(Timeout.Infinite); // the Exited handler ends the program
		return 0;
	}
}
