// Stand-in for Unity (not Unity's code): Application, as the Android player reports it. The host
// (UnityHost) sets the data folder, the network state and the advertising id.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get; internal set; }

        public static NetworkReachability internetReachability { get; internal set; }

        public static bool isEditor { get { return false; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        internal static string advertisingId;

        /// <summary>The language of the current UI culture, by its English name; Unknown when none fits.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (culture.TwoLetterISOLanguageName == "zh")
                    return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                SystemLanguage language;
                string name = (culture.IsNeutralCulture ? culture : culture.Parent).EnglishName;
                return Enum.TryParse(name, out language) ? language : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// Only writes the URL to the log, whereas Unity hands it to the device to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Answers on the next frame, on the main thread, with the host's advertising id.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            string id = advertisingId;
            // trackingEnabled is always true and errorMsg always empty in this stub, whereas Unity
            // passes the device's own ad-tracking setting and any error it met.
            UnityHost.NextFrame(() => delegateMethod(id, true, string.Empty));
            return true;
        }

        internal static void Write(LogType type, object message, string stackTrace = "")
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(message == null ? "Null" : message.ToString(), stackTrace, type);
        }

        internal static void ClearLogListeners()
        {
            logMessageReceived = null;
        }
    }
}
