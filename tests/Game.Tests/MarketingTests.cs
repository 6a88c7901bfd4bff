/*
 * Checks the marketing demo scene: a tap on the right half tags a demo event and one on the left
 * tags a payment, each changing its button label, while STUtils shows a Swrve message until a
 * frame-counted dismiss.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MarketingTests : GameTest
{
    private static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    [Fact]
    public void ATapLogsAnEventOnTheRightHalfAndAPurchaseOnTheLeft()
    {
        Scenes.Load("marketing", "http://127.0.0.1:1");
        UnityHost.RunFrame();
        // The scene already tags one payment on its first frame, so the log is cleared before the
        // taps are counted.
        Assert.True(Logged("Localytics.TagEvent: payment {product=test_product, price=1, currency=USD}"));
        Log.Clear();

        Play($"tap 800 300");
        Assert.Equal(new[] { "Localytics.TagEvent: demo event {demo_key=demo_value}" }, Log.FindAll(l => l.StartsWith("Localytics.TagEvent")));
        Assert.Equal("Log event\nsent", Text("LogEventText"));
        // After 1.1 seconds the label has gone back to its prompt, so the reset delay is no longer
        // than that.
        UnityHost.Run(1.1f);
        Assert.Equal("Tap to\nlog event", Text("LogEventText"));

        Log.Clear();
        Play($"tap 100 300");
        Assert.Equal(new[] { "Localytics.TagEvent: payment {product=test_product, price=1, currency=USD}" }, Log.FindAll(l => l.StartsWith("Localytics.TagEvent")));
        Assert.Equal("Purchase\nevent sent", Text("PurchaseText"));
    }

    [Fact]
    public void AShownMessageReachesTheListenerUntilItsTimedDismiss()
    {
        Scenes.Load("marketing", "http://127.0.0.1:1");
        UnityHost.RunFrame();
        GameObject utils = GameObject.Find("STUtils");

        utils.SendMessage("ShowMessage", "sale");
        utils.SendMessage("CustomButtonResponse", "shop");
        UnityHost.RunFrames(100);
        Assert.True(Logged("Showing Swrve message - sale"));
        Assert.True(Logged("Custom response message: shop"));
        // After 100 frames the message is still up; five more frames bring the dismiss, logged as
        // 101 frames.
        Assert.False(Logged("Dismissing"));
        UnityHost.RunFrames(5);
        Assert.Single(Log, l => l.Contains("Dismissing Swrve message after 101 frames"));
        Assert.True(Logged("Timed manual dismiss"));
    }
}
