/*
 * A WinForms user control that hosts a CefSharp Chromium browser (WB). It offers navigation,
 * history, printing and script evaluation, and passes messages between the page and a dHtml3Com
 * host. The control registers itself with page script as "external2", so page calls to comunica
 * and comunica2 reach the host through ctl. Each finished frame load sends its URL to ctl and
 * re-enables the control. SetCtl must be called before any of this reaches the host: until then
 * comunica returns "", and page messages, load notices and errors are dropped.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using TaldaLin;
using CefSharp;
using CefSharp.WinForms;

namespace BriveVik
{

    [ComVisible(true)]
    public class dHtmlChrome : UserControl, dHtmlController
    {
        dHtml3Com ctl;
        bool IsWebBrowserContextMenuEnabled;
        bool ScriptErrorsSuppressed;
        bool ScrollBarsEnabled;
        private System.ComponentModel.IContainer components;
        public CefSharp.WinForms.ChromiumWebBrowser WB;
        public string ErrJs = "";

        public dHtmlChrome()
        {
            // InitializeComponent creates WB, so it must run before any of the WB setup below.
            InitializeComponent();
            WB.Visible = true;
            WB.FrameLoadEnd += OnFrameLoadEnd;
            // Legacy binding lets pages use the registered object without binding it from script
            // first.
            WB.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
            WB.JavascriptObjectRepository.Register("external2", this);

        }

        public void MakeVisibleKeyboard()
        {

            // MakeVisibleKeyboard does nothing before SetCtl or after Dispose, and it ignores any
            // exception thrown while showing or focusing the control.
            if (WB != null && ctl != null)
            {
                try
                {
                    this.Visible = true;
                    WB.Visible = true;
                    if (!WB.Focused)
                    {
                        WB.Focus();
                    }
                    DetachZoom();
                    this.Enabled = true;
                }
                catch (Exception) { }
            }
        }

        public bool HasContextMenu
        {
            get { return IsWebBrowserContextMenuEnabled; }
            set { IsWebBrowserContextMenuEnabled = value; }
        }

        private void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            DetachZoom();
            // e.Url is the address of the frame that finished, so a page with iframes can report
            // more than once.
            if (ctl != null) ctl.SendDocumentCompleted(e.Url);
            this.Enabled = true;
        }

        public void SetCtl(dHtml3Com x)
        {
            ctl = x;
            // The link goes both ways, so the host can also reach this control.
            ctl.Control = this;
        }


        public void StopNavigation()
        {
        }

        public void comunica2(string s, object o)
        {
            if (ctl != null) ctl.SendComunica2(s, o);
        }

        public string comunica(string s)
        {
            // Whatever the host returns goes back to the calling page script unchanged.
            if (ctl != null) return ctl.SendComunica(s);
            return "";
        }

        public System.Uri Url
        {
            // Before any page has loaded, Address may be null or not an absolute URI, and then the
            // Url is null.
            get { System.Uri u; return System.Uri.TryCreate(WB.Address, UriKind.Absolute, out u) ? u : null; }
            set
            {
                try
                {
                    // A null value throws on ToString, and the catch turns that into a silent
                    // no-op.
                    WB.LoadUrl(value.ToString());
                }
                catch (System.Exception) { }
            }
        }

        public bool GoBack()
        {
            // Returns false and stays on the page when there is no history entry to go to.
            if (!WB.GetBrowser().CanGoBack) return false;
            WB.GetBrowser().GoBack();
            return true;
        }
        public bool GoForward()
        {
            if (!WB.GetBrowser().CanGoForward) return false;
            WB.GetBrowser().GoForward();
            return true;
        }
        public void GoPrint(bool directprint)
        {
            if (directprint) { WB.Print(); }
        }
        public void GoPrintPreview()
        {
            WB.Print();
        }

        public object EseguiJs(String jsfunction, ref string ErrJs)
        {
            try
            {
                // Sets the ref argument, not the field of the same name.
                ErrJs = "";
                // The returned task is not awaited, so the method returns true once evaluation
                // starts. Only exceptions thrown while starting it reach ErrJs, and then the
                // method returns null.
                WB.GetMainFrame().EvaluateScriptAsync(jsfunction);
                return true;
            }
            catch (Exception e)
            {
                ErrJs = e.Message;
            }
            return null;
        }

        public void Navigate(string url)
        {
            try
            {
                WB.Load(url);
            }
            catch (Exception e)
            {
                ELog(e);
            }
        }

        public void Refresh()
        {
            try
            {
                WB.Reload();
            }
            catch (Exception e)
            {
                ELog(e);
            }
        }


        private void ELog(Exception e)
        {
            // Errors reach the host as a comunica message such as "ERROR:some message"; the host's
            // reply is discarded.
            if (ctl != null) ctl.SendComunica("ERROR:" + e.Message);
        }
        /// <summary>
        /// This hides Component.Dispose, so it runs only when called through a dHtmlChrome
        /// reference. Setting WB to null makes later MakeVisibleKeyboard calls skip their work.
        /// </summary>
        public new void Dispose()
        {
            if (WB != null)
            {
                WB.Dispose();
                WB = null;
            }
            base.Dispose();
        }

        private void DetachZoom()
        {
        }

        public bool HandleError
        {
            get { return !ScriptErrorsSuppressed; }
            set
            {
                // The flag is stored inverted: setting HandleError to true stores
                // ScriptErrorsSuppressed as false.
                ScriptErrorsSuppressed = !value;
            }
        }

        public bool ScrollBars
        {
            get
            {
                return ScrollBarsEnabled;
            }
            set
            {
                ScrollBarsEnabled = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            WB = new CefSharp.WinForms.ChromiumWebBrowser();
            this.SuspendLayout();
            // 
            // WB
            // 
            WB.Dock = DockStyle.Fill;
            WB.MinimumSize = new System.Drawing.Size(20, 20);
            WB.Name = "WB";
            WB.Size = new Size(150, 150);
            WB.TabIndex = 0;
            // 
            // dHtml
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(WB);
            this.Name = "dHtml";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
