using UnityEngine;
using PriveTec.Core;

namespace LocalyticsUnity
{
    public class DeepLinkSystemFactory : MonoBehaviour
    {

        ///////////////////////////////////////////////////////////////////////
        // 2) This function will be supplied to the Bootstrap manager
        //        and will be called  when it tries constructing the DeepLinksSystem
        public static void ConstructService(string objectName)
        {
            // Registers the singleton under IDeepLinkSystem, which DeepLinksNativeHandler resolves
            // on each incoming link.
            ServiceContainer.AddService<IDeepLinkSystem>(DeepLinkSystem.Instance);
        }
    }
}
