using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Text.RegularExpressions;
using BELVADOR.App;
using BELVADOR.Enum;
using BELVADOR.Model;
using BELVADOR.ViewModels;
using Microsoft.Maui.Controls.Internals;
using Newtonsoft.Json;
using Serilog;
using BELVADOR.Database;
using BELVADOR.Dtos.RequestDtos;
using BELVADOR.Dtos.ResponseDtos;
using Microsoft.Maui.Controls.Xaml;
using ZXing.Common;
using static System.Net.WebRequestMethods;
using File = System.IO.File;
using System.Net;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Plugin.Settings;
using Constants = BELVADOR.App.Enrolment;


namespace BELVADOR.App;

public partial class DeviceRegistration61 : ContentPage
{
    private DeviceRegistration61 pageDeviceRegistration;
    private Grid mainGrid;
    private Label lblHeading;
    private Button btnEnvName;
    private Grid progressGrid;
    private Image img0;
    private Image img0a;
    private Image img1;
    private Image img1a;
    private Image img2;
    private Image img2a;
    private Image img3;
    private Image img3a;
    private Image img4;
    private Image img4a;
    private Image img5;
    private Frame Frame1;
    private Label lblChooseState;
    private Grid gridChooseState;
    private Editor txtDisclaimer;
    private Label lblIAgree;
    private CheckBox agreeswitch;
    private Frame Frame2iOS;
    private ScrollView scrollFrame2New;
    private BELVADOR.App.Views.DeviceRegistration.HybridWebView jsExampleWebView;
    private Frame Frame2WinUI;
    private ScrollView scrollFrame2;
    private Grid gridYYY;
    private Label lblEmail;
    private Label lblEmail2;
    private Entry UserName;
    private Label lblPassword;
    private Grid gridXXX;
    private StackLayout stackPassword;
    private Entry Password;
    private ImageButton imgEye;
    private Label PasswordError;
    private Frame Frame3;
    private Grid gridFrame3;
    private Label labelSelectLocationText;
    private Label NoCrpsText;
    private CollectionView listParticipants;
    private DataTemplate tempFramename;
    private Label DRContactUsView;
    private Frame Frame4;
    private Grid gridFrame4;
    private Label lblProgressMessage1;
    private Label lblProgressMessage2;
    private Label lblProgressMessage3;
    private Button btnQuit;
    private Button btnContinue;

    public DeviceRegistration61()
	{
		InitializeComponent();

        gridChooseState.IsVisible = false;

#if IOS  || ANDROID
            Frame2.IsVisible = false;
            Frame2iOS.IsVisible = true;
            scrollFrame2New.IsVisible = true;

        jsExampleWebView.Source = "http://localhost:" + ListeningPort + "/index.html";

#else
        scrollFrame2.IsVisible = true;
        Frame2WinUI.IsVisible = true;
        Frame2.IsVisible = true;
        Frame2iOS.IsVisible = false;


#endif
        _ = LoadEnrolmentSettingsAsync();
    }

    private void InitializeComponent()
    {
        pageDeviceRegistration = this;
        Shell.SetNavBarIsVisible(this, false);
        NavigationPage.SetHasNavigationBar(this, false);
        Title = "";
        BindingContext = new DeviceRegistration61ViewModel();

        mainGrid = new Grid
        {
            Margin = new Thickness(8),
            RowDefinitions =
            {
                new RowDefinition(new GridLength(10, GridUnitType.Star)),
                new RowDefinition(new GridLength(6, GridUnitType.Star)),
                new RowDefinition(new GridLength(20, GridUnitType.Star)),
                new RowDefinition(new GridLength(55, GridUnitType.Star)),
                new RowDefinition(new GridLength(10, GridUnitType.Star))
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(50, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(50, GridUnitType.Star))
            }
        };
        if (Application.Current != null && Application.Current.Resources.TryGetValue("ButtonBackgroundColor", out var buttonBackgroundColor))
            mainGrid.SetValue(VisualElement.BackgroundColorProperty, buttonBackgroundColor);

        //Heading and environment
        lblHeading = new Label
        {
            Text = "POS ENROLMENT",
            FontSize = 28,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumnSpan(lblHeading, 2);
        mainGrid.Add(lblHeading);

        btnEnvName = new Button
        {
            Text = "ENV Version x.x.x",
            BackgroundColor = Colors.White,
            TextColor = Colors.Black,
            FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button)),
            FontAttributes = FontAttributes.None,
            HorizontalOptions = LayoutOptions.Center
        };
        btnEnvName.Clicked += imgEnrolment1_Clicked;
        Grid.SetColumnSpan(btnEnvName, 2);
        mainGrid.Add(btnEnvName, 0, 1);

