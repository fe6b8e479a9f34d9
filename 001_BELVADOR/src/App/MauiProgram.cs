using Append.Blazor.Printing;
using AsyncAwaitBestPractices.MVVM;
using BELVADOR.App.UI;
using BELVADOR.App.UI.Services;
using BELVADOR.App.Views.DeviceRegistration;
using BELVADOR.Services;
using CommunityToolkit.Maui;
using Microsoft.Extensions.Logging;
using Sentry;
using Sentry.Maui;
using MauiPopup;
using MauiPopup.Views;
using ZXing.Net.Maui.Controls;
using BELVADOR.Database;
#if WINDOWS
using static Microsoft.Maui.LifecycleEvents.WindowsLifecycle;
#endif
#if WINDOWS
using BELVADOR.App.UI.Handlers;
#endif
using System.Runtime.ExceptionServices;
#if WINDOWS
using Microsoft.UI.Xaml;
#endif
using BELVADOR.Setting;
#if WINDOWS
using WinRT.Interop;
#endif
#if WINDOWS
using Microsoft.UI.Win32;
#endif
using UnhandledExceptionEventArgs = System.UnhandledExceptionEventArgs;
using UnhandledExceptionEventHandler = System.UnhandledExceptionEventHandler;
#if WINDOWS
using WinUIApplication = Microsoft.UI.Xaml.Application;
#endif

namespace BELVADOR.App;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp(Action<MauiAppBuilder> registerPlatformSpecifics)
    {
        var builder = MauiApp.CreateBuilder();
        // The logger is created and started before the builder is configured, so
        // ServiceLocator.Logger is usable during startup.
        ServiceLocator.LogManager = new LoggingService();
        ServiceLocator.Logger = ServiceLocator.LogManager;
        ServiceLocator.Clock = NodaTime.SystemClock.Instance;
        ServiceLocator.LogManager.StartLogger();
        builder
            .UseMauiApp<App>()
            .UseBarcodeReader()
            .UseMauiCommunityToolkit()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
            })
            .ConfigureMauiHandlers(handlers =>
            {
#if WINDOWS
                handlers.AddHandler(typeof(Views.DeviceRegistration.HybridWebView), typeof(HybridWebViewHandler));
#endif
            })

        .UseSentry(options =>
        {
            options.Dsn = "<SENTRY_DSN>";
            options.Debug = false;
            options.IncludeTextInBreadcrumbs = true;
            options.IncludeTitleInBreadcrumbs = true;
            // Global mode shares a single Sentry scope across all threads. That suits a
            // single-user desktop app.
            options.IsGlobalModeEnabled = true;
            options.Release = SettingsService.GetSortableVersion();
            options.Distribution = AppInfo.BuildString;
            // The enricher runs on every event, so tags reflect the station and employee at the
            // moment of capture, not at startup.
            options.AddEventProcessor(new POSAppSentryEventEnricher());

            //Because of a bug in Maui framework, the method of checking if the host app is still running does
            //not work, so it will always assume the app has stopped if shut down from within itself.
            options.DisableUnobservedTaskExceptionCapture();
            // Sentry's own unobserved-task, AppDomain and WinUI capture are turned off because
            // GlobalErrorHandling subscribes to those same sources. LogUnhandledExceptions then
            // reports each one to Sentry, so leaving both on would send every exception twice.
            options.DisableAppDomainUnhandledExceptionCapture();
            // Allows up to 15 seconds to send queued events when flushing, including the flush on
            // a terminating exception.
            options.FlushTimeout = TimeSpan.FromSeconds(15);
            options.DisableWinUiUnhandledExceptionIntegration();
        });

        builder.Services.AddLogging();
        builder.Services.AddScoped<IPrintingService, PrintingService>();
        
        builder.Services.AddMauiBlazorWebView();
        
        builder.Services.AddSingleton<BlazorInjector>();
        
        // Register App as singleton since we need to access it from out in the wild
        
        builder.Services.AddSingleton<App>();
        
        builder.Services.AddSingleton<IDialogService, DialogService>();
        builder.Services.AddSingleton<IPopupService>(new UI.PopupService());
        builder.Services.AddSingleton<BELVADOR.Models.Interfaces.IPrintService, DocumentPrintService>();

#if WINDOWS
        builder.ConfigureLifecycleEvents(events =>
        {
            events.AddWindows(wndLifeCycleBuilder =>
            {
                wndLifeCycleBuilder.OnWindowCreated(window =>
                {
                    window.ExtendsContentIntoTitleBar = false;

                    // The WinUI window is resolved to its AppWindow through its native handle,
                    // because Closing is raised on AppWindow.
                    var appWindow = Microsoft.UI.Windowing.AppWindow.GetFromWindowId(Microsoft.UI.Win32Interop.GetWindowIdFromWindow(WindowNative.GetWindowHandle(window)));
                    appWindow.Closing += async (s, e) =>
                    {
                        // Closing the window exits the app through ExitApp with this reason
                        // instead of relying on the default window close.
                        UI.Services.Utils.ExitApp("User terminated from close button ");

                    };
                });
            });
        });
