using CefSharp;

namespace CefTest
{
    /// <summary>
    /// With HTMLAutoOverflow 1, each main-frame load ends with the page's overflow set to auto.
    /// </summary>
    public class DAULoadHandler : ILoadHandler
    {
        private int HTMLAutoOverflow;

        public DAULoadHandler(int HTMLAutoOverflow, mainDauChrominium form)
        {
            this.HTMLAutoOverflow = HTMLAutoOverflow;
        }

        public void OnFrameLoadEnd(IWebBrowser chromiumWebBrowser, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            if (frameLoadEndArgs.Frame.IsMain && this.HTMLAutoOverflow == 1)
                frameLoadEndArgs.Frame.EvaluateScriptAsync("document.body.style.overflow = 'auto'", "about:blank", 1);
        }

        public void OnFrameLoadStart(IWebBrowser chromiumWebBrowser, FrameLoadStartEventArgs frameLoadStartArgs) { }
        public void OnLoadError(IWebBrowser chromiumWebBrowser, LoadErrorEventArgs loadErrorArgs) { }
        public void OnLoadingStateChange(IWebBrowser chromiumWebBrowser, LoadingStateChangedEventArgs loadingStateChangedArgs) { }
    }
}
