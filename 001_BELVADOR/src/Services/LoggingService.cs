using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BELVADOR.Enum;
using BELVADOR.Models.Sqlite;
using Serilog;
using Serilog.Events;
using DbConstants = BELVADOR.Database.Constants.Constants;

namespace BELVADOR.Services
{
    /// <summary>
    /// The logger the app writes through: Serilog's, plus the navigation and timing entries.
    /// </summary>
    public interface ILoggingService : ILogger
    {
        void LogNavigation(string destination);
        void LogElapsedTime(string operation);
    }

    /// <summary>
    /// The app's logger: Serilog writing one file a day (logfileyyyyMMdd.log) into the data folder,
    /// which can be closed while a log file is read and started again.
    /// </summary>
    public class LoggingService : ILoggingService
    {
        private ILogger _logger = Serilog.Core.Logger.None;

        /// <summary>
        /// Opens today's log file. writeStart writes a start line; restart only reopens it.
        /// </summary>
        public void StartLogger(bool writeStart = true, bool restart = false)
        {
            Directory.CreateDirectory(DbConstants.LogFileDirectory);
            var logger = new LoggerConfiguration()
                .MinimumLevel.Debug()
                .WriteTo.File(DbConstants.LogFilePath, rollingInterval: RollingInterval.Day, shared: true)
                .CreateLogger();
            _logger = logger;
            Log.Logger = logger;
            if (writeStart)
                _logger.Information(restart ? "Logger restarted" : "Logger started");
        }

        public void CloseLogger()
        {
            (_logger as IDisposable)?.Dispose();
            _logger = Serilog.Core.Logger.None;
            Log.Logger = Serilog.Core.Logger.None;
        }

        public void FlushLogger()
        {
            CloseLogger();
            StartLogger(false, true);
        }

        public string GetLatestLogFilePath()
        {
            return GetLogList().OrderByDescending(f => f.FileDate).FirstOrDefault()?.FullName;
        }

        /// <summary>
        /// The log files in the data folder, oldest first; today's is still in use.
        /// </summary>
        public IEnumerable<POSLogFile> GetLogList()
        {
            var prefix = Path.GetFileNameWithoutExtension(DbConstants.LogFilename);
            if (!Directory.Exists(DbConstants.LogFileDirectory))
                return Enumerable.Empty<POSLogFile>();
            return new DirectoryInfo(DbConstants.LogFileDirectory).GetFiles(prefix + "*" + Path.GetExtension(DbConstants.LogFilename))
                .Select(f =>
                {
                    var date = DateTime.TryParseExact(Path.GetFileNameWithoutExtension(f.Name).Substring(prefix.Length), "yyyyMMdd",
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : f.LastWriteTime.Date;
                    return new POSLogFile
                    {
                        FileName = f.Name, FullName = f.FullName, Size = f.Length, FileDate = date,
                        UploadedOn = App.App.Database?.GetPOSLogFile(f.Name)?.UploadedOn,
                        State = date < DateTime.Today ? LogFileState.Complete : LogFileState.InUse
                    };
                })
                .OrderBy(f => f.FileDate).ToList();
        }

        public void Information(string messageTemplate)
        {
            _logger.Information(messageTemplate);
        }

        public void LogNavigation(string destination)
        {
            _logger.Information("Navigation: {Destination}", destination);
        }

        public void LogElapsedTime(string operation)
        {
            _logger.Information("Elapsed: {Operation} {Elapsed}", operation, DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime);
        }

        public void Write(LogEvent logEvent)
        {
            _logger.Write(logEvent);
        }
    }
}
