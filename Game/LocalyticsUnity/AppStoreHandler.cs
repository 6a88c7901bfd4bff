using UnityEngine;
using LocalyticsUnity;

namespace LocalyticsUnity
{
    public class AppStoreHandler : Singleton<AppStoreHandler>, IAppStoreHandler
    {
        // This function is how the DeepLinksSystem can communicate to us that we should open an AppInstore deeplink
        public void OnOpenAppInStore(string appId)
        {
            // This will actually open the AppInStore.
            if (!Application.isEditor)
            {
                AndroidJavaObject controller = new AndroidJavaObject("com.privetec.nativeappstore.NativeAppStoreController");
                controller.Call("OpenAppInStore", new object[] { "market://details?id=" + appId });
            }
            else
            {
                // In the Editor there is no Android runtime, so AndroidJavaObject cannot be
                // constructed here and the request is only logged.
                Debug.Log("AppStoreHandler::OnOpenAppInStore - Not supported in Editor");
            }
        }

        private void OnAppStoreClosed()
        {
            Debug.Log("DeepLinksHandler Info: AppStore closed");
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }
    };
}
