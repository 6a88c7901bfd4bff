using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using LocalyticsUnity;

/// <summary>
/// One analytics event: a name and its attributes. Send hands it to the analytics backend,
/// Localytics; a later Add of the same key replaces the earlier value.
/// </summary>
public class STAnalyticsEvent
{
    /// <summary>
    /// The Localytics custom dimension slots the game sets.
    /// </summary>
    public enum LocalyticsCustomDimensions
    {
        IsDebugBuild = 0,
        CurrentlySelectedLocale = 1
    }

    private static bool _isVerboseLoggingEnabled = false;

    private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();

    public string Name { get; private set; }

    public STAnalyticsEvent(string name)
    {
        Name = name;
    }

    public void Add(string key, string value)
    {
        _attributes[key] = value;
    }

    public void Send()
    {
        if (_isVerboseLoggingEnabled)
        {
            Debug.Log("STAnalyticsEvent::Send - " + this);
        }

        if (_attributes.Count == 0)
        {
            Localytics.TagEvent(Name);
        }
        else
        {
            Localytics.TagEvent(Name, new Dictionary<string, string>(_attributes));
        }
    }

    public static void Send(string name)
    {
        new STAnalyticsEvent(name).Send();
    }

    /// <summary>
    /// A purchase reaches the backend as a "payment" event carrying product, price and currency.
    /// </summary>
    public static void LogPayment(string product, double price, string currency)
    {
        STAnalyticsEvent payment = new STAnalyticsEvent("payment");
        payment.Add("product", product);
        payment.Add("price", price.ToString(CultureInfo.InvariantCulture));
        payment.Add("currency", currency);
        payment.Send();
    }

    public static void EnableVerboseLogging()
    {
        _isVerboseLoggingEnabled = true;
    }

    public override string ToString()
    {
        return Name + " {" + string.Join(", ", _attributes.Select(a => a.Key + "=" + a.Value).ToArray()) + "}";
    }
}