        //Progress steps
        progressGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(70, GridUnitType.Star)),
                new RowDefinition(new GridLength(30, GridUnitType.Star))
            }
        };
        for (int i = 0; i < 11; i++)
            progressGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

        img0 = new Image { Aspect = Aspect.AspectFit };
        img0a = new Image { Aspect = Aspect.AspectFit };
        img1 = new Image { Aspect = Aspect.AspectFit };
        img1a = new Image { Aspect = Aspect.AspectFit };
        img2 = new Image { Aspect = Aspect.AspectFit };
        img2a = new Image { Aspect = Aspect.AspectFit };
        img3 = new Image { Aspect = Aspect.AspectFit };
        img3a = new Image { Aspect = Aspect.AspectFit };
        img4 = new Image { Aspect = Aspect.AspectFit };
        img4a = new Image { Aspect = Aspect.AspectFit };
        img5 = new Image { Aspect = Aspect.AspectFit };

        progressGrid.Add(img0, 0);
        progressGrid.Add(img0a, 1);
        progressGrid.Add(img1, 2);
        progressGrid.Add(img1a, 3);
        progressGrid.Add(img2, 4);
        progressGrid.Add(img2a, 5);
        progressGrid.Add(img3, 6);
        progressGrid.Add(img3a, 7);
        progressGrid.Add(img4, 8);
        progressGrid.Add(img4a, 9);
        progressGrid.Add(img5, 10);

        string[] stepTitles = { "Sign on", "Accept license", "Choose CRP", "Confirm CRP", "Download data", "Done" };
        for (int i = 0; i < stepTitles.Length; i++)
        {
            progressGrid.Add(new Label
            {
                Text = stepTitles[i],
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            }, i * 2, 1);
        }
        Grid.SetColumnSpan(progressGrid, 2);
        mainGrid.Add(progressGrid, 0, 2);

        //Frame 1 - Terms
        lblChooseState = new Label
        {
            FontSize = 28,
            HorizontalTextAlignment = TextAlignment.Center,
            LineBreakMode = LineBreakMode.WordWrap,
            Text = "Please accept the terms of this license agreement and press CONTINUE"
        };

        txtDisclaimer = new Editor
        {
            Background = Brush.White,
            IsReadOnly = true,
            VerticalOptions = LayoutOptions.FillAndExpand,
            VerticalTextAlignment = TextAlignment.Start,
            AutoSize = EditorAutoSizeOption.TextChanges
        };
        var disclaimerScroll = new ScrollView
        {
            Orientation = ScrollOrientation.Vertical,
            VerticalScrollBarVisibility = ScrollBarVisibility.Default,
            MinimumHeightRequest = 300,
            MinimumWidthRequest = 1350,
            MaximumHeightRequest = 300,
            MaximumWidthRequest = 1350,
            Content = txtDisclaimer
        };
        Grid.SetColumnSpan(disclaimerScroll, 3);

        lblIAgree = new Label
        {
            Text = "I accept the terms in the license agreement",
            LineBreakMode = LineBreakMode.WordWrap,
            FontSize = 28,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center
        };

        agreeswitch = new CheckBox();
        agreeswitch.CheckedChanged += agreeswitch_CheckedChanged;

        gridChooseState = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(80, GridUnitType.Star)),
                new RowDefinition(new GridLength(20, GridUnitType.Star))
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(75, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(5, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(20, GridUnitType.Star))
            }
        };
        gridChooseState.Add(disclaimerScroll);
        gridChooseState.Add(lblIAgree, 0, 1);
        gridChooseState.Add(agreeswitch, 2, 1);

        var frame1Grid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(15, GridUnitType.Star)),
                new RowDefinition(new GridLength(70, GridUnitType.Star))
            }
        };
        frame1Grid.Add(lblChooseState);
        frame1Grid.Add(gridChooseState, 0, 1);

        Frame1 = new Frame { Content = frame1Grid };
        Grid.SetColumnSpan(Frame1, 2);
        mainGrid.Add(Frame1, 0, 3);

        //Frame 2 - web sign on
        jsExampleWebView = new BELVADOR.App.Views.DeviceRegistration.HybridWebView
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        jsExampleWebView.SetBinding(BELVADOR.App.Views.DeviceRegistration.HybridWebView.SourceProperty, "Url");

        scrollFrame2New = new ScrollView { Content = jsExampleWebView };

        Frame2iOS = new Frame
        {
            IsVisible = false,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Content = scrollFrame2New
        };
        Grid.SetColumnSpan(Frame2iOS, 2);
        mainGrid.Add(Frame2iOS, 0, 3);

        //Frame 2 - email and password
        lblEmail = new Label
        {
            Text = "Please enter your email address and password then press CONTINUE",
            HorizontalTextAlignment = TextAlignment.Center,
            FontSize = 28,
            HorizontalOptions = LayoutOptions.Center
        };

        lblEmail2 = new Label
        {
            Text = "Email",
            HorizontalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };

        UserName = new Entry
        {
            Keyboard = Keyboard.Default,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HorizontalTextAlignment = TextAlignment.Center
        };
        UserName.TextChanged += UserName_TextChanged;

        lblPassword = new Label
        {
            Text = "Password",
            HorizontalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };

        Password = new Entry
        {
            IsPassword = true,
            Keyboard = Keyboard.Default,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HorizontalTextAlignment = TextAlignment.Center
        };
        Password.TextChanged += Password_TextChanged_1;
        Password.Completed += btnContinue_Clicked;

        imgEye = new ImageButton
        {
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center,
            Source = ImageSource.FromFile("eye.png")
        };
        Grid.SetColumn(imgEye, 1);

        stackPassword = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Children = { Password, imgEye }
        };
        Grid.SetColumnSpan(stackPassword, 2);

        gridXXX = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)
            }
        };
        gridXXX.Add(stackPassword);

        PasswordError = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };
        PasswordError.SetDynamicResource(Label.TextColorProperty, "ErrorColor");

        gridYYY = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition(new GridLength(10, GridUnitType.Star)),
                new RowDefinition(new GridLength(10, GridUnitType.Star)),
                new RowDefinition(new GridLength(15, GridUnitType.Star)),
                new RowDefinition(new GridLength(10, GridUnitType.Star)),
                new RowDefinition(new GridLength(15, GridUnitType.Star)),
                new RowDefinition(new GridLength(10, GridUnitType.Star))
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(100, GridUnitType.Star))
            }
        };
        gridYYY.Add(lblEmail);
        gridYYY.Add(lblEmail2, 0, 1);
        gridYYY.Add(UserName, 0, 2);
        gridYYY.Add(lblPassword, 0, 3);
        gridYYY.Add(gridXXX, 0, 4);
        gridYYY.Add(PasswordError, 0, 5);

        scrollFrame2 = new ScrollView { Content = gridYYY };

        Frame2WinUI = new Frame
        {
            IsVisible = false,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Content = scrollFrame2
        };
        Grid.SetColumnSpan(Frame2WinUI, 2);
        mainGrid.Add(Frame2WinUI, 0, 3);

        //Frame 3 - location selection
        labelSelectLocationText = new Label
        {
            Text = "Please select the location where this POS is operating",
            FontSize = 28,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        NoCrpsText = new Label
        {
            Text = "Your account does not have access to any CRP/Refund Points in the state you have selected.  To change states, press QUIT and restart the application. ",
            IsVisible = false,
            LineBreakMode = LineBreakMode.WordWrap,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        listParticipants = new CollectionView { SelectionMode = SelectionMode.Single };
        listParticipants.SetBinding(ItemsView.ItemsSourceProperty, "Participants");
        listParticipants.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedParticipant", BindingMode.TwoWay);
        listParticipants.SelectionChanged += listParticipants_SelectionChanged;
        tempFramename = new DataTemplate(new ParticipantTemplate().LoadDataTemplate);
        listParticipants.ItemTemplate = tempFramename;

        DRContactUsView = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        gridFrame3 = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(10, GridUnitType.Star)),
                new RowDefinition(new GridLength(50, GridUnitType.Star)),
                new RowDefinition(new GridLength(10, GridUnitType.Star))
            }
        };
        gridFrame3.Add(labelSelectLocationText);
        gridFrame3.Add(NoCrpsText, 0, 1);
        gridFrame3.Add(listParticipants, 0, 1);
        gridFrame3.Add(DRContactUsView, 0, 2);

        Frame3 = new Frame { Content = gridFrame3 };
        Grid.SetColumnSpan(Frame3, 2);
        mainGrid.Add(Frame3, 0, 3);

        //Frame 4 - progress
        lblProgressMessage1 = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        Grid.SetRowSpan(lblProgressMessage1, 2);

        lblProgressMessage2 = new Label
        {
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };

        lblProgressMessage3 = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };

        gridFrame4 = new Grid();
        for (int i = 0; i < 6; i++)
            gridFrame4.RowDefinitions.Add(new RowDefinition(new GridLength(25, GridUnitType.Star)));
        gridFrame4.Add(lblProgressMessage1, 0, 1);
        gridFrame4.Add(lblProgressMessage2, 0, 3);
        gridFrame4.Add(lblProgressMessage3, 0, 5);

        Frame4 = new Frame { Content = gridFrame4 };
        Grid.SetColumnSpan(Frame4, 2);
        mainGrid.Add(Frame4, 0, 3);

        //Navigation buttons
        btnQuit = new Button
        {
            Text = "Quit",
            TextColor = Colors.White,
            IsEnabled = true
        };
        btnQuit.SetDynamicResource(VisualElement.BackgroundColorProperty, "ErrorColor");
        btnQuit.Clicked += btnQuit_Clicked;
        mainGrid.Add(btnQuit, 0, 4);

        btnContinue = new Button
        {
            Text = "Continue",
            TextColor = Colors.White,
            IsEnabled = false
        };
        btnContinue.SetDynamicResource(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor");
        btnContinue.Clicked += btnContinue_Clicked;
        mainGrid.Add(btnContinue, 1, 4);

        Content = mainGrid;
    }

    private void SetOpenExternalResource()
    {
    }
    private void CreateManualRegistration()
    {
    }

    public void agreeswitch_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        //Ensure agreed - increment counter
        if (agreeswitch.IsChecked)
        {
            btnContinue.IsEnabled = true;
            vmDR.IncrementDisplayCount = 1;
        }
        else
        {
            btnContinue.IsEnabled = false;
            if (vmDR.DisplayCounter > 1)
                vmDR.IncrementDisplayCount = -1;


        }
    }

    public async void btnContinue_Clicked(object sender, EventArgs e)
    {
        // TIMING LOG: User clicked Continue to advance to next screen
        DeviceRegistrationPerformanceLogger.LogNavigation("User clicked Continue button");

        string strErrorMessage = "Error Occured in btnContinue_Clicked.";
        vmDR.LeftButtonText = "Quit";
        vmDR.RightButtonText = "Continue";
        if (agreeswitch.IsChecked)
        {



            if (vmDR != null & vmDR.IncrementDisplayCounter == true)
            {
                vmDR.IncrementDisplayCount = 1;
                if (vmDR.DisplayCounter == 2)
                {
                    //Move to the next page to do the email and password
                    //Hide left-hand menu
                    gridLeftNav.IsVisible = false;

                    //Move to Email/Password
                    //Display 1
                    img1a.IsVisible = false;
                    img2.IsVisible = false;
                    img3a.IsVisible = false;
                    img4.IsVisible = false;
                    img5a.IsVisible = false;


                    img1a.IsVisible = false;
                    img2a.IsVisible = false;
                    img3.IsVisible = false;
                    img4a.IsVisible = false;
                    img5.IsVisible = false;
                    SetOpenExternalResource();

                    if (Device.RuntimePlatform == "Android")
                    {

                    }
                    else if (Device.RuntimePlatform == "iOS")
                    {

                    }
                    else
                    {
                        listParticipants.IsVisible = false;
                    }

                }
                else if (vmDR.DisplayCounter == 3)
                {

                    Frame2.IsVisible = false;
                    Frame2iOS.IsVisible = false;
                    scrollFrame2New.IsVisible = false;
                    Frame2WinUI.IsVisible = false;
                    scrollFrame2.IsVisible = false;

                    //Display 2 - Email/Password
                    CreateManualRegistration();

                    img1a.IsVisible = false;
                    img2.IsVisible = false;
                    img3a.IsVisible = false;
                    img4.IsVisible = false;
                    img5a.IsVisible = false;


                    img1a.IsVisible = false;
                    img2a.IsVisible = false;
                    img3.IsVisible = false;
                    img4a.IsVisible = false;
                    img5.IsVisible = false;

                    if (!string.IsNullOrEmpty(vmDR.AccessToken))
                    {
                        //For existing registration, leave the user in the same page to select a participant from their pool
                        btnContinue.IsEnabled = false;
                        btnQuit.IsEnabled = false;
                        Frame3.IsVisible = true;
                        gridFrame3.IsVisible = true;
                        labelSelectLocationText.IsVisible = true;
                        NoCrpsText.IsVisible = true;
                        listParticipants.IsVisible = true;


                    }
                    else
                {
                        try
                        {
                            // TIMING LOG: Track Frame4 (submitting) display and processing
                            DeviceRegistrationPerformanceLogger.LogFrame4Display();

                            Frame2.IsVisible = false;
                            Frame2iOS.IsVisible = false;
                            scrollFrame2New.IsVisible = false;
                            Frame2WinUI.IsVisible = false;
                            scrollFrame2.IsVisible = false;
                            Frame3.IsVisible = false;
                            Frame4.IsVisible = true;
                            gridFrame4.IsVisible = true;
                            lblProgressMessage1.Text = "Processing...please wait";
                            lblProgressMessage2.Text = "";
                            lblProgressMessage3.Text = "";

                            btnContinue.IsEnabled = false;
                            btnQuit.IsEnabled = false;

                            //Registration query for emailAddress/password

                            // PerfLog: start
                            string phase = "PROD-INSTALLATION-AUTHENTICATE";
                            string aspect = "AUTH";

                            // TIMING: Step 1 - Report start
                            DeviceRegistrationPerformanceLogger.Log("STEP 1: ReportStartAsync");
                            await _jsService.ReportStartAsync(phase, aspect, "INSTALLATION", null, "{}");

                            try
                            {

                                vmDR.EmailAddress = 
                                    Regex.Replace(UserName.Text.Trim(), @"\s+", " ");
                                vmDR.EmailAddress = vmDR.EmailAddress.Replace(" ", "");
                                vmDR.Password = 
                                    Password.Text;

                                vmDR.JsAccessTokenExists = true;


                                //PerfLog: success
                                string additionalContext2 = JsonConvert.SerializeObject(new
                                {
                                    userName = vmDR.EmailAddress,
                                    registrationType = "Microsoft",
                                    jsAccessTokenExists = vmDR.JsAccessTokenExists,
                                    env = Preferences.Get(StringConstants.TargetEnv, ""),
                                });
                                string phase2 = "PROD-INSTALLATION-AUTHENTICATE";
                                string aspect2 = "AUTH";

                                await _jsService.ReportSuccessAsync(phase2, aspect2, "INSTALLATION", null, additionalContext2);



                                if (vmDR.JsAccessTokenExists == false && vmDR.AccessToken != null)
                                {
                                    Log.Warning("Failed to retrieve Microsoft token and existing token is not null.");
                                    Preferences.Set(StringConstants.MicrosoftToken, "");
                                    //Continue as normal

                                }
                                else
                                {
                                    Preferences.Set(StringConstants.MicrosoftToken, vmDR.AccessToken);
                                }

                                _endpointUrl = Constants.Constants.EndpointBaseUrlEnv1;



                                GetCRPs();
                            }
                        catch (Exception ex)
                            {
                                //Log the exception
                                Sentry.SentrySdk.CaptureException(ex);  
                                strErrorMessage = "Installation failed to get CRP's for the provided credentials.  A support ticket has been raised.";
                                DisplayMessage(strErrorMessage);

                                //PerfLog: failure
                                string additionalContext = JsonConvert.SerializeObject(new
                                {
                                    Error = ex,
                                    env = Preferences.Get(StringConstants.TargetEnv, ""),


                                });
                                string phase3 = "PROD-INSTALLATION-AUTHENTICATE";
                                string aspect3 = "AUTH";
                                await _jsService.ReportFailureAsync(phase3, aspect3, "INSTALLATION", null, additionalContext);
                            }

                        }
                        catch (Exception ex)
                        {
                            Sentry.SentrySdk.CaptureException(ex);
                            strErrorMessage = "Registration process failed.  Error Code: 230.";
                            DisplayMessage(strErrorMessage);
                            return;
                        }



                    }
                }
                else if (vmDR.DisplayCounter == 1)
                {
                    // TIMING LOG: Track Frame1 display
                    DeviceRegistrationPerformanceLogger.LogFrame1Display();

                    //Safely rerun the participant loading process if they do repeat a step
                    vmDR.RightButtonText = "CRP/Refund POINTS ";
                    img1a.IsVisible = true;
                    img2.IsVisible = true;
                    img3a.IsVisible = true;
                    img4.IsVisible = true;
                    img5a.IsVisible = true;


                    img1a.IsVisible = false;
                    img2a.IsVisible = false;
                    img3.IsVisible = false;
                    img4a.IsVisible = false;
                    img5.IsVisible = false;

                    //Display 1 - Terms
                    Frame1.IsVisible = true;
                    Frame2.IsVisible = true;
                    Frame2iOS.IsVisible = true;
                    scrollFrame2New.IsVisible = true;
                    Frame2WinUI.IsVisible = true;
                    scrollFrame2.IsVisible = true;

                    //Hide the site information
                    Frame3.IsVisible = false;
                    Frame4.IsVisible = false;

                    await StartListenerAsync();

                    // TIMING LOG: Track when StartListenerAsync completes
                    DeviceRegistrationPerformanceLogger.Log("StartListenerAsync completed");

                    DeviceRegistrationPerformanceLogger.LogEvent("Calling OnButtonClicked at " + DateTime.Now);

                    DeviceRegistrationPerformanceLogger.Log("OnButtonClicked called (async)");

                    vmDR.NextStep("POS ENROLMENT", "","");

#if WINDOWS

                    KioskMode();
#endif
                }
            }

        }
        else
        {
            DisplayMessage("You must accept terms before you can continue.  Press OK to resume the Installation process.");
        }



    }

    public void btnQuit_Clicked(object sender, EventArgs e)
    {
        vmDR.LeftButtonText = "Quit";
        vmDR.RightButtonText = "Continue";
        btnNavRequested = true;
        vmDR.DisplayCounter = GetPreviousDisplayCount();
        DisplayMessage("TODO: - QUIT");
    }

    public async void listParticipants_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

