using System;
using UnityEngine;

[Serializable]
public class JavascriptTest : MonoBehaviour {
	public JavascriptTest() {
	}

	public virtual void Start() {
		STAnalyticsEvent.LogPayment("test_product", 1f, "USD");
		STAnalyticsEvent analyticsEvent1 = new STAnalyticsEvent("demo event");
		analyticsEvent1.Add("demo_key", "demo_value");
		analyticsEvent1.Send();
	}

	public virtual void Main() {
	}
}
