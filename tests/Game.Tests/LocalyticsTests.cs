/*
 * Exercises the Localytics-side pieces through the GameTest harness: deep link parsing and
 * activator registration, the showproduct link that only opens the store behind the swipe gate,
 * inbox campaign intake, the endpoint poller that fills custom dimension 19, and the event tags
 * sent by LocalyticsManager. Each test drives Unity objects with SendMessage or direct calls,
 * advances time through UnityHost, and asserts on the shared Log list, mostly through Logged.
 * Probe.Last is static, so it always holds what the most recent Probe execution saw.
 */
using System.Collections.Generic;
using LocalyticsUnity;
using UnityEngine;
using WebServer;
using Xunit;

public class LocalyticsTests : GameTest
{
    /// <summary>
    /// Records the parameters of each executed link so the test can check what Parse built; _params
    /// comes from DeepLink.
    /// </summary>
    private class Probe : DeepLink
    {
        /// <summary>
        /// Shared by every Probe instance and overwritten on each Execute, so an assertion always
        /// sees the link executed just before it.
        /// </summary>
        public static DeepLinksParameters Last;

        public override void Execute() { Last = _params; }
    }

    [Fact]
    public void ParseReadsCommandBaseAndPairsAndActivatorsAreRegisteredOnce()
    {
        DeepLinkSystem links = DeepLinkSystem.Instance;
        // Registering returns true only for a command not yet known, so the duplicate on the next
        // line must return false.
        Assert.True(links.RegisterDeepLinkActivator("probe", () => new Probe()));
        Assert.False(links.RegisterDeepLinkActivator("probe", () => new Probe()));
        // Replacing is the reverse case: false for an unknown command, true once "probe" exists.
        Assert.False(links.ReplaceDeepLinkActivator("missing", () => new Probe()));
        Assert.True(links.ReplaceDeepLinkActivator("probe", () => new Probe()));

        // The path after the scheme is read as command then base, and each query pair becomes an
        // entry that the parameters expose as a string dictionary.
        links.Parse("deeplink://probe/com.app?a=1&b=2").Execute();
        Assert.Equal("probe", Probe.Last.Command);
        Assert.Equal("com.app", Probe.Last.Base);
        Assert.Equal(new Dictionary<string, string> { { "a", "1" }, { "b", "2" } }, Probe.Last);
        links.Parse("deeplink://probe/com.app?a=x&b=x&c=y").Execute();
        Assert.Equal(new Dictionary<string, string> { { "a", "x" }, { "b", "x" }, { "c", "y" } }, Probe.Last);
        // With two path segments, Base is still the first one after the command, so "y" does not
        // become the base.
        links.Parse("deeplink://probe/x/y").Execute();
        Assert.Equal("x", Probe.Last.Base);

        // No activator was registered under "ShowProduct" in this test, so the parse is expected
        // to log the whole link as invalid.
        links.Parse("deeplink://ShowProduct/x").Execute();
        Assert.True(Logged("Invalid Deep Link [deeplink://ShowProduct/x]"));
    }

    [Fact]
    public void AShowProductLinkOpensTheStoreOnlyThroughThePassedGate()
    {
        Scenes.Load("marketing", "http://127.0.0.1:1");
        // Two frames let the handler and gate objects start, and by then the gate has logged its
        // prompt text.
        UnityHost.RunFrames(2);
        GameObject handler = GameObject.Find("DeepLinksHandler");
        GameObject gate = GameObject.Find("(Singleton) SwipGateHandler");
        Assert.True(Logged("SwipeGate.SetUpString(\"Swipe UP with two fingers to continue.\")"));

        handler.SendMessage("OnDeepLinks", "deeplink://showproduct/com.example.app");
        // This link arrives while the gate is still showing, so no second gate is logged, and its
        // product is never opened by the later pass.
        handler.SendMessage("OnDeepLinks", "deeplink://showproduct/com.example.other");
        Assert.Single(Log, l => l.Contains("SwipeGate.ShowSwipeGate"));
        // Cancelling closes the gate without opening the store, so the next link can show a gate
        // again.
        gate.SendMessage("OnSwipeGateCancelled", "no");
        handler.SendMessage("OnDeepLinks", "deeplink://showproduct/com.example.app");
        gate.SendMessage("OnSwipeGatePassed", "ok");

        Assert.Equal(2, Log.FindAll(l => l.Contains("SwipeGate.ShowSwipeGate")).Count);
        Assert.Single(Log, l => l.Contains("OpenAppInStore(\"market://details?id=com.example.app\")"));
    }

