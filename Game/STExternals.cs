using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;
using Facebook.Unity;
using LocalyticsUnity;

public class STExternals : MonoBehaviour {
  static bool _isVerboseLoggingEnabled = false;
  public static bool isVerboseLoggingEnabled { get {return _isVerboseLoggingEnabled;} }

  void Awake() {

  }

  void Start() {
    XElement root = LoadXmlRoot("STExternalsConfig");
    if (root != null) {
      XElement misc = GetFirstElementWithName(root, "Misc");
      if (misc != null && misc.Attribute("verboseLogging") != null) {
        _isVerboseLoggingEnabled = XmlConvert.ToBoolean(misc.Attribute("verboseLogging").Value);
        STAnalyticsEvent.EnableVerboseLogging();
      }
    }

    InitFaceBook();

    Debug.Log("Initialising AppsFlyer");
    if(InitAppsFlyer())
      Debug.Log("AppsFlyer Initialised");
    else
      Debug.LogError("AppsFlyer Init Failed!");

    Debug.Log("Initialising Localytics");
    if(InitLocalytics())
      Debug.Log("Localytics Initialised");
    else
      Debug.LogError("Localytics Init Failed!");

    // Make external gameobject persistent
    DontDestroyOnLoad(gameObject);
  }

  void InitFaceBook()
  {
    Debug.Log("Initialising FaceBook");
    FB.Init(this.SetInit, this.OnHideUnity);
  }

  private void SetInit()
  {
    FB.ActivateApp();
    Debug.Log("FaceBook Initialised");
  }

  private void OnHideUnity(bool isGameShown)
  {
  }

  bool InitAppsFlyer() {
    AppsFlyer.setIsDebug(_isVerboseLoggingEnabled);
    XElement root = LoadXmlRoot("STExternalsConfig");
    if(root == null)
    {
      Debug.LogError("settings xml file not found");
      return false;
    }

    XElement appsFlyerElement = GetFirstElementWithName(root, "AppsFlyer");
    if(appsFlyerElement == null)
    {
      Debug.LogError("No AppsFlyer element found in STExternalsConfig.xml");
      return false;
    }

    string devKey = GetStringAttributeFromElement(appsFlyerElement, "DevKey");
    if(devKey == string.Empty)
      return false;

    AppsFlyer.setAppsFlyerKey(devKey);

    // check current build platform is valid store and get API key based on that;
    string appStoreAPIKey;
    #if UNITY_EDITOR || UNITY_STANDALONE || USE_MOCK_STORE
    int activeStore= 1;
    #else
    XElement miscElement = GetFirstElementWithName(root, "Misc");
    int activeStore = -1;
    activeStore = GetIntAttributeFromElement(miscElement, "ActiveStore");
    #endif
    switch(activeStore)
    {
      case 1://Amazon currently assigned value in the plugin as a store to build for
        appStoreAPIKey = GetStringAttributeFromElement(appsFlyerElement, "Amazon_ApiKey");
        break;
      case 2://Google Play currently assigned value in the plugin as a store to build for
        appStoreAPIKey = GetStringAttributeFromElement(appsFlyerElement, "GooglePlay_ApiKey");
        break;
      default://the plugin does not have assigned value of store to build for
        Debug.Log("Ivalid Store");
        return false;
    }

    if(appStoreAPIKey == null || appStoreAPIKey == string.Empty)
      return false;

    AppsFlyer.setAppID(appStoreAPIKey);

    // initialization API
    AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
    
    AppsFlyer.trackAppLaunch();

    return true;
  }

