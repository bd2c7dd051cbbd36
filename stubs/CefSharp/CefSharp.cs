// Stand-in for CefSharp and CefSharp.WinForms: no renderer and no JavaScript engine, only the
// members that BriveVik and CefTest call, under the package's names and signatures.
// The browser shows the address it is at, keeps its history, ends each load with FrameLoadEnd
// and the load handler's load-end call, treats a file:// address that is not a .htm/.html page
// as a download, accepts scripts without running them and keeps registered objects reachable.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp
{
	public class CefSettings
	{
		public string CachePath { get; set; }
	}

	public static class Cef
	{
		public static void EnableHighDPISupport()
		{
		}

		/// <summary>
		/// Unlike Cef.Initialize in CefSharp, which starts the Chromium runtime and can report
		/// failure through its result, this stub only creates the cache folder and always returns
		/// true.
		/// </summary>
		public static bool Initialize(CefSettings settings)
		{
			if (!string.IsNullOrEmpty(settings.CachePath)) Directory.CreateDirectory(settings.CachePath);
			return true;
		}
	}

	public interface IWebBrowser
	{
		IBrowser GetBrowser();
	}

	public interface IBrowser
	{
		bool CanGoBack { get; }
		bool CanGoForward { get; }
		void GoBack();
		void GoForward();
		IFrame MainFrame { get; }
	}

	public class JavascriptResponse
	{
		public bool Success { get; set; }
		public string Message { get; set; }
	}

	public interface IFrame
	{
		bool IsMain { get; }
		string Url { get; }
		Task<JavascriptResponse> EvaluateScriptAsync(string script, string scriptUrl = "about:blank", int startLine = 1, TimeSpan? timeout = null, bool useImmediatelyInvokedFuncExpression = false);
	}

	public static class WebBrowserExtensions
	{
		public static IFrame GetMainFrame(this IWebBrowser browser)
		{
			return browser.GetBrowser().MainFrame;
		}

		public static void Reload(this IWebBrowser browser)
		{
			((WinForms.ChromiumWebBrowser)browser).Reload();
		}

		/// <summary>
		/// CefSharp's Print opens the page's print dialog, but this stub prints nothing and only
		/// counts the call in Printed.
		/// </summary>
		public static void Print(this IWebBrowser browser)
		{
			((WinForms.ChromiumWebBrowser)browser).Printed++;
		}
	}

	public class FrameLoadEndEventArgs : EventArgs
	{
		public FrameLoadEndEventArgs(IFrame frame)
		{
			Frame = frame;
			Url = frame.Url;
		}

		public IFrame Frame { get; private set; }
		public string Url { get; private set; }
	}

	public class FrameLoadStartEventArgs : EventArgs { }
	public class LoadErrorEventArgs : EventArgs { }
	public class LoadingStateChangedEventArgs : EventArgs { }

	public interface ILoadHandler
	{
		void OnFrameLoadStart(IWebBrowser chromiumWebBrowser, FrameLoadStartEventArgs frameLoadStartArgs);
		void OnFrameLoadEnd(IWebBrowser chromiumWebBrowser, FrameLoadEndEventArgs frameLoadEndArgs);
		void OnLoadError(IWebBrowser chromiumWebBrowser, LoadErrorEventArgs loadErrorArgs);
		void OnLoadingStateChange(IWebBrowser chromiumWebBrowser, LoadingStateChangedEventArgs loadingStateChangedArgs);
	}

	public enum KeyType { RawKeyDown, KeyDown, KeyUp, Char }

	[Flags]
	public enum CefEventFlags { None = 0, ShiftDown = 2, ControlDown = 4, AltDown = 8 }

	public interface IKeyboardHandler
	{
		bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
		bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey);
	}

	public class DownloadItem
	{
		public string Url { get; set; }
		public string SuggestedFileName { get; set; }
		public string FullPath { get; set; }
		public bool IsComplete { get; set; }
	}

	public interface IBeforeDownloadCallback
	{
		void Continue(string downloadPath, bool showDialog);
	}

	public interface IDownloadItemCallback
	{
		void Cancel();
	}

	public interface IDownloadHandler
	{
		void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
		void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
	}

	public class JavascriptBindingSettings
	{
		public bool LegacyBindingEnabled { get; set; }
	}

	public class BindingOptions
	{
	}

	public interface IJavascriptObjectRepository
	{
		JavascriptBindingSettings Settings { get; }
		void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null);
		bool IsBound(string name);
		/// <summary>
		/// The object the page reaches under name (null when none); this stand-in's own.
		/// </summary>
		object BoundObject(string name);
	}
}

namespace CefSharp.WinForms
{
	public class ChromiumWebBrowser : Control, IWebBrowser
	{
		readonly Browser browser;
		readonly Repository repository = new Repository();
		string initialAddress;

		public ChromiumWebBrowser() : this(null)
		{
		}

		public ChromiumWebBrowser(string address)
		{
			initialAddress = address;
			browser = new Browser(this);
		}

		public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
		public event EventHandler IsBrowserInitializedChanged;

