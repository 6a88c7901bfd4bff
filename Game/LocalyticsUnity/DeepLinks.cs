/*
 * Concrete deep link actions, created by the DeepLinkSystem command registry and reading the
 * parameters Parse set. The store link opens the store for its Base segment once the swipe gate
 * succeeds; the IAP and restore links only log.
 */
using UnityEngine;
using PriveTec.Core;
using LocalyticsUnity;

namespace LocalyticsUnity
{
    ///////////////////////////////////////////////////////////////////////////
    // All the implemented DeepLink types...
    ///////////////////////////////////////////////////////////////////////////

    public class InvalidDeepLink : DeepLink
    {
        public override void Execute()
        {
            Debug.Log("InvalidDeepLink - Execute");
            // URL holds the whole link text that Parse got.
            Debug.LogErrorFormat("Invalid Deep Link [{0}]", _params.URL);
        }

    }

    public class DeepLinkAppstore : DeepLink
    {
        public override void Execute()
        {
            Debug.Log("DeepLinkAppstore - Execute");
            SwipGateHandler.Instance.ShowSwipeGate((string msg) =>
            {
                ServiceContainer.GetService<IAppStoreHandler>().OnOpenAppInStore(_params.Base);
            }, (string msg) =>
            {
                //
                // This is the callback if the user cancels swiping
                //
            }

            );

        }
    }

    public class DeepLinkIAP : DeepLink
    {
        public override void Execute()
        {
            Debug.Log("DeepLinkIAP - Purchase: " + _params.Base);

        }

    }

    public class DeepLinkRestore : DeepLink
    {
        public override void Execute()
        {
            Debug.Log("DeepLinkRestore - Restore");
        }
    }
}
