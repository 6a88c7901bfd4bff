// Stand-in for the Localytics SDK: each call is written to the log; the customer id and custom dimensions are kept.
using System.Collections.Generic;
using UnityEngine;

namespace LocalyticsUnity
{
    public class RegionInfo
    {
    }

    public class NotificationCampaignInfo
    {
    }

    public static class Localytics
    {
        public enum ProfileScope
        {
            Application,
            Organization
        }

        private static string customerId;
        private static readonly Dictionary<int, string> customDimensions = new Dictionary<int, string>();

        public static string CustomerId
        {
            get { return customerId; }
            set
            {
                customerId = value;
                Debug.Log("Localytics.CustomerId = " + value);
            }
        }

        /// <summary>
        /// Like every call in this class except the customer id and the custom dimensions, tagging
        /// here only writes to the log, and nothing is recorded or sent, whereas the Localytics SDK
        /// stores events and uploads them.
        /// </summary>
        public static void TagEvent(string eventName)
        {
            Debug.Log("Localytics.TagEvent: " + eventName);
        }

        public static void TagEvent(string eventName, Dictionary<string, string> attributes)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> attribute in attributes)
            {
                pairs.Add(attribute.Key + "=" + attribute.Value);
            }
            Debug.Log("Localytics.TagEvent: " + eventName + " {" + string.Join(", ", pairs) + "}");
        }

        public static void TagScreen(string screen)
        {
            Debug.Log("Localytics.TagScreen: " + screen);
        }

        public static void SetCustomDimension(int dimension, string value)
        {
            customDimensions[dimension] = value;
            Debug.Log("Localytics.SetCustomDimension: " + dimension + " = " + value);
        }

        public static string GetCustomDimension(int dimension)
        {
            string value;
            customDimensions.TryGetValue(dimension, out value);
            return value;
        }

        public static void RefreshInboxCampaigns()
        {
            Debug.Log("Localytics.RefreshInboxCampaigns");
        }

        public static void TriggerDidDisplayInAppMessage()
        {
            Debug.Log("Localytics.TriggerDidDisplayInAppMessage");
        }

        public static void TriggerDidDismissInAppMessage()
        {
            Debug.Log("Localytics.TriggerDidDismissInAppMessage");
        }

        public static void AddProfileAttributesToSet(string attribute, long[] values, ProfileScope scope)
        {
            Debug.Log("Localytics.AddProfileAttributesToSet: " + attribute + " [" + string.Join(", ", values) + "] " + scope);
        }
    }
}
