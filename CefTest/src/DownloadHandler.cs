using System;
using System.IO;
using CefSharp;

namespace CefTest
{
    /// <summary>
    /// Takes each download, without a dialog, into the downloads folder under its suggested name
    /// and tells the parent once it is complete.
    /// </summary>
    public class DownloadHandler : IDownloadHandler
    {
        private mainDauChrominium form;

        public DownloadHandler(mainDauChrominium form)
        {
            this.form = form;
        }

        public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
            callback.Continue(Path.Combine(folder, downloadItem.SuggestedFileName), false);
        }

        public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
            if (downloadItem.IsComplete)
                form.sendDownloadUltimated(downloadItem.FullPath);
        }
    }
}
