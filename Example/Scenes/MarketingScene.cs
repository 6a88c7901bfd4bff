using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// `marketing`: the marketing demo (a tap on the right half logs a demo event, on the left half a
/// purchase) and JavascriptTest, which sends both once at start.
/// </summary>
public class MarketingScene : IScene
{
    public string Name { get { return "marketing"; } }

    public void Build(string serverUrl)
    {
        Transform canvas = Scenes.Ui<Canvas>("Canvas", null, 0, 0, 1024, 768).transform;

        MarketingDemo demo = new GameObject("MarketingDemo").AddComponent<MarketingDemo>();
        demo._purchaseTextComponent = Label(canvas, "PurchaseText", -256, "Tap to log\npurchase");
        demo._logEventTextComponent = Label(canvas, "LogEventText", 256, "Tap to\nlog event");

        new GameObject("JavascriptTest").AddComponent<JavascriptTest>();
    }

    private static Text Label(Transform canvas, string name, float x, string text)
    {
        Text component = Scenes.Ui<Text>(name, canvas, x, 0, 400, 200);
        component.text = text;
        return component;
    }
}