  bool InitLocalytics()
  {
    Debug.Log("Initialising Localytics");
    XElement root = LoadXmlRoot("STExternalsConfig");
    if(root == null)
    {
      Debug.LogError("settings xml file not found");
      return false;
    }

    XElement localyticsElement = GetFirstElementWithName(root, "Localytics");
    if(localyticsElement == null)
    {
      Debug.LogError("No Localytics element found in STExternalsConfig.xml");
      return false;
    }

    int activeStore = -1;
    XElement miscElement = GetFirstElementWithName(root, "Misc");
    activeStore = GetIntAttributeFromElement(miscElement, "ActiveStore");

    int appIndex = -1;

    switch(activeStore)
    {
      case 0:
        appIndex = GetIntAttributeFromElement(localyticsElement, "iOS_AppIndex");
        break;
      case 1:
        break;
      case 2:
        appIndex = GetIntAttributeFromElement(localyticsElement, "Google_AppIndex");
        break;
      default:
        Debug.Log("Invalid Store");
        return false;
    }

    if(appIndex < 0)
    {
      Debug.LogError("Localytics - invalid app index");
      return false;
    }

    Application.RequestAdvertisingIdentifierAsync(
      (string advertisingId, bool trackingEnabled, string error) =>
      {
        Localytics.CustomerId = advertisingId;

        long[] installedAppsAttribute = {appIndex};
        Localytics.AddProfileAttributesToSet(LocalyticsProperties.InstalledAppsKey, installedAppsAttribute, Localytics.ProfileScope.Organization);

        Localytics.SetCustomDimension((int)STAnalyticsEvent.LocalyticsCustomDimensions.IsDebugBuild,
          Debug.isDebugBuild ? "true" : "false");

        LocaleSetting previousLocale = Singleton<LocalisationManager>.Instance.CurrentLocale;
        Singleton<LocalisationManager>.Instance.LocaleChanged += value => { UpdateLocalyticsLocale(value, previousLocale); previousLocale = value; };
        UpdateLocalyticsLocale(Singleton<LocalisationManager>.Instance.CurrentLocale, null);

        LocalyticsUnity.LocalyticsReceiverFactory.Construct("Localytics_Object");
        LocalyticsUnity.EndpointPollerFactory.Construct("EndpointPoller");
      }
    );

    LocalyticsUnity.AppStoreHandlerFactory.ConstructService("AppStoreHandler");
    LocalyticsUnity.SwipGateHandlerFactory.ConstructService("SwipeGateHandler");
    LocalyticsUnity.DeepLinkSystemFactory.ConstructService("DeepLinkSystem");
    LocalyticsUnity.DeepLinksNativeHandlerFactory.Construct("DeepLinksHandler");

    return true;
  }

  private void UpdateLocalyticsLocale(LocaleSetting value, LocaleSetting previousLocale)
  {
    Localytics.SetCustomDimension((int)STAnalyticsEvent.LocalyticsCustomDimensions.CurrentlySelectedLocale,
        value.LocaleString);

    if(previousLocale != null && previousLocale.LocaleString != value.LocaleString)
    {
      var eventAttributes = new Dictionary<string, string>
      {
        { "changed_to", value.LocaleString},
        { "changed_from", previousLocale.LocaleString}
      };

      Localytics.TagEvent("options.language_changed", eventAttributes);
    }
  }

  XElement GetFirstElementWithName(XElement rootElement, string name)
  {
    var elementsMatchedWithName = rootElement.Descendants()
      .Where(element => element.Name.LocalName == name);

    if(elementsMatchedWithName == null || elementsMatchedWithName.Count() == 0)
      return null;
    else
      return elementsMatchedWithName.First();
  }

  XElement LoadXmlRoot(string path)
  {
    var dataText = Resources.Load<TextAsset>(path);
    if(!dataText)
    {
      Debug.LogError("Failed to load XML file : " + path);
      return null;
    }
    
    return XElement.Parse(dataText.text);
  }

  string GetStringAttributeFromElement(XElement element, string attribute)
  {
    if(attribute == null)
    {
      Debug.LogError("Null Attribute");
      return string.Empty;
    }
    
    // check for attributes
    if(element.Attribute(attribute) != null)
      return element.Attribute(attribute).Value;
    return string.Empty;
  }

  int GetIntAttributeFromElement(XElement element, string attribute)
  {
    if(attribute == null)
    {
      Debug.LogError("Null Attribute");
      return -1;
    }
    
    // check for attributes
    if(element.Attribute(attribute) != null)
      return XmlConvert.ToInt32(element.Attribute(attribute).Value);
    return -1;
  }
}
