using UnityEngine;

public class DemoMarketingMessageListenerImpl : STMarketingMessageInterface {
  private static DemoMarketingMessageListenerImpl _instance = null;
  private int _swrveMessageFrameCount;
  private int _maxFrames = 100;
  
  private DemoMarketingMessageListenerImpl() {
  }
  
  // instance of DemoMarketingMessageListenerImpl
  public static DemoMarketingMessageListenerImpl Instance {
    get {
      if(_instance == null) {
        _instance = new DemoMarketingMessageListenerImpl();
      }
      return _instance;
    }
  }
  
  // static initialisation for setting instance
  public static void Init(){
    // Replaces any existing instance and drops its frame count, whereas Instance only creates one
    // when none exists.
    _instance = new DemoMarketingMessageListenerImpl();
  }
  
  // called when an marketing message has been called to be shown
  public override void OnMessageShow(STMarketingMessage message) {
    Debug.Log("DemoSwrveMessageListener: Showing Swrve message - " + message._name);
    // The counter is one shared field, so each newly shown message restarts the timeout from zero.
    _swrveMessageFrameCount = 0;
  }
  
  // called every frame when a message is shown
  public override void OnMessageShowing(STMarketingMessage message) {
    _swrveMessageFrameCount++;
    
    // test code for dismissing marketing message after certain number of frames
    if(_swrveMessageFrameCount > _maxFrames) {
      // With _maxFrames at 100, this fires on the 101st showing frame, because the check is
      // strictly greater than.
      message.Dismiss();
      Debug.Log("DemoSwrveMessageListener: Timed manual dismiss of Swrve message");
    }
  }

  // called when a message is dismissed
  public override void OnMessageDismiss (STMarketingMessage message) {
    Debug.Log("DemoSwrveMessageListener: Dismissing Swrve message after " + _swrveMessageFrameCount + " frames");
  }
  
  // handle custom button click events sent from inside internal message
  public override void OnCustomButtonResponse(string message)
  {
    Debug.Log("DemoSwrveMessageListener: Custom response message: " + message);
  }
}
