using System;
using System.Threading.Tasks;
#if WINDOWS
using Microsoft.UI.Xaml;
using ApplicationEx = Microsoft.UI.Xaml.Application;
using ExceptionHandledEventArgs = Microsoft.UI.Xaml.UnhandledExceptionEventArgs;
#endif
using UnhandledExceptionEventArgs = System.UnhandledExceptionEventArgs;
using UnhandledExceptionEventHandler = System.UnhandledExceptionEventHandler;
namespace BELVADOR.App
{
    /// <summary>
    /// Funnels unhandled exceptions from the AppDomain, the task scheduler and WinUI into one
    /// UnhandledException event.
    /// </summary>
    public static class GlobalErrorHandling
    {
        public static event UnhandledExceptionEventHandler UnhandledException;

        /// <summary>
        /// Lets code report an exception it caught through the same event as the global handlers.
        /// </summary>
        public static void TrackException(Exception exception, bool isTerminating)
        {
            UnhandledException?.Invoke(null, new UnhandledExceptionEventArgs(exception, isTerminating));
        }

        private static Exception _lastFirstChanceException;

        /// <summary>
        /// The static constructor runs on first use of this class. ApplicationEx.Current must
        /// already exist by then, or subscribing to it throws.
        /// </summary>
        static GlobalErrorHandling()
        {
            // Listen for all unobserved exceptions (.Net like behaviors, usefull for testing and potential other situations)
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler((sender, args) =>
            {
                UnhandledException?.Invoke(sender, args);
            });

            TaskScheduler.UnobservedTaskException += new EventHandler<UnobservedTaskExceptionEventArgs>((sender, args) =>
            {
                // Unobserved task exceptions never end the process here, so they are always
                // reported as non-terminating.
                UnhandledException?.Invoke(sender, new UnhandledExceptionEventArgs(args.Exception, isTerminating: false));
            });

            AppDomain.CurrentDomain.FirstChanceException += (_, args) =>
            {
                // Keeps only the most recent first-chance exception. The WinUI handler below uses
                // it when its own exception has no stack trace.
                _lastFirstChanceException = args.Exception;
            };

#if WINDOWS
            ApplicationEx.Current.UnhandledException += (sender, args) =>
            {
                Exception ex = args.Exception;
                if (ex.StackTrace == null)
                {
                    // On Windows, UnhandledException often has no stack trace while FirstChanceException has it: https://github.com/microsoft/microsoft-ui-xaml/issues/9045
                    ex = _lastFirstChanceException;
                }
                // An exception that no WinUI handler marked as Handled is reported as terminating.
                UnhandledException?.Invoke(sender, new UnhandledExceptionEventArgs(ex, isTerminating: !args.Handled));
            };
#endif
        }
    }
}
