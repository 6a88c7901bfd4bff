using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LocalyticsUnity
{
    public class InboxCampaignReceiver : MonoBehaviour
    {
        ///////////////////////////////////////////////////////////////////////
        // Android object reference
        //
        private AndroidJavaClass _localyticsFragment;
        /// <summary>
        /// Reads the fragment's static instance on each access, and throws in the Editor because
        /// _localyticsFragment is only created on device.
        /// </summary>
        private AndroidJavaObject _instance
        {
            get
            {
                return _localyticsFragment.GetStatic<AndroidJavaObject>("_instance");
            }
        }

        ///////////////////////////////////////////////////////////////////////
        // Unity messages
        //
        private void Awake()
        {
            // Android
            if (!Application.isEditor)
            {
                Debug.Log("Localytics InboxCampaignReceiver Info: Initialising the Localytics Fragment");
                _localyticsFragment = new AndroidJavaClass("com.privetec.localytics.Localytics_UnityFragment");
                // The native side sends campaigns back by calling RecieveCampaign on the object
                // named gameObject.name.
                _localyticsFragment.CallStatic("start", gameObject.name);
            }
            // The coroutine starts in the Editor too, so it asks for a refresh every 100 seconds
            // even though RecieveCampaign ignores results there.
            StartCoroutine(RefreshInboxCampaignsCoroutine());
        }

        private void RecieveCampaign(string campaignString)
        {
            if (Application.isEditor)
            {
                Debug.Log("Localytics InboxCampaignReceiver Info: Cannot execute in Editor");
                return;
            }

            Debug.Log("Localytics::InboxCampaignReceiver ******* " + campaignString);
            char[] splitDelimiter = {','};

            // A non-object JSON value makes this cast fail, and unparseable text yields null,
            // which makes ContainsKey throw.
            Hashtable jsonCampaign = (Hashtable)MiniJSON.jsonDecode(campaignString);

            // Valid campaign required ID and Type
            if (!jsonCampaign.ContainsKey("type") || !jsonCampaign.ContainsKey("id"))
            {
                Debug.Log("Localytics::InboxCampaignReceiver - Invalid campaign!");
                return;
            }
            
            // Construct campaign object
            // We do this so that we don't need to store Android specific campaign objects. Allow us to easily change the implementation
            InboxCampaign campaign = new InboxCampaign();

            // Set valid campaign type
            if (!campaign.SetCampaignType((string)jsonCampaign["type"]))
            {
                Debug.Log("Localytics::InboxCampaignReceiver - Invalid campaign type: " + jsonCampaign["type"]);
                return;
            }

            // Set ID
            try
            {
                // The id is expected as a JSON string; a numeric id fails the string cast and the
                // campaign is dropped.
                campaign.CampaignID = Int32.Parse((string)jsonCampaign["id"]);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Localytics - Failed to parse campaign ID");
                Debug.LogException(e);
                return;
            }

            // Remove these from the dictionary
            jsonCampaign.Remove("type");
            // type and id are removed so that only custom attributes remain for the loop below.
            jsonCampaign.Remove("id");

            // If there are any remaining attribute values...
            if (jsonCampaign.Keys.Count > 0)
            {
                campaign.Attributes = new Dictionary<string, InboxCampaignValue>();

                // Create and input them into the campaign...
                foreach (DictionaryEntry entry in jsonCampaign)
                {
                    InboxCampaignValue value = new InboxCampaignValue();
                    // An empty or all-comma value leaves valueParts empty and is kept as an empty string.
                    // Non-string values fail the cast.
                    string[] valueParts = ((string)entry.Value).Split(splitDelimiter, System.StringSplitOptions.RemoveEmptyEntries);
                    value.Value = valueParts.Length > 0 ? valueParts[0] : string.Empty;
                    if (valueParts.Length > 1)
                    {
                        value.OverridIdUserSet = valueParts[1].Equals("true", System.StringComparison.OrdinalIgnoreCase);
                    }
                    campaign.Attributes.Add((string)entry.Key, value);
                }
            }

            // We do this to stop a flood of messages
            InboxCampaign.InboxCampaigns.RemoveAll(c => c.CampaignID == campaign.CampaignID);

            // Store it
            InboxCampaign.InboxCampaigns.Add(campaign);
        }

        private void RecieveTestMessage(string testString)
        {
            Debug.Log("Localytics - RecieveTestMessage: " + testString);
        }

        ///////////////////////////////////////////////////////////////////////
        // Android threadsafe
        //
        private IEnumerator RefreshInboxCampaignsCoroutine()
        {
            while(true)
            {
                Localytics.RefreshInboxCampaigns();
                // A refresh is requested at start and then every 100 seconds.
                int waitTimeMS = 100000;
                yield return new WaitForSeconds(waitTimeMS / 1000.0f);
            }
        }
    }
}
