using System;
using Microsoft.Extensions.DependencyInjection;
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

        public static void Initialize(IServiceProvider services)
        {
            _services = services;
        }

        public static T GetService<T>()
        {
            return _services.GetService<T>();
        }
    }
}
