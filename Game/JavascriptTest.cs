/*
 * On start, logs a test payment and sends one custom analytics event with a single key and value.
 */
using System;
using UnityEngine;

[Serializable]
public class JavascriptTest : MonoBehaviour {
	public virtual void Start() {
		STAnalyticsEvent.LogPayment("test_product", 1f, "USD");
		STAnalyticsEvent analyticsEvent = new STAnalyticsEvent("demo event");
		analyticsEvent.Add("demo_key", "demo_value");
		analyticsEvent.Send();
	}
}
