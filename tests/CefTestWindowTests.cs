/*
 * Integration tests that start the real mainDauChrominium window on its own STA thread and play
 * the parent program over two named pipes. The test creates the command server pipe (the pipe name
 * plus "X") before the window starts, connects as a client to the window's message pipe, and then
 * waits for the window to connect back. Commands are sent on one pipe and answered line by line,
 * while page messages and notices such as DAU:CLOSING come over the other and need a reply from
 * the test. Parallel runs are turned off for the assembly, and CheckForIllegalCrossThreadCalls is
 * a static setting that each Window sets and resets.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CefSharp.WinForms;
using CefTest;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The real window and real pipes, with the test playing the parent program.
/// </summary>
public class CefTestWindowTests
{
    sealed class Window : IDisposable
    {
        public mainDauChrominium Form;
        public readonly StreamReader FromWindow;
        public readonly StreamWriter ToWindow;
        readonly StreamReader answers;
        readonly StreamWriter commands;
        readonly Thread ui;

        public Window(string size = "640X480")
        {
            // the window's members may be used only on its own thread, as under a debugger
            Control.CheckForIllegalCrossThreadCalls = true;
            // A fresh random name for each window keeps the pipes of one test apart from those of
            // the next.
            string pipe = "T" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // The server must exist before the window starts, since the window connects to it
            // during startup.
            var server = new NamedPipeServerStream(pipe + "X", PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            ui = new Thread(() => {
                Form = new mainDauChrominium(new[] { pipe, Path.Combine(Path.GetTempPath(), pipe), "Title", size });
                Application.Run(Form);
            });
            // WinForms needs a single-threaded apartment thread to run its message loop.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            var client = new NamedPipeClientStream(".", pipe, PipeDirection.InOut);
            // Up to 20 seconds are allowed for the window to create its message pipe.
            client.Connect(20000);
            FromWindow = new StreamReader(client);
            ToWindow = new StreamWriter(client) { AutoFlush = true };
            // The command pipe is accepted only after the message pipe is connected, which follows
            // the order in which the window sets them up.
            Assert.True(server.WaitForConnectionAsync().Wait(20000));
            answers = new StreamReader(server);
            commands = new StreamWriter(server) { AutoFlush = true };
        }

        public string Send(string command)
        {
            commands.WriteLine(command);
            // The read is given a 10-second limit so that a missing answer fails the test instead
            // of hanging it; a null result means the window closed the pipe.
            var answer = answers.ReadLineAsync();
            Assert.True(answer.Wait(10000), "no answer to " + command);
            return answer.Result;
        }

        /// <summary>
        /// Form.Invoke runs f on the window's thread and waits for it, as
        /// CheckForIllegalCrossThreadCalls requires.
        /// </summary>
        public T OnUi<T>(Func<T> f) { return (T)Form.Invoke(f); }

        public ChromiumWebBrowser Browser { get { return OnUi(() => (ChromiumWebBrowser)Form.Controls[0]); } }

        public string[] Scripts { get { return OnUi(() => Browser.Scripts.ToArray()); } }

        public bool Closed(int ms = 10000) { return ui.Join(ms); }

        /// <summary>
        /// As the X button or Alt+F4 would close it.
        /// </summary>
        public void CloseByUser()
        {
            Form.BeginInvoke(new Action(() => {
                // 0x0112 is WM_SYSCOMMAND and 0xF060 is SC_CLOSE, the message that the X button
                // and Alt+F4 send; WndProc is protected, so reflection is used to call it.
                var m = Message.Create(Form.Handle, 0x0112, (IntPtr)0xF060, IntPtr.Zero);
                var args = new object[] { m };
                typeof(Form).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, args);
                Form.Close();
            }));
        }

        public void Dispose()
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            if (!ui.IsAlive) return;
            // The window may send messages while closing and wait for an answer, so a background
            // loop answers each with "OK" until the pipe ends.
            Task.Run(() => { try { while (FromWindow.ReadLine() != null) ToWindow.WriteLine("OK"); } catch (IOException) { } });
            Form.BeginInvoke(new Action(() => Form.Close()));
            ui.Join(10000);
        }
    }

    [Fact]
    public void StartsAfterTheParentWithTitleAndSize()
    {
        using (var w = new Window("640X480")) {
            Assert.Equal("Title", w.OnUi(() => w.Form.Text));
            Assert.True(w.OnUi(() => w.Form.Visible));
            SizeF scale = w.OnUi(() => w.Form.CurrentAutoScaleDimensions);
            Size size = w.OnUi(() => w.Form.ClientSize);
            // At a scale of 6 by 13 the client area is exactly 640 by 480; a larger scale, such as
            // 9 by 20, scales it up in proportion; the last argument sets the precision to whole
            // pixels.
            Assert.Equal(640 * scale.Width / 6, size.Width, 0);
            Assert.Equal(480 * scale.Height / 13, size.Height, 0);
            Assert.True(w.OnUi(() => w.Browser.IsBrowserInitialized));
        }
    }

    [Fact]
    public void CommandsLoadRunScriptsBringToTopAndSetOverflow()
    {
        using (var w = new Window()) {
            Assert.Equal("OK", w.Send("NAVIGA:http://example.test/page.html"));
            Assert.Equal("http://example.test/page.html", w.OnUi(() => w.Browser.Address));
            Assert.Equal("OK", w.Send("EXECUTEJS:show('x')"));
            Assert.Equal(new[] { "show('x')" }, w.Scripts);
            Assert.Equal("OK", w.Send("BRINGTOP:"));
            // After BRINGTOP the window is not left topmost.
            Assert.False(w.OnUi(() => w.Form.TopMost));
            Assert.Equal("OK", w.Send("RESOLUTION:800X600X0"));
            // A malformed RESOLUTION still gets "OK" but adds no script.
            Assert.Equal("OK", w.Send("RESOLUTION:bad"));
            Assert.Single(w.Scripts);
            // A final 1 adds the overflow script, and the text after the tab does not prevent it.
            Assert.Equal("OK", w.Send("RESOLUTION:800X600X1\tmore"));
            Assert.Equal("document.body.style.overflow = 'auto'", w.Scripts[1]);
            Assert.Equal("OK", w.Send("NAVIGA:http://example.test/next.html"));
            // While the flag is 1, each new page gets the overflow script again; once it is set
            // back to 0, the next load adds none, so the count stays at 3.
            Assert.Equal(3, w.Scripts.Length);
            Assert.Equal("document.body.style.overflow = 'auto'", w.Scripts[2]);
            Assert.Equal("OK", w.Send("RESOLUTION:800X600X0"));
            Assert.Equal("OK", w.Send("NAVIGA:http://example.test/last.html"));
            Assert.Equal(3, w.Scripts.Length);
            Assert.Equal("OK", w.Send("UNKNOWN:"));
        }
    }

    [Fact]
    public void ClosemeClosesTheWindow()
    {
        using (var w = new Window()) {
            // CLOSEME closes the pipes without answering, so Send returns null.
            Assert.Null(w.Send("CLOSEME:"));
            Assert.True(w.Closed());
            Assert.False(w.Form.ClosedByXButtonOrAltF4);
        }
    }

    [Fact]
    public void CustomCloseTellsThePageAndClosingTellsTheParent()
    {
        using (var w = new Window()) {
            Assert.Equal("OK", w.Send("CUSTOMCLOSE:true"));
            w.CloseByUser();
            // With CUSTOMCLOSE on, the window stays open for at least 1.5 seconds and instead runs
            // a single script that contains onclosebrowser.
            Assert.False(w.Closed(1500));
            Assert.Contains("onclosebrowser", Assert.Single(w.Scripts));
            Assert.Equal("OK", w.Send("CUSTOMCLOSE:false"));
            w.CloseByUser();
            // With CUSTOMCLOSE off, the window sends DAU:CLOSING to the parent and closes only
            // after it receives a reply.
            Assert.Equal("DAU:CLOSING", w.FromWindow.ReadLine());
            w.ToWindow.WriteLine("OK");
            Assert.True(w.Closed());
        }
    }

    [Fact]
    public void PageMessageGoesToTheParentAndTheAnswerBack()
    {
        using (var w = new Window()) {
            var page = (mainDauChrominium.DauChromeObject)w.OnUi(() => w.Browser.JavascriptObjectRepository.BoundObject("external2"));
            // Comunica waits for the parent's reply, so it runs on a task while the test plays the
            // parent.
            var call = Task.Run(() => page.Comunica("line1\nline2"));
            // The newline is sent as \x02, so the whole message fits on one line of the pipe.
            Assert.Equal("line1\x02line2", w.FromWindow.ReadLine());
            w.ToWindow.WriteLine("from parent");
            Assert.Equal("from parent", call.Result);
        }
    }

    [Fact]
    public void FinishedDownloadReachesTheParent()
    {
        string source = Path.Combine(Path.GetTempPath(), "cef-" + Guid.NewGuid().ToString("N") + ".pdf");
        File.WriteAllText(source, "report");
        using (var w = new Window()) {
            // A file address that is not an .htm or .html page goes through the stub's download
            // path.
            Assert.Equal("OK", w.Send("NAVIGA:" + new Uri(source).AbsoluteUri));
            string line = w.FromWindow.ReadLine();
            w.ToWindow.WriteLine("OK");
            string downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
            Assert.Equal("DAU:DOWNLOAD:" + Path.Combine(downloads, Path.GetFileName(source)), line);
            // Substring(13) removes the "DAU:DOWNLOAD:" prefix, which is 13 characters long.
            Assert.Equal("report", File.ReadAllText(line.Substring(13)));
            File.Delete(line.Substring(13));
        }
    }
}
