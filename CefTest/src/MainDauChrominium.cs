/*
 * Hosts a Chromium browser in a WinForms window that a parent process drives over two named pipes.
 * On load, the form creates a server pipe and waits on it. That pipe carries requests outward
 * (page calls through the registered script object, download notices, the closing notice); each
 * request is one line written and one reply line read, under a lock on the pipe. Once the browser
 * is initialized, a background task connects as a client to a second pipe and reads line commands
 * (navigate, run script, bring to front, close, close mode, overflow), replying "OK" to each
 * except the close command. A close from the window's close command can be handed to the page when
 * the parent has enabled that.
 */
using System;
using System.Drawing;
using System.IO.Pipes;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;

namespace CefTest
{
    public partial class mainDauChrominium : Form
    {
        private ChromiumWebBrowser chromeBrowser;

        /// <summary>
        /// Also the lock object shared by DauChromeObject, sendDownloadUltimated and FormClosing,
        /// so requests and replies from different callers never interleave.
        /// </summary>
        private NamedPipeServerStream goingToPro;
        private StreamReader pipeReaderToPro;
        private StreamWriter pipeWriterToPro;
        /// <summary>
        /// Third X-separated field of a RESOLUTION command; the value 1 turns on auto overflow for
        /// the page body.
        /// </summary>
        internal int HTMLAutoOverflow;

        /// <summary>
        /// Connected from the background task: commands arrive on it and "OK" replies go back on
        /// it.
        /// </summary>
        private NamedPipeClientStream fromPro;
        private StreamReader pipeReaderfromPro;
        private StreamWriter pipeWriterfromPro;

        /// <summary>
        /// When false, Load does not wait for a parent, and handleInit loads a fixed page itself.
        /// </summary>
        private bool bUsePipes = true;
        /// <summary>
        /// Cleared in FormClosing so the command loop ends after the line it is handling.
        /// </summary>
        private bool running = true;

        private string pipeName = "DAUCHROMEPIPE";
        /// <summary>
        /// The first argument replaces both names; the command pipe gets an added "X", so "P1"
        /// gives "P1X".
        /// </summary>
        private string fromProName = "DAUPROPIPE";

        private string windowName = "DAU";
        private string cachePath = "";

        /// <summary>
        /// The client size is applied only when the fourth argument supplies it.
        /// </summary>
        private int wres = 1300;
        private int hres = 800;

        /// <summary>
        /// Set in WndProc on SC_CLOSE and cleared when shown and by CLOSEME; together with
        /// isCloseFromJs it decides whether closing goes to the page.
        /// </summary>
        public bool ClosedByXButtonOrAltF4 { get; private set; }

        public bool isSetSizeOnInit = false;

        private const int SC_CLOSE = 0xF060;
        private const int WM_SYSCOMMAND = 0x0112;