#endif

        registerPlatformSpecifics(builder);
        var app = builder.Build();
        // ServiceLocator.Initialize can run only after Build, because it needs the built service
        // provider. VerifyRegistrations then checks the registrations at startup.
        ServiceLocator.Initialize(app.Services);
        ServiceLocator.VerifyRegistrations();

        // Subscribing here, after Build, is the first use of GlobalErrorHandling, so its static
        // constructor and source hooks run at this point.
        GlobalErrorHandling.UnhandledException += LogUnhandledExceptions;

        return app;
    }

    private static void LogUnhandledExceptions(object sender, UnhandledExceptionEventArgs eventArgs)
    {
        
        try
        {
            var logLevel = eventArgs.IsTerminating ? Serilog.Events.LogEventLevel.Fatal : Serilog.Events.LogEventLevel.Error;
            var eventTitle = eventArgs.IsTerminating ? "App is terminating due to unhandled exception: {Message}"
                : "Unhandled exception observed in background: {Message}";

            if (eventArgs.ExceptionObject is Exception e)
            {
                // An AggregateException with exactly one inner exception is reduced to that inner
                // exception, so the log and Sentry show the real error. With several inner
                // exceptions, the aggregate is kept as is.
                if (e is AggregateException ae && ae.InnerExceptions?.Count == 1)
                {
                    e = ae.InnerExceptions[0];
                }
                ServiceLocator.Logger.Write(logLevel, e, eventTitle, e?.Message);

                SentrySdk.CaptureException(e,
                      scope =>
                      {
                          scope.Level = eventArgs.IsTerminating ? SentryLevel.Fatal : SentryLevel.Error;
                          if (eventArgs.IsTerminating)
                          {
                              var latestLogFilePath = ServiceLocator.LogManager.GetLatestLogFilePath();
                              if (latestLogFilePath != null)
                                  scope.AddAttachment(latestLogFilePath);
                          }
                      });

                // The error dialog appears only when POSEnvironment is "UAT". In other
                // environments, the error is only logged and reported.
                if (Settings.POSEnvironment == "UAT")
                {
                    // display error 
                    ServiceLocator.GetService<IDialogService>().DisplayError(e);
                }
            }
            else
            {
                // A non-Exception object, such as one from non-managed code, is logged and sent to
                // Sentry as a message instead of an exception.
                ServiceLocator.Logger.Write(logLevel, eventTitle, eventArgs.ExceptionObject);
                SentrySdk.CaptureMessage(
                    $"Unhandled exception occurred in non-managed code {eventArgs.ExceptionObject}",
                    scope =>
                    {
                        scope.Level = eventArgs.IsTerminating ? SentryLevel.Fatal : SentryLevel.Error;
                        if (eventArgs.IsTerminating)
                        {
                            var latestLogFilePath = ServiceLocator.LogManager.GetLatestLogFilePath();
                            if (latestLogFilePath != null)
                                scope.AddAttachment(latestLogFilePath);
                        }
                    },
                    level: Sentry.SentryLevel.Info);
            }

            // Before the process ends, the logger is closed and Sentry is flushed so buffered
            // entries and reports are written. The 1-second sleep gives that sending extra time.
            if (eventArgs.IsTerminating)
            {
                ServiceLocator.LogManager.CloseLogger();
                SentrySdk.Flush();
                Thread.Sleep(1000);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("Failed to log unhandled exception: {0}", ex.Message);
            Console.WriteLine(ex.ToString());
        }

        return;

    }
}

/// <summary>
/// Adds station, location and signed-in employee details to every Sentry event as tags and as the
/// user.
/// </summary>
public class POSAppSentryEventEnricher : Sentry.Extensibility.ISentryEventProcessor
{
    public Sentry.SentryEvent Process(Sentry.SentryEvent @event)
    {
        @event.SetTag("POSEnvironment", Settings.POSEnvironment);
        @event.SetTag("StateAbbrev", Settings.POSStateAbbrev);
        @event.SetTag("POSID", Settings.POSID);
        @event.SetTag("CRP", Settings.ContainerReturnPoint);
        @event.SetTag("CRPName", Settings.ContainerReturnPointName);
        @event.SetTag("EmployeeName", Settings.CurrentEmployeeName);
        @event.SetTag("EmployeeId", Settings.CurrentEmployeeId);
        // IsOnline is "True" only when the device has full internet access. Local-network-only or
        // no access gives "False".
        @event.SetTag("IsOnline", (Connectivity.NetworkAccess == NetworkAccess.Internet).ToString());
        // With POSEnvironment "UAT", the Sentry environment becomes "Release-UAT".
        @event.Environment = "Release-" + Settings.POSEnvironment;
        @event.User = new Sentry.SentryUser()
        {
            Id = Settings.CurrentEmployeeId, Username = Settings.CurrentEmployeeName, Other = { ["Segment"] = Settings.CurrentEmployeeAccess }

        };

        return @event;
    }
}
