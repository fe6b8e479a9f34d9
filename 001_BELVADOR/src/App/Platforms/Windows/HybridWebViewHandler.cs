/*
 * Windows handler that backs an IHybridWebView with a WebView2 control. Construction captures the
 * current SynchronizationContext and starts a HybridSocket listening in the background, and
 * DisconnectHandler stops it. ConnectHandler loads the view's current Source and subscribes to
 * SourceChanged, so later changes also go through LoadSource. After each completed navigation, a
 * notifyPOSDevice function that forwards its argument to window.external.notify is injected into
 * the page.
 */
using System;
using System.IO.Compression;
using BELVADOR.App.Tasks;
using BELVADOR.App.Views.DeviceRegistration;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using Microsoft.UI.Xaml.Controls;
using Windows.Foundation;
using WinRT;

namespace BELVADOR.App.Platforms.Windows;

public class HybridWebViewHandler : ViewHandler<IHybridWebView, WebView2>
{
    public static readonly 
        PropertyMapper<IHybridWebView, HybridWebViewHandler> HybridWebViewMapper = 
        new(ViewMapper) ;
        
    private const string JavascriptFunction = @"function notifyPOSDevice(data){window.external.notify(data)}";
    /// <summary>
    /// Static, so all handler instances share it, and each constructor overwrites it with its own
    /// current context.
    /// </summary>
    private static SynchronizationContext sync;
    private HybridSocket jssocket;
    
    public HybridWebViewHandler() : base(HybridWebViewMapper)
    {
        sync = SynchronizationContext.Current;
        
        jssocket = new HybridSocket(this);
        // Listen runs on the thread pool, so the constructor returns without waiting for it.
        Task.Run(() => jssocket.Listen());
    }

    ~HybridWebViewHandler()
    {
        jssocket.StopListening();
    }

    private void OnWebSourceChanged(object sender, SourceChangedEventArgs e)
    {
        LoadSource(e.Source, PlatformView);
    }
    
    protected override WebView2 CreatePlatformView()
    {
        // Falls back to the current context if none was captured, because LoadSource posts its
        // retry through it.
        sync = sync ??  SynchronizationContext.Current;
        
        WebView2 webView = new WebView2();
        webView.NavigationCompleted += WebView_NavigationCompleted;
        return webView;
    }

    private void WebView_NavigationCompleted(WebView2 sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs args)
    {
        // Injected after every completed navigation, because each newly loaded page starts without
        // the helper function.
        EvaluateJavaScriptAsyncRequest request = new EvaluateJavaScriptAsyncRequest(JavascriptFunction);
        PlatformView.EvaluateJavaScript(request);
    }
  
    protected override void ConnectHandler(WebView2 platformView)
    {
        base.ConnectHandler(platformView);

        if (VirtualView.Source is not null)
        {
            LoadSource(VirtualView.Source, PlatformView);
        }

        VirtualView.SourceChanged += OnWebSourceChanged;
    }

    protected override void DisconnectHandler(WebView2 platformView)
    {
        base.DisconnectHandler(platformView);

        VirtualView.SourceChanged -= OnWebSourceChanged;
        
        jssocket.StopListening();
        
        VirtualView.Cleanup();
    }
    
    static void LoadSource(WebViewSource source, WebView2 control)
    {
        try
        {
            // CoreWebView2 stays null until initialization finishes, so it is initialized first
            // and LoadSource is retried; the continuation may run off the UI thread, hence the
            // post through sync.
            if (control.CoreWebView2 == null)
            {
                control.EnsureCoreWebView2Async().AsTask().ContinueWith(t => 
                    {
                        sync.Post(_ => LoadSource(source, control), null);
                    });
            }
            else if (source is HtmlWebViewSource htmlWebViewSource)
            {
                control.CoreWebView2.NavigateToString(htmlWebViewSource.Html);
            }
            else if (source is UrlWebViewSource urlWebViewSource)
            {
                control.CoreWebView2.Navigate(urlWebViewSource.Url);
            }
        }
        catch (Exception e)
        {
            //ignore
        }

    }
    
}
