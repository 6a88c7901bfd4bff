using UnityEngine;
using PriveTec.Core;

namespace LocalyticsUnity
{
    /// <summary>
    /// The native plugin reaches this through UnitySendMessage, so the GameObject name used at
    /// construction must match what the plugin targets.
    /// </summary>
    public class DeepLinksNativeHandler : MonoBehaviour
    {
        ///////////////////////////////////////////////////////////////////////
        // Actually called after all services have been registered and initialized
        private void Start()
        {
            Debug.Log("DeepLinksNativeHandler - Start");
            if (!Application.isEditor)
            {
            }
        }

        ///////////////////////////////////////////////////////////////////////
        // This is how the native plugin should "forward" it's deeplink to us
        public void OnDeepLinks(string deeplink)
        {
            Debug.Log("OnDeepLinks : " + deeplink);

            //
            // Call into the DeepLinkSystem and attemp to "parse" this into a valid DeepLink
            // object...
            //
            DeepLink _parsedDeepLink = ServiceContainer.GetService<IDeepLinkSystem>().Parse(deeplink);
            // Parse returns an InvalidDeepLink rather than null for unknown commands, so that case
            // still reaches Execute and logs an error there.
            if (_parsedDeepLink != null)
            {
                Debug.Log("OnDeepLinks : not null");
                _parsedDeepLink.Execute();
            }
            else
            {
                Debug.Log("OnDeepLinks : ???");
            }
        }
    }
}
