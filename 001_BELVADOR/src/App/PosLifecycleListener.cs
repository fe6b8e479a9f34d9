using BELVADOR.Services;

namespace BELVADOR.App;

/// <summary>
/// Logs the window's life (activated, deactivated, stopped, resumed, destroyed), keeps AppStatus
/// in step with it, and flushes the log when the window goes to the background or closes.
/// </summary>
public class PosLifecycleListener
{
    private readonly ILoggingService _logger;
    private readonly LoggingService _logManager;

    public PosLifecycleListener(ILoggingService logger, LoggingService logManager)
    {
        _logger = logger;
        _logManager = logManager;
    }

    public void Attach(Window window)
    {
        window.Activated += (_, _) => { AppStatus.Instance.IsActivated = true; _logger.Information("Window activated"); };
        window.Deactivated += (_, _) => { AppStatus.Instance.IsActivated = false; _logger.Information("Window deactivated"); };
        window.Stopped += (_, _) => { _logger.Information("Window stopped"); _logManager.FlushLogger(); };
        window.Resumed += (_, _) => _logger.Information("Window resumed");
        window.Destroying += (_, _) => { _logger.Information("Window destroying"); _logManager.FlushLogger(); };
    }
}