		public bool IsBrowserInitialized { get; private set; }
		public string Address { get; private set; }
		/// <summary>
		/// This stub never calls the keyboard handler, whereas CefSharp passes it the browser's key
		/// events.
		/// </summary>
		public IKeyboardHandler KeyboardHandler { get; set; }
		public ILoadHandler LoadHandler { get; set; }
		public IDownloadHandler DownloadHandler { get; set; }
		public IJavascriptObjectRepository JavascriptObjectRepository { get { return repository; } }

		/// <summary>
		/// The scripts the page was given, in order (this stand-in runs none).
		/// </summary>
		public List<string> Scripts { get; } = new List<string>();

		/// <summary>
		/// How many times the page was sent to print.
		/// </summary>
		public int Printed { get; set; }

		public IBrowser GetBrowser()
		{
			return browser;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (IsBrowserInitialized) return;
			BeginInvoke(new Action(() => {
				IsBrowserInitialized = true;
				if (IsBrowserInitializedChanged != null) IsBrowserInitializedChanged(this, EventArgs.Empty);
				if (!string.IsNullOrEmpty(initialAddress)) Load(initialAddress);
			}));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			TextRenderer.DrawText(e.Graphics, Address ?? "", Font, new Point(4, 4), ForeColor);
		}

		public void LoadUrl(string url)
		{
			Load(url);
		}

		/// <summary>
		/// Throws for a text that is not an absolute address.
		/// </summary>
		public void Load(string url)
		{
			if (IsHandleCreated && InvokeRequired) {
				BeginInvoke(new Action(() => Load(url)));
				return;
			}
			Uri uri = new Uri(url);
			string ext = Path.GetExtension(uri.LocalPath).ToLowerInvariant();
			if (uri.IsFile && ext != ".htm" && ext != ".html") {
				Download(uri);
				return;
			}
			browser.history.RemoveRange(browser.index + 1, browser.history.Count - browser.index - 1);
			browser.history.Add(uri.AbsoluteUri);
			browser.index++;
			Show(uri.AbsoluteUri);
		}

		internal void Reload()
		{
			if (Address != null) Show(Address);
		}

		internal void Show(string url)
		{
			Address = url;
			Invalidate();
			var args = new FrameLoadEndEventArgs(browser.MainFrame);
			if (FrameLoadEnd != null) FrameLoadEnd(this, args);
			// Only the load-end callback is made here; CefSharp also calls the handler's
			// load-start, loading-state and load-error methods, which this stub never does.
			if (LoadHandler != null) LoadHandler.OnFrameLoadEnd(this, args);
		}

		void Download(Uri uri)
		{
			if (DownloadHandler == null) return;
			var item = new DownloadItem { Url = uri.AbsoluteUri, SuggestedFileName = Path.GetFileName(uri.LocalPath) };
			var callback = new Callback();
			DownloadHandler.OnBeforeDownload(this, browser, item, callback);
			if (callback.path == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(callback.path)));
			// The file is copied in one step and a single finished update follows, unlike
			// CefSharp, which downloads in the background and reports progress as it goes.
			File.Copy(uri.LocalPath, callback.path, true);
			item.FullPath = Path.GetFullPath(callback.path);
			item.IsComplete = true;
			DownloadHandler.OnDownloadUpdated(this, browser, item, callback);
		}

		class Callback : IBeforeDownloadCallback, IDownloadItemCallback
		{
			internal string path;

			public void Continue(string downloadPath, bool showDialog) { path = downloadPath; }
			/// <summary>
			/// Cancel does nothing in this stub, whereas CefSharp's stops the download in progress.
			/// </summary>
			public void Cancel() { }
		}

		class Repository : IJavascriptObjectRepository
		{
			readonly Dictionary<string, object> objects = new Dictionary<string, object>();

			public JavascriptBindingSettings Settings { get; } = new JavascriptBindingSettings();

			public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null)
			{
				objects.Add(name, objectToBind);
			}

			public bool IsBound(string name) { return objects.ContainsKey(name); }

			public object BoundObject(string name)
			{
				object o;
				return objects.TryGetValue(name, out o) ? o : null;
			}
		}

		class Browser : IBrowser, IFrame
		{
			readonly ChromiumWebBrowser owner;
			internal readonly List<string> history = new List<string>();
			internal int index = -1;

			public Browser(ChromiumWebBrowser owner) { this.owner = owner; }

			public bool CanGoBack { get { return index > 0; } }
			public bool CanGoForward { get { return index < history.Count - 1; } }
			public void GoBack() { if (CanGoBack) owner.Show(history[--index]); }
			public void GoForward() { if (CanGoForward) owner.Show(history[++index]); }
			public IFrame MainFrame { get { return this; } }
			public bool IsMain { get { return true; } }
			public string Url { get { return owner.Address; } }

			public Task<JavascriptResponse> EvaluateScriptAsync(string script, string scriptUrl = "about:blank", int startLine = 1, TimeSpan? timeout = null, bool useImmediatelyInvokedFuncExpression = false)
			{
				lock (owner.Scripts) owner.Scripts.Add(script);
				// No script runs: each one is stored and answered with a failed response, where
				// CefSharp would evaluate it in the page and return its result.
				return Task.FromResult(new JavascriptResponse { Success = false, Message = "no JavaScript engine" });
			}
		}
	}
}
