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

        Transform canvas = Scenes.Ui<Canvas>("Canvas", null, 0, 0, 1024, 768).transform;

        Demo_InAppReview demo = new GameObject("Demo_InAppReview").AddComponent<Demo_InAppReview>();
        demo._textBlock = Scenes.Ui<Text>("StatusText", canvas, 0, 0, 600, 200);
    }
}