        public mainDauChrominium(string[] args)
        {
            // Arguments are pipe name, cache path, optional title and optional size; with fewer
            // than two, every default is kept.
            if(args.Length >= 2)
            {
                this.pipeName = args[0];
                this.fromProName = args[0] + "X";

                this.cachePath = args[1];

                if(args.Length > 2)
                    this.windowName = args[2];
                
                if(args.Length > 3)
                {
                    // "1024X768" gives 1024 and 768; a part that fails to parse sets its value to
                    // 0, and the size flag is set all the same.
                    string[] sizes = args[3].Split('X');
                    if(sizes.Length >= 2)
                    {
                        int.TryParse(sizes[0], out wres);
                        int.TryParse(sizes[1], out hres);
                        this.isSetSizeOnInit = true;
                    }
                }
            }

            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            this.Visible = false;

            // With one allowed instance, WaitForConnection blocks the UI thread until the parent
            // connects, so the browser is not created before then.
            this.goingToPro = new NamedPipeServerStream(this.pipeName,
                PipeDirection.InOut,
                1,
                PipeTransmissionMode.Byte,
                PipeOptions.Asynchronous);

            // The same writer and reader go to DauChromeObject, so page calls and form messages
            // share one pair.
            this.pipeWriterToPro = new StreamWriter(this.goingToPro);
            this.pipeReaderToPro = new StreamReader(this.goingToPro);

            if(bUsePipes)
                goingToPro.WaitForConnection();

            var settings = new CefSettings();
            if(!string.IsNullOrEmpty(this.cachePath))
            {
                settings.CachePath = this.cachePath;
            }

            if(this.isSetSizeOnInit)
            {
                this.SuspendLayout();
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.ClientSize = new System.Drawing.Size(wres, hres);
                this.ResumeLayout();
            }

            // High DPI support and Cef.Initialize must both come before the ChromiumWebBrowser is
            // constructed.
            Cef.EnableHighDPISupport();

            // Initialize cef with the provided settings
            Cef.Initialize(settings);

            // Create a browser component
            chromeBrowser = new ChromiumWebBrowser("");

            chromeBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            // Legacy binding exposes the object to the page as external2 without the page binding
            // it first.
            chromeBrowser.JavascriptObjectRepository.Register("external2", 
                new DauChromeObject(this.goingToPro, this.pipeReaderToPro, this.pipeWriterToPro));

            chromeBrowser.Left = 0;
            chromeBrowser.Top = 0;
            this.Controls.Add(chromeBrowser);
            chromeBrowser.Dock = DockStyle.Fill;

            chromeBrowser.KeyboardHandler = new DauKeyboardHandle();
            chromeBrowser.LoadHandler = new DAULoadHandler(this);
            chromeBrowser.DownloadHandler = new DownloadHandler(this);
            // The command loop starts only once the browser exists, so its Load and
            // EvaluateScriptAsync calls have something to act on.
            chromeBrowser.IsBrowserInitializedChanged += handleInit;

            this.Text = this.windowName;
        }

        private void handleInit(object sender, EventArgs e)
        {
            if (!bUsePipes)
                chromeBrowser.Load("https://viewer.example");

            Task task = new Task(() =>
            {
                // Connect blocks this task until the parent offers the pipe named fromProName.
                this.fromPro = new NamedPipeClientStream(this.fromProName);
                this.fromPro.Connect();

                this.pipeWriterfromPro = new StreamWriter(this.fromPro);
                this.pipeReaderfromPro = new StreamReader(this.fromPro);

                while (this.running)
                {
                    string receive = this.pipeReaderfromPro.ReadLine();
                    // the parent has closed its end: no more commands can come
                    if(receive == null)
                        break;
                    // "NAVIGA:" is 7 characters, so "NAVIGA:page.html" loads "page.html";
                    // "EXECUTEJS:" is 10.
                    if(receive.StartsWith("NAVIGA:"))
                    {
                        chromeBrowser.Load(receive.Substring(7));
                    }
                    if(receive.StartsWith("EXECUTEJS:"))
                    {
                        var jsScript = receive.Substring(10);
                        chromeBrowser.GetMainFrame().EvaluateScriptAsync(jsScript, "about:blank", 1);
                    }
                    // NAVIGA and EXECUTEJS are plain ifs, so their lines also pass through this
                    // else-if chain, match nothing in it, and still get "OK".
                    if(receive.StartsWith("BRINGTOP:"))
                    {
                        // the window is handled on its own thread, not on this task's
                        BeginInvoke(new Action(() =>
                        {
                            // Setting TopMost and clearing it raises the window above the others
                            // and then restores normal stacking.
                            this.TopMost = true;
                            BringToFront();
                            this.TopMost = false;
                        }));
                    }
                    else if(receive.StartsWith("CLOSEME:"))
                    {
                        // close by pro, not by external
                        ClosedByXButtonOrAltF4 = false;

                        // The flag was cleared above, so FormClosing shuts down directly instead
                        // of asking the page.
                        this.goingToPro.Close();
                        this.fromPro.Close();
                        BeginInvoke(new Action(Close));
                        // the pipes are closed: no answer
                        break;
                    }
                    else if(receive.StartsWith("CUSTOMCLOSE:"))
                    {
                        // "CUSTOMCLOSE:true" enables handing the close to the page; text that does
                        // not parse sets false.
                        bool.TryParse(receive.Substring(12), out this.isCloseFromJs);
                    }
                    else if(receive.StartsWith("RESOLUTION:"))
                    {
                        try
                        {
                            // "RESOLUTION:1300X800X1\t…" gives "1300X800X1", whose third field is
                            // 1; index or parse errors are swallowed, and the reply is still sent.
                            var resolution = receive.Substring(11).Split('\t');
                            this.HTMLAutoOverflow = Int32.Parse(resolution[0].Split('X')[2]);
                            if(this.HTMLAutoOverflow == 1)
                            {
                                chromeBrowser.GetMainFrame().EvaluateScriptAsync("document.body.style.overflow = 'auto'", "about:blank", 1);
                            }
                        }
                        catch (Exception) { }
                    }
                    // One reply per command line, unknown ones included, so the parent can wait
                    // for exactly one line each time.
                    this.pipeWriterfromPro.WriteLine("OK");
                    this.pipeWriterfromPro.Flush();
                }
            });
            task.Start();
        }

