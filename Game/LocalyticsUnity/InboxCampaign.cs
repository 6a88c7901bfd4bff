/*
 * Holds inbox campaigns built by InboxCampaignReceiver from JSON: each has a type, a numeric ID
 * and optional attribute values, and all are kept in one static list, where the receiver replaces
 * any entry with the same ID.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LocalyticsUnity
{
    public class InboxCampaignValue
    {
        public string Value { get; set; }
        /// <summary>
        /// True only when the raw attribute value has a second comma-separated part equal to
        /// "true", ignoring case; stays false otherwise.
        /// </summary>
        public bool OverridIdUserSet { get; set; }
    }

    public class InboxCampaign
    {
        // Campaign enums
        public enum InboxCampaignType { CrossSell, UpSell, RemoteConfig, NewsWidget, LocalNotifications, Invalid }

        // Campaign containers
        public static List<InboxCampaign> InboxCampaigns = new List<InboxCampaign>();
        /// <summary>
        /// Stays null when the JSON has no keys besides type and id.
        /// </summary>
        public Dictionary<string, InboxCampaignValue> Attributes { get; set; }
        public InboxCampaignType CampaignType { get; set; }
        public int CampaignID { get; set; }

        // Campaign mapping
        static Dictionary<string, InboxCampaignType> stringToCampaignType = new Dictionary<string, InboxCampaignType>()
        {
            { "cross-sell", InboxCampaignType.CrossSell },
            { "up-sell", InboxCampaignType.UpSell },
            { "remote-config", InboxCampaignType.RemoteConfig },
            { "news-widget", InboxCampaignType.NewsWidget },
            { "local-notification", InboxCampaignType.LocalNotifications },
        };

        /// <summary>
        /// Case-sensitive lookup, e.g. "up-sell" gives UpSell; an unknown string leaves
        /// CampaignType unchanged and returns false, so the receiver drops the campaign. Invalid is
        /// never mapped.
        /// </summary>
        public bool SetCampaignType(string type)
        {
            if (stringToCampaignType.ContainsKey(type))
            {
                CampaignType = stringToCampaignType[type];
                return true;
            }
            return false;
        }
    }
}
