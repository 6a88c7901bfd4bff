using UnityEngine;

/// <summary>
/// Receives the marketing service's callbacks (sent to its object by name, as native plugins do)
/// and tells the current listener: a message shown, each frame while it shows, a custom button's
/// response.
/// </summary>
public class STMarketingMessageReceiver : MonoBehaviour
{
    private STMarketingMessage _message;

    private void ShowMessage(string name)
    {
        _message = new STMarketingMessage(name);
        STMarketingMessageInterface.current.OnMessageShow(_message);
    }

    private void CustomButtonResponse(string response)
    {
        STMarketingMessageInterface.current.OnCustomButtonResponse(response);
    }

    private void Update()
    {
        if (_message != null && _message.isShowing)
        {
            STMarketingMessageInterface.current.OnMessageShowing(_message);
        }
    }
}
