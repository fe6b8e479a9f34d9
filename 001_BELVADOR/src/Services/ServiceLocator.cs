using System;
using Microsoft.Extensions.DependencyInjection;
using BELVADOR.App.UI;
using BELVADOR.App.UI.Services;
using BELVADOR.Database;
using NodaTime;

namespace BELVADOR.Services
{
    /// <summary>
    /// Static access to the app's shared services: the logger, the clock, and the DI container
    /// that MauiProgram builds.
    /// </summary>
    public static class ServiceLocator
    {
        private static IServiceProvider _services;

        public static LoggingService LogManager { get; set; }
        public static ILoggingService Logger { get; set; }
        public static IClock Clock { get; set; } = SystemClock.Instance;

        public static IPopupService PopupService => GetService<IPopupService>();
        public static POSDatabase DbService => App.App.Database;

        public static void Initialize(IServiceProvider services)
        {
            _services = services;
        }

        /// <summary>
        /// Fails at start-up, not later, when a service the app relies on is not registered.
        /// </summary>
        public static void VerifyRegistrations()
        {
            _services.GetRequiredService<IPopupService>();
            _services.GetRequiredService<IDialogService>();
        }

        public static T GetService<T>()
        {
            return _services.GetService<T>();
        }
    }
}
