/*
 * Gathers fixed service endpoints for each environment with the settings that one run of the app
 * uses: the API base address, environment, help link, extra key-value data and certificate flag.
 */
using System;
using System.Collections.Generic;
using BELVADOR.Enum;

namespace BELVADOR.Models
{
    public class Options
    {
        public static readonly Uri ApiaryMockServices = new Uri("https://polymer-library.polymer-project.org/1.0");
        public static readonly Uri LocalhostMockServices = new Uri("http://localhost:8420");
        public static readonly Uri UatServices = new Uri("https://services-uat.example");
        public static readonly Uri ProductionServices = new Uri("https://services.example");

        /// <summary>
        /// Each secret string holds per-platform entries separated by semicolons.
        /// </summary>
        public const string ZaldaToAppCenter = "uwp=<UWP_APP_SECRET>;ios=<IOS_APP_SECRET>;";
        public const string EclipseAppCenter = "uwp=<UWP_APP_SECRET>;ios=<IOS_APP_SECRET>;";

        /// <summary>
        /// The account-creation base addresses end in a slash, so new Uri(base, "path") appends the
        /// relative path instead of replacing the last segment.
        /// </summary>
        public static readonly Uri LocalhostCreateAccount = new Uri("http://localhost:8081/api/");
        public static readonly Uri UatCreateAccount = new Uri("https://accounts-uat.example/api/");
        public static readonly Uri ProductionCreateAccount = new Uri("https://accounts.example/");


        public Uri ApiServicesUrl { get; set; }
        public string AppCenterSecret { get; set; }
        public AppEnvironment Environment { get; set; }
        /// <summary>
        /// ExternalData has no setter, so callers add to the one list made at construction; a list
        /// of pairs also allows repeated keys, which a dictionary would reject.
        /// </summary>
        public List<KeyValuePair<string, string>> ExternalData { get; } = new List<KeyValuePair<string, string>>();
        public Uri HelpLink { get; set; }
        public bool ValidApiCertificate { get; set; }
    }
}
