/*
 * Shows a popup that either renders an HTML string in its web view or steps through numbered slide
 * images with left and right tap areas. The image constructor hides the web view, starts on slide
 * 1 and stores a start and end number. Taps call PreviousPage and NextPage, which move through the
 * order 1, start to end, 127, 128 and back the same way. Each navigation and the close button
 * refresh Settings.LastActiveTime, and closing is passed to the WebViewPopupViewModel in the
 * binding context.
 */
using BELVADOR.Setting;
using BELVADOR.ViewModels;
using Microsoft.Maui.Controls;
using MauiPopup.Views;
using System;

namespace BELVADOR.Views.Popups;

/// <summary>
/// WebView in popup form
/// </summary>
public partial class WebViewPopupView : BasePopupPage
{
    private string imagePath;
    private string generalPath;
    private int imageNumber;
    private int imageStartNumber;
    private int imageEndNumber;

    public WebViewPopupView()
    {
        this.InitializeComponent();
        // Collapses the second row of mainGrid to zero height for the parameterless form.
        this.mainGrid.RowDefinitions[1].Height = 0;
    }

    /// <summary>
    /// Display the manifest
    /// </summary>
    public WebViewPopupView(String manifestString)
    {
        this.InitializeComponent();
        HtmlWebViewSource htmlWebViewSource = new HtmlWebViewSource();
        htmlWebViewSource.Html = manifestString;
        // The HTML string goes straight into the web view, and the image fields stay at their
        // defaults.
        webView.Source = htmlWebViewSource;
    }

    /// <summary>
    /// Display the setup guide photos
    /// </summary>
    /// <param name="folder">Folder containing the photos</param>
    /// <param name="startImage">Starting image</param>
    /// <param name="endImage">Ending image</param>
    public WebViewPopupView(String folder, int startImage, int endImage)
    {
        this.InitializeComponent();
        this.imagePath = string.Empty;
        this.generalPath = string.Empty;
        this.webView.IsVisible = false;
        //General path to the photos
        this.imageHelp.Source = this.generalPath + @"slide" + 1.ToString() + @".jpg";
        this.imageNumber = 1;
        this.imageHelp.IsVisible = true;
        this.imageStartNumber = startImage;
        this.imageEndNumber = endImage;
        
        // The left area steps back and the right area steps forward, both through the shared
        // imageNumber field.
        var leftTap = new TapGestureRecognizer();
        leftTap.Tapped += (s, e) =>
        {
            PreviousPage();
        };
        leftView.GestureRecognizers.Add(leftTap);

        var rightTap = new TapGestureRecognizer();
        rightTap.Tapped += (s, e) =>
        {
            NextPage();
        };
        rightView.GestureRecognizers.Add(rightTap);
    }

    /// <summary>
    /// Show the previous photo
    /// </summary>
    private void PreviousPage()
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        // Example with start 3 and end 10: 128 goes to 127, 127 jumps to 10, 10 goes to 9, and 3
        // goes to 2. Since 2 is below start, it returns to slide 1.
        if (this.imageNumber == 128)
        {
            this.imageNumber = 127;
            this.imageHelp.Source = this.generalPath + @"slide" + this.imageNumber.ToString() + @".jpg";
        }
        else if (this.imageNumber == 127)
        {
            this.imageNumber = this.imageEndNumber;
            this.imageHelp.Source = this.imagePath + @"slide" + this.imageNumber.ToString() + @".jpg";
        }
        else
        {
            this.imageNumber--;
            if (this.imageNumber < this.imageStartNumber)
            {
                this.imageNumber = 1;
                this.imageHelp.Source = this.generalPath + @"slide" + 1.ToString() + @".jpg";
            }
            else
            {
                this.imageHelp.Source = this.imagePath + @"slide" + this.imageNumber.ToString() + @".jpg";
            }
        }
    }
    /// <summary>
    /// Show the next photo
    /// </summary>
    private void NextPage()
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        // Slide 1 jumps straight to the start number instead of adding one. With start 3 and end
        // 10, the order is 1, 3, 4 and so on.
        if (this.imageNumber == 1)
        {
            this.imageNumber = this.imageStartNumber;
        }
        else
        {
            imageNumber++;
        }

        // Past the end, with end 10: 11 goes to slide 127. From 127 the next number is 128, which
        // stays 128 because every number above 127 is clamped there.
        if (imageNumber > this.imageEndNumber)
        {
            if (imageNumber <= 127)
            {
                imageHelp.Source = generalPath + @"slide" + 127.ToString() + @".jpg";
                this.imageNumber = 127;
            }
            else
            {
                imageHelp.Source = generalPath + @"slide" + 128.ToString() + @".jpg";
                this.imageNumber = 128;
            }
        }
        else
        {
            this.imageHelp.Source = this.imagePath + @"slide" + this.imageNumber.ToString() + @".jpg";
        }
    }
    /// <summary>
    /// Leave this page
    /// </summary>
    private void Button_Clicked(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        ((WebViewPopupViewModel)this.BindingContext).ClosePressed();
    }
}
