/*
 * Supplies where the POS SQLite database and its log file live, both under the per-user local
 * application data folder, plus the flags used to open the database connection.
 */
using System;
using System.IO;
using SQLite;

namespace BELVADOR.Database.Constants
{
    public static class Constants
    {
        public const string DatabaseFilename = "POS_V420_20200910.db3";
        public const string LogFilename = "logfile.log";

        /// <summary>
        /// The database file is opened for reading and writing and created if it does not exist,
        /// with SQLite shared cache turned on.
        /// </summary>
        public const SQLiteOpenFlags Flags =
            SQLiteOpenFlags.ReadWrite |
            SQLiteOpenFlags.Create
            | SQLiteOpenFlags.SharedCache;

        /// <summary>
        /// Each read rebuilds the path from the current local application data folder.
        /// </summary>
        public static string DatabasePath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), DatabaseFilename);

        public static string LogFilePath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), LogFilename);
        
        public static string LogFileDirectory =>
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    }
}
