/*
 * Creates a GameObject with the given name, adds an InboxCampaignReceiver, whose Awake starts the
 * native fragment and refresh loop, and keeps it across scene loads.
 */
using UnityEngine;

namespace LocalyticsUnity
{
    public class LocalyticsReceiverFactory : MonoBehaviour
    {
        ///////////////////////////////////////////////////////////////////////
        // Constructs the InboxCampaignReceiver object
        public static GameObject Construct(string objectName)
        {
            GameObject _gameObject = new GameObject(objectName);
            _gameObject.AddComponent<InboxCampaignReceiver>();
            DontDestroyOnLoad(_gameObject);
            return _gameObject;
        }
    }
}
