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
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();

        MarketingDemo demo = new GameObject("MarketingDemo").AddComponent<MarketingDemo>();
        demo._purchaseTextComponent = Label(canvas, "PurchaseText", -256, "Tap to log\npurchase");
        demo._logEventTextComponent = Label(canvas, "LogEventText", 256, "Tap to\nlog event");

        new GameObject("JavascriptTest").AddComponent<JavascriptTest>();
    }

    private static Text Label(GameObject canvas, string name, float x, string text)
    {
        GameObject label = new GameObject(name);
        RectTransform rect = label.AddComponent<RectTransform>();
        rect.SetParent(canvas.transform, false);
        rect.anchoredPosition = new Vector2(x, 0);
        rect.sizeDelta = new Vector2(400, 200);
        Text component = label.AddComponent<Text>();
        component.text = text;
        return component;
    }
}