        /// <summary>
        /// Sends "DAU:DOWNLOAD:" plus the path and blocks for the parent's one-line reply; it does
        /// nothing while the pipe is not connected.
        /// </summary>
        public void sendDownloadUltimated(string percorso)
        {
            if (this.goingToPro != null && this.goingToPro.IsConnected)
            {
                // one message and its answer at a time on the pipe, which the page also uses
                lock (this.goingToPro)
                {
                    this.pipeWriterToPro.WriteLine("DAU:DOWNLOAD:"+percorso);
                    this.pipeWriterToPro.Flush();
                    this.pipeReaderToPro.ReadLine();
                }
            }
        }

        /// <summary>
        /// A window-command close with page closing enabled raises onclosebrowser in the page and
        /// cancels, leaving the page to decide; otherwise the loop stops, DAU:CLOSING is sent and
        /// answered, and both pipes close.
        /// </summary>
        private void MainDauChrominium_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (ClosedByXButtonOrAltF4 && isCloseFromJs)
            {
                chromeBrowser.GetMainFrame().EvaluateScriptAsync("window.dispatchEvent(new CustomEvent('onclosebrowser', { detail: { name: 'close' } }));", "about:blank", 1);
                e.Cancel = true;
                return;
            }

            this.running = false;
            if(this.goingToPro != null)
            {
                if (this.goingToPro.IsConnected)
                {
                    lock (this.goingToPro)
                    {
                        this.pipeWriterToPro.WriteLine("DAU:CLOSING");
                        this.pipeWriterToPro.Flush();
                        this.pipeReaderToPro.ReadLine();
                    }
                }
                this.goingToPro.Close();
            }
            if(this.fromPro != null)
            {
                this.fromPro.Close();
            }


        }

        /// <summary>
        /// The system menu, the title-bar X and Alt+F4 arrive here as WM_SYSCOMMAND with SC_CLOSE,
        /// before FormClosing runs.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {
            if (msg.Msg == WM_SYSCOMMAND)
            {
                if (msg.WParam.ToInt32() == SC_CLOSE)
                {
                    ClosedByXButtonOrAltF4 = true;
                }
            }

            base.WndProc(ref msg);
        }

        protected override void OnShown(EventArgs e)
        {
            ClosedByXButtonOrAltF4 = false;
        }

        /// <summary>
        /// Set only by the CUSTOMCLOSE command.
        /// </summary>
        private bool isCloseFromJs = false;

        // classe accessibile in JS con oggetto external2
        public class DauChromeObject
        {
            private NamedPipeServerStream pipeServerToPro;
            private StreamReader pipeReaderToPro;
            private StreamWriter pipeWriterToPro;

            public DauChromeObject(NamedPipeServerStream _pipeServer, StreamReader _pipeReader, StreamWriter _pipeWriter)
            {
                this.pipeServerToPro = _pipeServer;
                this.pipeReaderToPro = _pipeReader;
                this.pipeWriterToPro = _pipeWriter;
            }

            /// <summary>
            /// Newlines become \x02 so a multi-line message stays one pipe line; it returns "" when
            /// the pipe is not connected or the reply is empty or missing.
            /// </summary>
            public string Comunica(string msg)
            {
                if (this.pipeServerToPro != null && this.pipeServerToPro.IsConnected)
                {
                    lock (this.pipeServerToPro)
                    {
                        this.pipeWriterToPro.WriteLine(msg.Replace("\n", "\x02"));
                        this.pipeWriterToPro.Flush();
                        string answer = this.pipeReaderToPro.ReadLine();
                        if (!string.IsNullOrEmpty(answer))
                        {
                            return answer;
                        }
                    }
                }

                return "";
            }
        }
    }
}
