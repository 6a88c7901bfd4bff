using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// A scene as its scene file would build it: GameObjects, components and their inspector values.
/// </summary>
public interface IScene
{
    string Name { get; }

    void Build(string serverUrl);
}

public static class Scenes
{
    /// <summary>The advertising id the device reports: a customer the profile lookup sample knows.</summary>
    public const string AdvertisingId = "sample-customer-1";

    public static string[] Names
    {
        get { return All().Select(s => s.Name).OrderBy(n => n).ToArray(); }
    }

    /// <summary>Loads the named scene with the boot objects every first scene holds.</summary>
    public static void Load(string name, string serverUrl)
    {
        IScene scene = All().FirstOrDefault(s => s.Name == name);
        if (scene == null) throw new ArgumentException("Unknown scene '" + name + "'; scenes: " + string.Join(", ", Names));
        UnityHost.AdvertisingId = AdvertisingId;
        UnityHost.LoadScene(() =>
        {
            BuildBoot();
            scene.Build(serverUrl);
        });
        STRemoteConfig.instance.configVars[LocalyticsUnity.LocalyticsProperties.EndpointURLID] = serverUrl + "/prod/renbetec/";
    }

    /// <summary>A UI object at (x, y) in its parent, w by h, carrying T.</summary>
    public static T Ui<T>(string name, Transform parent, float x, float y, float w, float h) where T : Component
    {
        RectTransform rect = new GameObject(name).AddComponent<RectTransform>();
        rect.SetParent(parent, false);
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(w, h);
        return rect.gameObject.AddComponent<T>();
    }

    private static IScene[] All()
    {
        return typeof(Scenes).Assembly.GetTypes().Where(t => typeof(IScene).IsAssignableFrom(t) && !t.IsInterface)
            .Select(t => (IScene)Activator.CreateInstance(t)).ToArray();
    }

    private static void BuildBoot()
    {
        new GameObject("Bootstrap").AddComponent<Bootstrap>();
        new GameObject("LocalyticsManager").AddComponent<LocalyticsUnity.LocalyticsJSHandler>();

        GameObject utils = new GameObject("STUtils");
        utils.AddComponent<STUtils>()._isInAppReviewEnabled = true;
        utils.AddComponent<STMarketingMessageReceiver>();
        new GameObject("STExternals").AddComponent<STExternals>();

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<InputHandler>();
    }
}
