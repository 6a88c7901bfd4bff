/*
 * Declares a one-method contract that hands an implementer an app identifier string.
 */
using UnityEngine;

namespace LocalyticsUnity {
    public interface IAppStoreHandler {
        void OnOpenAppInStore (string appId);
    }
}
