using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The remote config values by key. The values that ship with the game (Resources/remoteconfig.xml)
/// are loaded when the instance wakes; isReady is true once they are in configVars.
/// </summary>
public class STRemoteConfig : Singleton<STRemoteConfig>
{
    public Dictionary<string, string> configVars = new Dictionary<string, string>();

    public bool isReady { get; private set; }

    public static STRemoteConfig instance
    {
        get
        {
            return Instance;
        }
    }

    private void Awake()
    {
        TextAsset localConfig = Resources.Load<TextAsset>("remoteconfig");
        foreach (XElement configVar in XElement.Parse(localConfig.text).Elements("var"))
        {
            configVars[configVar.Attribute("key").Value] = configVar.Attribute("value").Value;
        }

        Debug.Log("STRemoteConfig::Awake - " + configVars.Count + " values loaded from remoteconfig.xml");
        isReady = true;
    }
}
