// Stand-in plumbing shared by the stand-ins in stubs/: where the phone keeps the app's data
// (preferences, cache, downloads) and how the app's host names reach this machine.
using System;
using System.Collections.Generic;
using System.IO;

namespace StandIn
{
    /// <summary>
    /// The app's data folder and host map, read from the settings RENVANO_DATA and RENVANO_HOSTS
    /// (`name=127.0.0.1:port,...`), and settable by the phone stand-in.
    /// </summary>
    public static class PhoneStorage
    {
        private static string _dataFolder;
        private static Dictionary<string, string> _hosts;

        /// <summary>The app data folder: RENVANO_DATA, else a folder under the system's temp folder.</summary>
        public static string DataFolder
        {
            get
            {
                if (_dataFolder == null)
                {
                    var folder = Environment.GetEnvironmentVariable("RENVANO_DATA");
                    _dataFolder = string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "renvano-data") : folder;
                }
                Directory.CreateDirectory(_dataFolder);
                return _dataFolder;
            }
            set { _dataFolder = value; }
        }

        /// <summary>Host name to "address:port" on this machine, from RENVANO_HOSTS unless set.</summary>
        public static Dictionary<string, string> Hosts
        {
            get
            {
                if (_hosts == null)
                {
                    _hosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    var setting = Environment.GetEnvironmentVariable("RENVANO_HOSTS") ?? "";
                    foreach (var pair in setting.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var parts = pair.Split('=');
                        if (parts.Length == 2) _hosts[parts[0].Trim()] = parts[1].Trim();
                    }
                }
                return _hosts;
            }
            set { _hosts = value; }
        }
    }
}
