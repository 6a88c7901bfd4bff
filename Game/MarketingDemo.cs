using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MarketingDemo : MonoBehaviour {
  public Text _logEventTextComponent;
  public Text _purchaseTextComponent;

  private bool _eventSending = false;
  private bool _purchaseSending = false;
  private string _tapTextEvent = "Tap to\nlog event";
  private string _tappedTextEvent = "Log event\nsent";
  private string _tapTextPurchase = "Tap to log\npurchase";
  private string _tappedTextPurchase = "Purchase\nevent sent";

  private void Start() {
    DemoMarketingMessageListenerImpl.Init ();
  }

  private void Update() {
    if(Input.touches.Length > 0 || Input.GetButton("Fire1")) {
      if(!_eventSending && !_purchaseSending) {
        float tapX = Input.touches.Length > 0 ? Input.touches[0].position.x : Input.mousePosition.x;
        if (tapX > Screen.width * 0.5f && !_eventSending) {
          _eventSending = true;
          StartCoroutine(SendDemoEvent());
        }
        else if (!_purchaseSending) {
          _purchaseSending = true;
          StartCoroutine(SendDemoPurchaseEvent());
        }
      }
    }
  }

  private IEnumerator SendDemoPurchaseEvent() {
    _purchaseTextComponent.text = _tappedTextPurchase;

    #if UNITY_ANDROID
    STAnalyticsEvent.LogPayment("test_product", 1.00, "USD");
    #else
    STAnalyticsEvent.LogPayment("test_product", 1.00, "USD", "random_transaction_id");
    #endif

    float waitTime = 0;
    while(waitTime < 1f)
    {
      waitTime += Time.deltaTime;
      yield return null;
    }
    
    _purchaseSending = false;
    _purchaseTextComponent.text = _tapTextPurchase;
  }
  
  private IEnumerator SendDemoEvent() {
    _logEventTextComponent.text = _tappedTextEvent;

    STAnalyticsEvent demoEvent = new STAnalyticsEvent("demo event");
    demoEvent.Add("demo_key", "demo_value");
    demoEvent.Send();

    float waitTime = 0;
    while(waitTime < 1f)
    {
      waitTime += Time.deltaTime;
      yield return null;
    }
    
    _eventSending = false;
    _logEventTextComponent.text = _tapTextEvent;
  }
  
}
