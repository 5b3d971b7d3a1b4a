// Stand-in for Unity's UnityEngine.Application, Screen and SystemInfo: facts about the app and this machine.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        private static string s_PersistentDataPath;

        // Where saves go; settable here (stand-in only) so a host or test can point it elsewhere.
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    s_PersistentDataPath = Path.Combine(local, "UnityGame");
                }
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        public static string version { get; set; } = "1.0.0";

        public static SystemLanguage systemLanguage { get; set; } = FromCulture();

        public static bool isEditor => false;

        // Sends OnApplicationQuit to the live behaviours; the process is not ended here.
        public static void Quit(int exitCode) => Engine.Quit();

        private static SystemLanguage FromCulture()
        {
            string lang = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            switch (lang)
            {
                case "zh": return SystemLanguage.Chinese;
                case "en":
                case "iv": return SystemLanguage.English;
                default: return SystemLanguage.Unknown;
            }
        }
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        ChineseSimplified = 40,
        Unknown = 42
    }

    public static class Screen
    {
        // Screen size in pixels: a landscape phone.
        public static int width => 1334;

        public static int height => 750;
    }

    public static class SystemInfo
    {
        private static string s_UniqueId;

        public static string deviceModel => Environment.MachineName;

        public static string operatingSystem => RuntimeInformation.OSDescription;

        // A stable id of this machine: a hash of /etc/machine-id (or the machine and user names).
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_UniqueId == null)
                {
                    string seed = null;
                    foreach (string f in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    {
                        if (File.Exists(f))
                        {
                            seed = File.ReadAllText(f).Trim();
                            break;
                        }
                    }
                    if (string.IsNullOrEmpty(seed))
                    {
                        seed = Environment.MachineName + "/" + Environment.UserName;
                    }
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
                    s_UniqueId = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return s_UniqueId;
            }
        }
    }
}