#if IOS 
        jsExampleWebView.Source = "http://localhost:" + ListeningPort + "/indexBlank.html";
#endif
        if (Device.RuntimePlatform == "Android")
        {
#if ANDROID

            Frame2.IsVisible = false;
            Frame2WinUI.IsVisible = false;
            scrollFrame2.IsVisible = false;

            var source = new HtmlWebViewSource();
            source.Html = @"
<html>
    <body style='background-color:transparent; margin: 0; padding: 0;'></body>
</html>";
            ((BELVADOR.App.Views.DeviceRegistration.HybridWebView)jsExampleWebView).ReloadWithSource(source);

            await Task.Delay(5);
#endif
        }
        else if (Device.RuntimePlatform == "iOS")
        {
#if IOS

            Frame2.IsVisible = false;
            Frame2WinUI.IsVisible = false;
            scrollFrame2.IsVisible = false;

            var source = new HtmlWebViewSource();
            source.Html = @"
<html>
    <body style='background-color:transparent; margin: 0; padding: 0;'></body>
</html>";
            ((BELVADOR.App.Views.DeviceRegistration.HybridWebView)jsExampleWebView).ReloadWithSource(source);

            await Task.Delay(5);
#endif
        }
        else
        {
            Frame2.IsVisible = false;
            Frame2iOS.IsVisible = false;
            scrollFrame2New.IsVisible = false;
        }
        //Ensure a CRP is selected even if the user doesn't perform a selection action
        vmDR.SelectedParticipant = (Participant)e.CurrentSelection.FirstOrDefault();
        EnsureCrpSource(vmDR.SelectedParticipant);
    }

    public void Password_TextChanged_1(object sender, TextChangedEventArgs e)
    {


        if (UserName.Text == "SystemTest")
        {
            btnContinue.IsEnabled = true;
        }
        else
        {
            if (!string.IsNullOrEmpty(Password.Text) && !string.IsNullOrEmpty(UserName.Text))
            {
                btnContinue.IsEnabled = true;
            }
            else
                btnContinue.IsEnabled = false;
        }
    }



    public async Task<string> GetExistingScreenCollectionNumber(string deviceRegId, string accessToken)
    {
        try
        {

            var rootUrl = VisitorServiceRootUrl.EndpointBaseUrlMicrosoft;
            string strUrl = $"{rootUrl}/GetExistingScreenCollectionNumber/{deviceRegId}/{accessToken}";

            var res = _httpService.SendGetRequestAsync(strUrl);

            //Convert response to JSON object
            var objScreenCollectionNumber = res == null ? "" : JsonConvert.DeserializeObject<string>(res.Result);


            //PROD-INSTALLATION-GETEXISTINGCOLLECTIONNUMBER	INSTALLATION	true
            string additionalContextSuccess11 = JsonConvert.SerializeObject(new
            {
                objScreenCollectionNumber
            });
            await _jsService.ReportSuccessAsync("PROD-INSTALLATION-GETEXISTINGCOLLECTIONNUMBER", "INSTALLATION", "INSTALLATION", null, additionalContextSuccess11);

            return objScreenCollectionNumber;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "GetExistingScreenCollectionNumber - Fatal error operation terminating");
            //Send log
            string additionalContextError11 = JsonConvert.SerializeObject(new
            {
                ExMessage = ex.Message,
                ExStackTrace = ex.StackTrace
            });
            await _jsService.ReportFailureAsync("PROD-INSTALLATION-GETEXISTINGCOLLECTIONNUMBER", "INSTALLATION", "INSTALLATION", null, additionalContextError11);
            return string.Empty;
        }
    }

    public async Task ProdInstallationSelectionSuccess()
    {
        string additionalContextSuccess2 = JsonConvert.SerializeObject(new
        {
            participantSelected = vmDR.SelectedParticipant,
            collectionId = vmDR.SelectedParticipant.ExternalReference,

        });

        await _jsService.ReportSuccessAsync("PROD-INSTALLATION-SELECTION", "INSTALLATION", "INSTALLATION", null, additionalContextSuccess2);

    }

    public async Task<string> RegisterDeviceSimplified()
    {
        try
        {

            regPayload.ScreenCollectionNumber = vmDR.SelectedParticipant.ExternalReference;

            regPayload.FirstName = UserName.Text;
            regPayload.SurName = UserName.Text;

            var env = Constants.Constants.EndpointBaseUrlEnv1;
            string phase1316 = "PROD-INSTALLATION-SELECTION";
            string aspect1316 = "INSTALLATION";

            string additionalContextSuccess3 = JsonConvert.SerializeObject(new
            {
                regPayload
            });
            await _jsService.ReportSuccessAsync(phase1316, aspect1316, aspect1316, null, additionalContextSuccess3);



            Frame3.IsVisible = false;

            Frame4.IsVisible = true;
            gridFrame4.IsVisible = true;
            lblProgressMessage1.Text = "Processing...please wait";
            lblProgressMessage2.Text = "";
            lblProgressMessage3.Text = "";


            //Post to the SP server
            var rootUrl = VisitorServiceRootUrl.EndpointBaseUrlPrivate;
            string strUrl = $"{rootUrl}/RegisterLucidPOSDevice";


            var response = new RegisterDeviceResponse();

            var regPayloadAsString = JsonConvert.SerializeObject(regPayload);
            var res = _httpService.SendPostRequestAsync(strUrl, regPayloadAsString);
            if (res == null)
            {
                await Task.Delay(5000);
            }

            response = res == null ? null : JsonConvert.DeserializeObject<RegisterDeviceResponse>(res.Result);
            if (response != null && !string.IsNullOrEmpty(response.DeviceId))
            {
                //PROD-INSTALLATION-REGISTERLUCIDPOSDEVICE	PROD	INSTALLATION	true
                string successEventName = "PROD-INSTALLATION-REGISTERLUCIDPOSDEVICE";
                string additionalContextSuccess4 = JsonConvert.SerializeObject(new
                {
                    ResponseMsg = "response.DeviceId is not null.  Response returned OK.",
                    actionName = "RegisterDeviceSimplified"
                });
                await _jsService.ReportSuccessAsync(successEventName, "INSTALLATION", "INSTALLATION", null, additionalContextSuccess4);

            }

            registerDeviceResponse = response;

            if (res == null || response == null || string.IsNullOrEmpty(response.DeviceId))


            {
                isRegistrationComplete = false;
                //PROD-INSTALLATION-REGISTERLUCIDPOSDEVICE	PROD	INSTALLATION	FALSE
                string additionalContextSuccess5 = JsonConvert.SerializeObject(new
                {
                    ResponseMsg = "res is null OR collectionId == 203." + res + " / " + collectionId,
                    env,
                    actionName = "RegisterDeviceSimplified"

                });

                string successEventName = "PROD-INSTALLATION-REGISTERLUCIDPOSDEVICE";
                await _jsService.ReportSuccessAsync(successEventName, "INSTALLATION", "INSTALLATION", null, additionalContextSuccess5);
                return string.Empty;

            }
            else
            {
                isRegistrationComplete = true;

                string phase131616 = "PROD-INSTALLATION-REGISTRATION";
                string aspect131616 = "INSTALLATION";

                string additionalContextSuccess6 = JsonConvert.SerializeObject(new
                {
                    env = env,
                    actionName = "RegisterDeviceSimplified"
                });
                await _jsService.ReportSuccessAsync(phase131616, aspect131616, aspect1316, null, additionalContextSuccess6);


                isRegistrationComplete = await GetAllSystemParams(deviceId: response.DeviceId);
                if (!isRegistrationComplete)
                    return string.Empty;

                var xSystemSettings = devSettings.UpdateSystemSettings(response, vmDR.SelectedParticipant);
                mSystemSettingsDB.DeleteAll<SystemSettings>();
                mSystemSettingsDB.Insert(xSystemSettings);

                //PROD-INSTALLATION-REGISTRATIONTABLE	PROD	INSTALLATION	true
                string additionalContextSuccess7 = JsonConvert.SerializeObject(new
                {
                    xSystemSettings,
                    env = env,
                    actionName = "RegisterDeviceSimplified"

                });
                await _jsService.ReportSuccessAsync(phase131616, aspect131616, aspect1316, xSystemSettings.StandardCarouselDuration, additionalContextSuccess7);
            }

            strResult = "1";
            vmDR.DisplayCounter = 3;
            img1a.IsVisible = false;
            img2.IsVisible = false;
            img3a.IsVisible = false;
            img4.IsVisible = false;
            img5a.IsVisible = false;


            img1a.IsVisible = false;
            img2a.IsVisible = false;
            img3.IsVisible = false;
            img4a.IsVisible = false;
            img5.IsVisible = false;


            return strResult;
        }
        catch (Exception ex)
        {
            //PROD-INSTALLATION-REGISTERLUCIDPOSDEVICE	PROD	INSTALLATION	FALSE
            var env = Constants.Constants.EndpointBaseUrlMicrosoft;
            string phase131616 = "PROD-INSTALLATION-REGISTRATION";
            string aspect131616 = "INSTALLATION";

            string additionalContextSuccess8 = JsonConvert.SerializeObject(new
            {
                ResponseMsg = "res is null OR collectionId == 203." + ex,
                env = env,
                actionName = "RegisterDeviceSimplified"

            });
            await _jsService.ReportSuccessAsync(phase131616, aspect131616, aspect131616, "FALSE", additionalContextSuccess8);

            //PROD-INSTALLATION-REGISTRATIONTABLE	PROD	INSTALLATION	FALSE
            string additionalContextSuccess9 = JsonConvert.SerializeObject(new
            {
                ResponseMsg = "res is null OR collectionId == 203." + ex,
                env = env,
                actionName = "RegisterDeviceSimplified"

            });
            await _jsService.ReportSuccessAsync(phase131616, aspect131616, aspect131616, "FALSE", additionalContextSuccess9);

            Log.Error(ex, "RegisterDeviceSimplified - Fatal error operation terminating");
            //Send log
            string additionalContextError12 = JsonConvert.SerializeObject(new
            {
                ExMessage = ex.Message,
                ExStackTrace = ex.StackTrace,
                VmScreenCollectionNumber = vmDR.SelectedParticipant?.ExternalReference

            });
            await _jsService.ReportFailureAsync("PROD-INSTALLATION-REGISTERLUCIDPOSDEVICE", "INSTALLATION", "INSTALLATION", null, additionalContextError12);
            return string.Empty;

        }

        }

        /// <summary>
        /// Determines whether a given string contains XML content.
        /// </summary>
        /// <param name="input">The string to check.</param>
        /// <returns>
        /// <c>true</c> if the string contains XML content (based on starting with '&lt;'), 
        /// <c>false</c> if the string does not contain XML content or if the input is null or empty.
        /// </returns>
        /// <remarks>
        /// This method performs a simple check by trimming whitespace and verifying if the string starts with an XML tag (&lt;).
        /// It does not parse the string for valid XML syntax.
        /// </remarks>
        bool IsXmlString(string input)
        {
            // Quick check: does it start with '<' after trimming whitespace?
            return !string.IsNullOrEmpty(input) && input.TrimStart().StartsWith("<");
        }


        public JsServices? JsServices;

        public async void GetCRPs()
        {

            await StartListenerAsync();

            string strErrorMessage = "Error Occured in GetCRPs.";
            List<Participant> xParticipants = [];
            vmDR.RightButtonText = "Submitting";
            vmDR.LeftButtonText = "";
            lblProgressMessage1.Text = "Processing...please wait";
            lblProgressMessage2.Text = "";
            lblProgressMessage3.Text = "";
            try
            {
                if (!string.IsNullOrEmpty(_jsService.AccessToken) | vmDR.JsAccessTokenExists == false)
                {
                    Log.Warning("Access token is null but proceeding.");
                    Preferences.Set(StringConstants.MicrosoftToken, "");
                    //Carry on as normal.  For testing in prod before we have a prod tenant id, we use fall back procedures.

                    string jsonResult;

                    var multipleEnvironment = Configure(StringHelper.stateId!, StringHelper.siteId!, StringHelper.appSettingFile!);

                    if (multipleEnvironment)
                        jsonResult = await _httpService.SendGetRequestAsync($"{_endpointUrl}/API/registration/GetCrps?accesstoken=" + accessToken);
                    else
                        jsonResult = await _httpService.SendGetRequestAsync($"{_endpointUrl}/registration/GetCrps?accesstoken=" + accessToken);

                    if (!String.IsNullOrEmpty(jsonResult) && !jsonResult.Contains("IsSuccessful") && !IsXmlString(jsonResult))
                    {
                        //Get the partners and match the participants based on Id
                        RegistrationPartner regPartners = new RegistrationPartner();

                        if (jsonResult != null)
                        {
                            try
                            {
                                var partnersResult = await _httpService.SendGetRequestAsync($"{_endpointUrl}/POS/registration/GetPartners?accesstoken=" + accessToken);
                                regPartners = string.IsNullOrEmpty(partnersResult)
                                    ? null
                                    : JsonConvert.DeserializeObject<RegistrationPartner>(partnersResult);

                                Log.Information("js response to http: {0}", regPartners);

                                var env = Constants.Constants.EndpointBaseUrlEnv1;
                                string additionalContextSuccess10 = JsonConvert.SerializeObject(new
                                {
                                    regPartners,
                                    env = env,
                                    actionName = "GetCRPs",
                                    context = "Get partners from " + _endpointUrl + "/API/registration/GetPartners?accesstoken="

                                });
                                await _jsService.ReportSuccessAsync("GETPARTNERS", "POS", "POS", null, additionalContextSuccess10);

                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, "DeviceRegistration61 - Get partners from endpoint.");
                                //Send log
                                var env = Constants.Constants.EndpointBaseUrlEnv1;
                                string additionalContextError13 = JsonConvert.SerializeObject(new
                                {
                                    ExMessage = ex.Message,
                                    ExStackTrace = ex.StackTrace,
                                    env = env,
                                    actionName = "GetCRPs",
                                    context = "Get partners from " + _endpointUrl + "/API/registration/GetPartners?accesstoken="

                                });
                                await _jsService.ReportFailureAsync("PROD-INSTALLATION-GETCRPS", "INSTALLATION", "INSTALLATION", null, additionalContextError13);
                            }
                        }

                        dynamic jsonParsed = string.IsNullOrEmpty(jsonResult)
                            ? null
                            : JsonConvert.DeserializeObject<dynamic>(jsonResult);

                        if (jsonParsed != null)
                        {
                            for (int i = 0; i < jsonParsed.Count; i++)
                            {
                                try
                                {
                                    var participant = new Participant
                                    {
                                        ScreenCollectionNumber = jsonParsed[i].ExternalReference,
                                        ScreenNumber = jsonParsed[i].ScreenNumber,
                                        ParticipantId = jsonParsed[i].ParticipantId,
                                        ScreenId = jsonParsed[i].ScreenId,
                                        ExternalReference = jsonParsed[i].ExternalReference,
                                        DisplayName = jsonParsed[i].DisplayName,
                                        CollectionId = jsonParsed[i].CollectionId
                                    };

                                    xParticipants.Add(participant);

                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex, "DeviceRegistration61 - Process JSON returned from GetCrps.");
                                    //Send log
                                    var env = Constants.Constants.EndpointBaseUrlEnv1;
                                    string additionalContextError14 = JsonConvert.SerializeObject(new
                                    {
                                        ExMessage = ex.Message,
                                        ExStackTrace = ex.StackTrace,
                                        env = env,
                                        actionName = "GetCRPs",
                                        context = "Process JSON returned from GetCrps. ( /API/registration/GetCrps )"


                                    });
                                    await _jsService.ReportFailureAsync("PROD-INSTALLATION-GETCRPS", "INSTALLATION", "INSTALLATION", null, additionalContextError14);
                                }

                            }

                            var env2 = Constants.Constants.EndpointBaseUrlEnv1;
                            string additionalContextSuccess11 = JsonConvert.SerializeObject(new
                            {
                                xParticipants,
                                env = env2,
                                actionName = "GetCRPs",
                                context = "Process JSON returned from GetCrps. (" + $"{_endpointUrl}/API/registration/GetCrps" + ")"

                            });
                            await _jsService.ReportSuccessAsync("PROD-INSTALLATION-GETCRPS", "INSTALLATION", "INSTALLATION", null, additionalContextSuccess11);

                        }


                        for (int i = 0; i < xParticipants.Count; i++)
                        {
                            var participant = regPartners?.Partners?.FirstOrDefault(x => x.Id == xParticipants[i].ExternalReference);
                            if (participant != null)
                            {
                                xParticipants[i].CollectionId = participant.CollectionId;
                            }

                        }

                        //if string.InNullOrEmpty = 0 participants then do not starte devicereg.

                        if (xParticipants.Count == 0)
                        {
                            btnContinue.IsEnabled = false;
                            btnQuit.IsEnabled = false;
                            vmDR.JsAccessTokenExists = false;

                            strErrorMessage = "You have no CRP's or refund points available to collect in the state you have selected running this version.  Either continue with the exit button or select a different enrolment file for another state to collect for that state.     Contact your store manager for advice if you believe there should be CRP/Refund points available to collect.";
                            await vmDR.NoCRPForEnrolmentFileSelected(betaMessage: strErrorMessage);
                            return;
                        }
                        else if (xParticipants.Count == 1)
                        {
                            await StartListenerAsync();




                            jsExampleWebView.IsVisible = true;
                            vmDR.DisplayCounter = 2;
                            btnNavRequested = false;

                            vmDR.Participants = xParticipants;
                            vmDR.SelectedParticipant = vmDR.Participants.FirstOrDefault();


                            img1a.IsVisible = false;
                            img2.IsVisible = false;
                            img3a.IsVisible = false;
                            img4.IsVisible = false;
                            img5.IsVisible = false;


                            btnContinue.IsEnabled = true;
                            btnQuit.IsEnabled = true;
                            Frame1.IsVisible = false;
                            Frame2.IsVisible = false;
                            Frame2iOS.IsVisible = false;
                            scrollFrame2.IsVisible = false;
                            scrollFrame2New.IsVisible = false;
                            Frame2WinUI.IsVisible = false;
                            Frame3.IsVisible = false;
                            Frame4.IsVisible = false;

                            return;
                        }
                        else
                        {
                            await StartListenerAsync();



                            jsExampleWebView.IsVisible = true;

                            vmDR.DisplayCounter = 2;
                            btnNavRequested = false;

                            img1a.IsVisible = false;
                            img2.IsVisible = false;
                            img3a.IsVisible = false;
                            img4.IsVisible = false;
                            img5.IsVisible = false;


                            btnContinue.IsEnabled = true;
                            btnQuit.IsEnabled = true;
                            Frame1.IsVisible = false;
                            Frame2.IsVisible = false;
                            Frame2iOS.IsVisible = false;
                            scrollFrame2.IsVisible = false;
                            scrollFrame2New.IsVisible = false;
                            Frame2WinUI.IsVisible = false;
                            Frame3.IsVisible = false;
                            Frame4.IsVisible = false;

                            vmDR.Participants = xParticipants;
                            vmDR.SelectedParticipant = vmDR.Participants.FirstOrDefault();

                            return;
                        }

                    }
                    else
                    {

                        btnContinue.IsEnabled = false;
                        btnQuit.IsEnabled = false;
                        Frame4.IsVisible = true;
                        gridFrame4.IsVisible = true;
                        lblProgressMessage1.Text = "You have no CRP's or refund points available to collect in the state you have selected running this version.  Press EXIT to quit this version of UHH.  Contact your store manager for advice if you believe there should be CRP/Refund points available to collect.";
                        lblProgressMessage2.Text = "";
                        lblProgressMessage3.Text = "";
                        vmDR.JsAccessTokenExists = false;

                        //TIMING LOG: Track NoCRP paths to Frame4
                        DeviceRegistrationPerformanceLogger.LogNoCRPDisplay();

                        var env = Constants.Constants.EndpointBaseUrlEnv1;
                        string additionalContextSuccess12 = JsonConvert.SerializeObject(new
                        {
                            ResponseMsg = "",
                            context = "GetCRPs is null. ( " + $"{_endpointUrl}/API/registration/GetCrps" + ")",
                            env = env,
                            actionName = "GetCRPs"
                        });
                        await _jsService.ReportFailureAsync("PROD-INSTALLATION-GETCRPS", "INSTALLATION", "INSTALLATION", null, additionalContextSuccess12);

                    }
                    Log.Warning(_jsService.SecurityAuditManual);

                }
                else
                {
                    Log.Warning("Access token is null but proceeding.");
                    Preferences.Set(StringConstants.MicrosoftToken, "");
                    btnContinue.IsEnabled = false;
                    btnQuit.IsEnabled = false;
                    Frame4.IsVisible = true;
                    gridFrame4.IsVisible = true;
                    lblProgressMessage1.Text = "You have no CRP's or refund points to collect.  Press EXIT to quit this version of UHH.  Installation did not work as expected - please work with the Store Manager to collect the CRP's or refund points.     Contact your store manager for advice if you believe there should be CRP/Refund points available to collect.";
                    lblProgressMessage2.Text = "";
                    lblProgressMessage3.Text = "";
                    vmDR.JsAccessTokenExists = false;

                    //TIMING LOG: Track NoCRP paths to Frame4
                    DeviceRegistrationPerformanceLogger.LogNoCRPDisplay();

                    var env = Constants.Constants.EndpointBaseUrlEnv1;
                    string additionalContextSuccess13 = JsonConvert.SerializeObject(new
                    {
                        ResponseMsg = "",
                        context = "JS AccessToken is Null:" + $"{_endpointUrl}/API/registration/GetCrps",
                        env = env,
                        actionName = "GetCRPs"

                    });
                    await _jsService.ReportFailureAsync("PROD-INSTALLATION-GETCRPS", "INSTALLATION", "INSTALLATION", null, additionalContextSuccess13);

                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, "DeviceRegistration61 - Unable to get CRP's from endpoint.");
                //Send log
                var env = Constants.Constants.EndpointBaseUrlEnv1;
                string additionalContextError15 = JsonConvert.SerializeObject(new
                {
                    ExMessage = ex.Message,
                    ExStackTrace = ex.StackTrace,
                    env = env,
                    actionName = "GetCRPs"

                });
                await _jsService.ReportFailureAsync("PROD-INSTALLATION-GETCRPS", "INSTALLATION", "INSTALLATION", null, additionalContextError15);

                strErrorMessage = "Installation failed to get CRP's for the provided credentials.  A support ticket has been raised.";
                DisplayMessage(strErrorMessage);
                return;

            }

        }

    #region Implementation of US1898

    public async Task<POSCODEOUT> IsAccessTokenExpired(string accesstoken)
    {
        try
        {

            // PerfLog: start
            await _jsService.ReportStartAsync("PROD-INSTALLATION-ISTOKENEXPIRED", "INSTALLATION", "INSTALLATION", null, "{}");

            string strUrl = VisitorServiceRootUrl.EndpointBaseUrlMicrosoft + "/IsTokenExpired?jwt=" + Preferences.Get(StringConstants.MicrosoftToken, null);
            var res = _httpService.SendGetRequestAsync(strUrl);

            //https://<endpoint url>/IsTokenExpired?jwt=<token being checked>

            //Convert response to JSON object
            var objCode = res == null ? new("99") : JsonConvert.DeserializeObject<POSCODEOUT>(res.Result);



            //PROD-INSTALLATION-ISTOKENEXPIRED	PROD	INSTALLATION	true
            string additionalContextSuccess14 = JsonConvert.SerializeObject(new
            {
                objCode
            });
            await _jsService.ReportSuccessAsync("PROD-INSTALLATION-ISTOKENEXPIRED", "INSTALLATION", "INSTALLATION", null, additionalContextSuccess14);


            if (objCode.Code == "0")
            {
                Log.Information(
                    "AccessToken is expired getting a new one. This was being called as part of US3689 and was commented out during US3689 as part of the ValidateIamLogin method here. ");

            }
            else
            {
                Log.Information("AccessToken is valid.");
            }

            return objCode;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "IsAccessTokenExpired - Fatal error operation terminating");
            //Send log
            string additionalContextError14 = JsonConvert.SerializeObject(new
            {
                ExMessage = ex.Message,
                ExStackTrace = ex.StackTrace

            });
            await _jsService.ReportFailureAsync("PROD-INSTALLATION-ISTOKENEXPIRED", "INSTALLATION", "INSTALLATION", null, additionalContextError14);
            return new POSCODEOUT("99");

        }

        }


        #endregion

        #region GetAllSystemParams  - US2979

        /// <summary>
        /// Retrieve all the Endpoint side settings on installation/finalisation of an installation
        /// </summary>
        /// <returns>True for sucess, False for Failure</returns>
        public async Task<bool> GetAllSystemParams(string deviceId)
        {
            try
            {

                string strParamUrl;
                bool multipleEnvironment = Configure(StringHelper.stateId!, StringHelper.siteId!, StringHelper.appSettingFile!);

                if (multipleEnvironment)
                    strParamUrl = $"{VisitorServiceRootUrl.EndpointBaseUrlEnv1}/API/Params/GetAllSystemParams?deviceId=" +
                                              deviceId; //For DEV Machines
                else
                    strParamUrl = $"{VisitorServiceRootUrl.EndpointBaseUrlEnv1}/Params/GetAllSystemParams?deviceId=" +
                                              deviceId; //For Installation

                var res = _httpService.SendGetRequestAsync(strParamUrl);

                //Convert response to JSON object
                var objEndpoint = res == null
                    ? new()
                    : JsonConvert.DeserializeObject<EndpointSide>(res.Result);


                if (objEndpoint == null || objEndpoint.ErrMsg == null || objEndpoint.ErrMsg == -1)
                {
                    var env = Constants.Constants.EndpointBaseUrlEnv1;

                    string additionalContextSuccess15 = JsonConvert.SerializeObject(new
                    {
                        objEndpoint,
                        env = env,
                        actionName = "GetAllSystemParams",
                        msg = "objEndpoint == null || objEndpoint.ErrMsg == null || objEndpoint.ErrMsg == -1"

                    });
                    await _jsService.ReportSuccessAsync("PROD-INSTALLATION-GETALLSYSTEMPARAMS", "INSTALLATION", "INSTALLATION", null, additionalContextSuccess15);
                    return false;
                }

                if (objEndpoint.ErrMsg == 1)
                {
                    mLanguagesDB.DeleteAll<Languages>();
                    mImagePropertiesDB.DeleteAll<ImageProperties>();
                    mBannersDB.DeleteAll<Banners>();
                    mCountriesDB.DeleteAll<Countries>();
                    mHtmlPagesDB.DeleteAll<HtmlPages>();
                    mSurveyAnswersDB.DeleteAll<SurveyAnswers>();
                    mScreenSurveyCriteriaDB.DeleteAll<ScreenSurveyCriteria>();
                    mStandardTranslationsDB.DeleteAll<StandardTranslations>();
                    mSystemParamsDB.DeleteAll<SystemParams>();
                    mSurveyTranslationsDB.DeleteAll<SurveyTranslations>();
                    mSurveyQuestionsDB.DeleteAll<SurveyQuestions>();
                    mThemeColorsDB.DeleteAll<ThemeColors>();
                    mThemeFilesDB.DeleteAll<ThemeFiles>();

                    for (int i = 0; i < objEndpoint.Languages.Count; i++)
                    {
                        mLanguagesDB.Insert(objEndpoint.Languages[i]);
                    }

                    for (int i = 0; i < objEndpoint.ImageProperties.Count; i++)
                    {
                        mImagePropertiesDB.Insert(objEndpoint.ImageProperties[i]);
                    }

                    for (int i = 0; i < objEndpoint.Banners.Count; i++)
                    {
                        mBannersDB.Insert(objEndpoint.Banners[i]);
                    }

                    for (int i = 0; i < objEndpoint.Countries.Count; i++)
                    {
                        mCountriesDB.Insert(objEndpoint.Countries[i]);
                    }

                    for (int i = 0; i < objEndpoint.HtmlPages.Count; i++)
                    {
                        mHtmlPagesDB.Insert(objEndpoint.HtmlPages[i]);
                    }

                    for (int i = 0; i < objEndpoint.SurveyAnswers.Count; i++)
                    {
                        mSurveyAnswersDB.Insert(objEndpoint.SurveyAnswers[i]);
                    }
                    for (int i = 0; i < objEndpoint.ScreenSurveyCriteria.Count; i++)
                    {
                        mScreenSurveyCriteriaDB.Insert(objEndpoint.ScreenSurveyCriteria[i]);
                    }
                    for (int i = 0; i < objEndpoint.StandardTranslations.Count; i++)
                    {
                        mStandardTranslationsDB.Insert(objEndpoint.StandardTranslations[i]);
                    }
                    for (int i = 0; i < objEndpoint.SystemParams.Count; i++)
                    {
                        mSystemParamsDB.Insert(objEndpoint.SystemParams[i]);
                    }
                    for (int i = 0; i < objEndpoint.SurveyTranslations.Count; i++)
                    {
                        mSurveyTranslationsDB.Insert(objEndpoint.SurveyTranslations[i]);
                    }
                    for (int i = 0; i < objEndpoint.SurveyQuestions.Count; i++)
                    {
                        mSurveyQuestionsDB.Insert(objEndpoint.SurveyQuestions[i]);
                    }
                    for (int i = 0; i < objEndpoint.ThemeColors.Count; i++)
                    {
                        mThemeColorsDB.Insert(objEndpoint.ThemeColors[i]);
                    }
                    for (int i = 0; i < objEndpoint.ThemeFiles.Count; i++)
                    {
                        mThemeFilesDB.Insert(objEndpoint.ThemeFiles[i]);
                    }
                }




                //PROD-INSTALLATION-GETALLSYSTEMPARAMS	PROD	INSTALLATION	true
                var env2 = Constants.Constants.EndpointBaseUrlEnv1;
                string additionalContextSuccess16 = JsonConvert.SerializeObject(new
                {
                    objEndpoint,
                    env = env2,
                    actionName = "GetAllSystemParams"

                });
                await _jsService.ReportSuccessAsync("PROD-INSTALLATION-GETALLSYSTEMPARAMS", "INSTALLATION", "INSTALLATION", null, additionalContextSuccess16);
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "GetAllSystemParams - Fatal error operation terminating");
                //Send log
                string additionalContextError15 = JsonConvert.SerializeObject(new
                {
                    Message = ex.Message,
                    env = Preferences.Get(StringConstants.TargetEnv, null)

                });
                await _jsService.ReportFailureAsync("PROD-INSTALLATION-GETALLSYSTEMPARAMS", "INSTALLATION", "INSTALLATION", null, additionalContextError15);


                return false;

            }

            #endregion


        }
    }