    [Fact]
    public void CampaignsAreKeptOnePerIdAndBadOnesRefused()
    {
        // The campaign list is static and outlives a test, so it is cleared before counting.
        InboxCampaign.InboxCampaigns.Clear();
        GameObject receiver = LocalyticsReceiverFactory.Construct("Localytics_Object");
        receiver.SendMessage("RecieveCampaign", "{\"type\":\"cross-sell\",\"id\":\"7\",\"colour\":\"red,true\"}");
        // The same id 7 as the cross-sell above, so this campaign replaces it and only one is
        // kept; the "," size gives an empty value.
        receiver.SendMessage("RecieveCampaign", "{\"type\":\"up-sell\",\"id\":\"7\",\"colour\":\"blue\",\"size\":\",\"}");
        // Type matching is case-sensitive: "Cross-Sell" is refused even though "cross-sell" is
        // accepted.
        receiver.SendMessage("RecieveCampaign", "{\"type\":\"Cross-Sell\",\"id\":\"8\"}");
        // A non-numeric id and a missing id are refused with different log messages.
        receiver.SendMessage("RecieveCampaign", "{\"type\":\"news-widget\",\"id\":\"x\"}");
        receiver.SendMessage("RecieveCampaign", "{\"type\":\"news-widget\"}");
        UnityHost.Run(101);

        InboxCampaign campaign = Assert.Single(InboxCampaign.InboxCampaigns);
        Assert.Equal(InboxCampaign.InboxCampaignType.UpSell, campaign.CampaignType);
        Assert.Equal("blue", campaign.Attributes["colour"].Value);
        Assert.False(campaign.Attributes["colour"].OverridIdUserSet);
        Assert.Equal(string.Empty, campaign.Attributes["size"].Value);
        Assert.True(Logged("Invalid campaign type: Cross-Sell"));
        Assert.True(Logged("Failed to parse campaign ID"));
        Assert.True(Logged("Invalid campaign!"));
        // Two inbox refreshes are expected during the 101 units run above.
        Assert.Equal(2, Log.FindAll(l => l == "Localytics.RefreshInboxCampaigns").Count);
    }

    [Fact]
    public void ThePollerSetsTheInstalledAppsWhenOnlineAndLogsFailures()
    {
        using (StandInServer server = new StandInServer(StandInServer.DefaultDataFolder))
        {
            server.Start();
            // The customer id is the key looked up at the endpoint; "sample-customer-1" maps to
            // two comma-joined app ids.
            Localytics.CustomerId = "sample-customer-1";
            STRemoteConfig.instance.configVars[LocalyticsProperties.EndpointURLID] = server.Url + "/prod/renbetec/";
            EndpointPollerFactory.Construct("EndpointPoller");
            UnityHost.RunFrame();
            Assert.Equal("com.example.bookone,com.example.booktwo", Localytics.GetCustomDimension(19));

            // Set to a marker value so any later write by the poller would show at the end.
            Localytics.SetCustomDimension(19, "none");
            UnityHost.Online = false;
            UnityHost.Run(101);
            // An id the server does not know gives "Key Not Found" once the host is back online.
            Localytics.CustomerId = "nobody";
            UnityHost.Online = true;
            UnityHost.Run(101);
            Assert.True(Logged("Localytics Endpoint - Key Not Found"));
            // Port 1 on loopback is expected to refuse connections, which gives the
            // download-failed path.
            STRemoteConfig.instance.configVars[LocalyticsProperties.EndpointURLID] = "http://127.0.0.1:1/";
            UnityHost.Run(101);
            Assert.True(Logged("Localytics Endpoint - Download Failed with error"));
            // Neither the offline run, the unknown key nor the failed download overwrote the
            // marker.
            Assert.Equal("none", Localytics.GetCustomDimension(19));
        }
    }

    [Fact]
    public void TheJsHandlerTagsReachLocalytics()
    {
        Scenes.Load("marketing", "http://127.0.0.1:1");
        GameObject manager = GameObject.Find("LocalyticsManager");
        manager.SendMessage("TagEventBookshelfVisible");
        manager.SendMessage("TagEventBookshelfItemClicked", "BookOne");
        manager.SendMessage("localyticsDidDisplayInAppMessage");
        manager.SendMessage("localyticsDidDismissInAppMessage");

        // Filtering on the "Localytics.T" prefix keeps TagEvent and Trigger entries in the order
        // the four messages were sent.
        Assert.Equal(new[] { "Localytics.TagEvent: crosssell.bs_window.shown", "Localytics.TagEvent: crosssell.bs_window.buy_clicked {product_name=BookOne}",
            "Localytics.TriggerDidDisplayInAppMessage", "Localytics.TriggerDidDismissInAppMessage" }, Log.FindAll(l => l.StartsWith("Localytics.T")));
    }
}
