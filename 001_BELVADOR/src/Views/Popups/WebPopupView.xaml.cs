/*
 * Shows web content in a popup, either loaded from a page address or rendered from an HTML string
 * kept as ManifestString, with a close button and an optional print button. Before acting, both
 * buttons stamp Settings.LastActiveTime in UTC and record in PrintPressed whether print was
 * chosen. Print hands ManifestString to the IPrintService resolved from ServiceLocator, and close
 * dismisses the popup through the popup service.
 */
using BELVADOR.Models.Interfaces;
using BELVADOR.Services;
using BELVADOR.Setting;
using MauiPopup.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics.Platform;

namespace BELVADOR.Views.Popups;

public partial class WebPopupView : BasePopupPage
{
    private bool _printPressed = false;
    public bool PrintPressed
    {
        get => _printPressed;
        set
        {
            if (_printPressed == value) return;
            _printPressed = value;
            OnPropertyChanged("PrintPressed");
        }
    }
    private WebView webView1;
    public WebView WebView
    {
        get => webView1;
        set
        {
            if (webView1 == value) return;
            webView1 = value;
            OnPropertyChanged(nameof(WebView));
        }
    }
    private string? manifestString;
    public string? ManifestString
    {
        get => manifestString;
        set
        {
            if (manifestString == value) return;
            manifestString = value;
            OnPropertyChanged(nameof(ManifestString));
        }
    }
    private string? manifestID;
    public string? ManifestID
    {
        get => manifestID;
        set
        {
            if (manifestID == value) return;
            manifestID = value;
            OnPropertyChanged(nameof(ManifestID));
        }
    }
    /// <summary>
    /// A call with a single string binds to the (string document) constructor instead, because
    /// overload resolution prefers a candidate that needs no default argument, so this constructor
    /// is reached only when print is passed explicitly.
    /// </summary>
    public WebPopupView(string webPage, bool print = false)
    {
        InitializeComponent();
        webView.Source = webPage;
        this.WebView = webView;
        if (!print)
        {
            // Setting the second button column's width to zero hides the print button when
            // printing was not requested.
            buttonGrid.ColumnDefinitions[1].Width = 0;
        }

    }

    /// <summary>
    /// Treats the string as HTML markup and keeps it as ManifestString, so the print button prints
    /// the same markup that is shown.
    /// </summary>
    public WebPopupView(string document)
    {
        try
        {
            InitializeComponent();
            this.ManifestString = document;
            webView.Source = new HtmlWebViewSource()
            {
                Html = document
            };
            this.WebView = webView;
        }
        catch (Exception ex)
        {
            throw;
        }
    }
    public WebPopupView(string manifestString, string manifestID)
    {
        try
        {
            InitializeComponent();
            this.ManifestID = manifestID;
            this.ManifestString = manifestString;
            ServiceLocator.Logger.Information("manifestID = " + manifestID);

            webView.Source = new HtmlWebViewSource()
            {
                Html = manifestString
            };
            this.WebView = webView;
        }
        catch (Exception ex)
        {
            throw;
        }
    }
    private void btnClose_Clicked(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        PrintPressed = false;
        ServiceLocator.PopupService.Close(null);
    }

    private async void btnPrint_Clicked(object sender, EventArgs e)
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            PrintPressed = true;
            // The printer is resolved from ServiceLocator on each click rather than cached.
            var printer = ServiceLocator.GetService<IPrintService>();
            printer.Print(ManifestString);
        }
        catch (Exception ex)
        {
            throw;
        }
    }
}
