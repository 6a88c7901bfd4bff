using System.IO;
using System.Linq;
using LocalyticsUnity;
using PriveTec.Core;
using UnityEngine;
using WebServer;
using Xunit;

public class StartupTests : GameTest
{
    [Fact]
    public void TheStartUpStartsTheSdksAndTheLocalyticsServices()
    {
        // The services are set to null first, so the NotNull checks below only pass if startup
        // registers new ones.
        ServiceContainer.AddService<IAppStoreHandler>(null);
        ServiceContainer.AddService<ISwipeGateService>(null);
        ServiceContainer.AddService<IDeepLinkSystem>(null);
        using (StandInServer server = new StandInServer(StandInServer.DefaultDataFolder))
        {
            server.Start();
            Scenes.Load("review", server.Url);
            // Three frames are enough for startup and the first endpoint poll; the server is
            // disposed afterwards, but the results are already recorded.
            UnityHost.RunFrames(3);
        }

        Assert.True(Logged("FB.ActivateApp"));
        Assert.True(Logged("AppsFlyer.setAppID: com.example.game"));
        Assert.True(Logged("AppsFlyer.trackAppLaunch"));
        Assert.Equal("sample-customer-1", Localytics.CustomerId);
        Assert.True(Logged("Localytics.AddProfileAttributesToSet: com.renbetec.installedapps [2] Organization"));
        // Dimension 1 carries the locale string, starting at "en".
        Assert.Equal("en", Localytics.GetCustomDimension(1));
        Assert.Equal("com.example.bookone,com.example.booktwo", Localytics.GetCustomDimension(19));
        Assert.NotNull(GameObject.Find("Localytics_Object").GetComponent<InboxCampaignReceiver>());
        Assert.NotNull(GameObject.Find("DeepLinksHandler").GetComponent<DeepLinksNativeHandler>());
        Assert.NotNull(ServiceContainer.GetService<IAppStoreHandler>());
        Assert.NotNull(ServiceContainer.GetService<ISwipeGateService>());
        Assert.NotNull(ServiceContainer.GetService<IDeepLinkSystem>());

        LocalisationManager localisation = Singleton<LocalisationManager>.Instance;
        localisation.CurrentLocale = localisation.SupportedLocales.First(l => l.LocaleString == "ja");
        // Each change tags the previous locale as changed_from, so the second event reads from
        // "ja" rather than "en".
        localisation.CurrentLocale = localisation.SupportedLocales.First(l => l.LocaleString == "fr");
        Assert.True(Logged("Localytics.TagEvent: options.language_changed {changed_to=ja, changed_from=en}"));
        Assert.True(Logged("Localytics.TagEvent: options.language_changed {changed_to=fr, changed_from=ja}"));
        Assert.Equal("fr", Localytics.GetCustomDimension(1));
    }

    [Fact]
    public void LocalyticsDoesNotStartWithoutItsElementOrAppIndex()
    {
        // The real folder is saved and restored in the finally block so later tests load their
        // usual resources.
        string folder = Resources.Folder;
        Resources.Folder = Path.Combine(DataPath, "Resources");
        Directory.CreateDirectory(Resources.Folder);
        try
        {
            // Two configs: one with no Localytics element and one whose element holds only an iOS
            // app index.
            foreach (string localytics in new[] { "", "<Localytics iOS_AppIndex=\"1\" />" })
            {
                // Restart and the log clear make each pass start fresh, so its assertions see only
                // its own startup.
                Restart();
                Log.Clear();
                File.WriteAllText(Path.Combine(Resources.Folder, "STExternalsConfig.xml"),
                    "<c><Misc ActiveStore=\"2\" /><AppsFlyer DevKey=\"k\" GooglePlay_ApiKey=\"g\" />" + localytics + "</c>");
                UnityHost.LoadScene(() => new GameObject("STExternals").AddComponent<STExternals>());
                UnityHost.RunFrames(2);
                Assert.True(Logged("AppsFlyer Initialised"));
                Assert.True(Logged(localytics == "" ? "No Localytics element found" : "Localytics - invalid app index"));
                Assert.True(Logged("Localytics Init Failed!"));
                // Neither failed init leads to a logged CustomerId.
                Assert.False(Logged("Localytics.CustomerId"));
            }
        }
        finally
        {
            Resources.Folder = folder;
        }
    }
}
