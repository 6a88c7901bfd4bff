/*
 * Exposes four fixed strings through static getters with no setters, so callers can read them but
 * not change them. The instance constructor adds nothing, since every member is static.
 */
using UnityEngine;


namespace LocalyticsUnity {
    public class LocalyticsProperties {
        public LocalyticsProperties () {}

        public static string EndpointURLID {
            get {
                return _endpointURLID;
            }
        }

        public static string EndpointURLIDDefault {
            get {
                return _endpointURLIDDefault;
            }
        }

        public static string InstalledAppsKey {
            get {
                return _installAppsKey;
            }
        }

        public static string EndpointRefreshID {
            get {
                return _endpointRefreshID;
            }
        }

        /// <summary>
        /// Each getter returns one of these fields unchanged; InstalledAppsKey reads
        /// _installAppsKey, whose name differs from the getter's.
        /// </summary>
        private static string _endpointURLID        = "Utopia.Marketing.Localytics.EndpoinURL";
        private static string _endpointURLIDDefault = "https://profile-lookup.services.53.localytics.com/prod/renbetec/";
        private static string _installAppsKey       = "com.renbetec.installedapps";
        private static string _endpointRefreshID    = "Utopia.Marketing.Endpoint.Refresh";
    }
}
