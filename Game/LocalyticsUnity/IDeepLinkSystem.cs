/*
 * Contract for keying DeepLink factories by string and for turning a raw link string into a
 * DeepLink.
 */
using UnityEngine;

namespace LocalyticsUnity {
    public interface IDeepLinkSystem {
        bool RegisterDeepLinkActivator (string key, System.Func<DeepLink> factory);
        bool ReplaceDeepLinkActivator (string key, System.Func<DeepLink> factory);
        DeepLink Parse (string deepLink);
    }
}
