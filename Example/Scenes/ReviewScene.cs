using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// `review`: the in-app review decision (STInAppReview) and its demo screen, whose status text
/// follows the remote config, the session count and the time in the app.
/// </summary>
public class ReviewScene : IScene
{
    public string Name { get { return "review"; } }

    public void Build(string serverUrl)
    {
        new GameObject("STInAppReview").AddComponent<STInAppReview>();

        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        GameObject status = new GameObject("StatusText");
        status.AddComponent<RectTransform>().sizeDelta = new Vector2(600, 200);
        status.transform.SetParent(canvas.transform, false);

        Demo_InAppReview demo = new GameObject("Demo_InAppReview").AddComponent<Demo_InAppReview>();
        demo._textBlock = status.AddComponent<Text>();
    }
}
