using UnityEngine;

namespace LocalyticsUnity
{
    /// <summary>
    /// Registers the shared AppStoreHandler singleton under IAppStoreHandler, so DeepLinkAppstore
    /// can look it up through the ServiceContainer instead of holding a direct reference.
    /// </summary>
    public class AppStoreHandlerFactory : MonoBehaviour
    {
        ///////////////////////////////////////////////////////////////////////
        // This function will create the IAppStoreHandler and register it
        // with the ServiceContainer system.

        public static void ConstructService(string objectName)
        {
            //
            // We are adding outselves to the service container here, such that the DeepLinksSystem can call it
            //
            PriveTec.Core.ServiceContainer.AddService<IAppStoreHandler>(AppStoreHandler.Instance);
        }
    }
}
