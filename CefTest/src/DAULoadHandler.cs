using CefSharp;

namespace CefTest
{
    /// <summary>
    /// While the form's HTMLAutoOverflow is 1 (set by RESOLUTION), each main-frame load ends with
    /// the page's overflow set to auto.
    /// </summary>
    public class DAULoadHandler : ILoadHandler
    {
        private mainDauChrominium form;

        public DAULoadHandler(mainDauChrominium form)
        {
            this.form = form;
        }

        public void OnFrameLoadEnd(IWebBrowser chromiumWebBrowser, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            if (frameLoadEndArgs.Frame.IsMain && form.HTMLAutoOverflow == 1)
                frameLoadEndArgs.Frame.EvaluateScriptAsync("document.body.style.overflow = 'auto'", "about:blank", 1);
        }

        public void OnFrameLoadStart(IWebBrowser chromiumWebBrowser, FrameLoadStartEventArgs frameLoadStartArgs) { }
        public void OnLoadError(IWebBrowser chromiumWebBrowser, LoadErrorEventArgs loadErrorArgs) { }
        public void OnLoadingStateChange(IWebBrowser chromiumWebBrowser, LoadingStateChangedEventArgs loadingStateChangedArgs) { }
    }
}
