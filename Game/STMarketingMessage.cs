/// <summary>
/// A marketing message on screen; Dismiss takes it down and tells the current listener.
/// </summary>
public class STMarketingMessage
{
    public string _name;

    public bool isShowing { get; private set; }

    public STMarketingMessage(string name)
    {
        _name = name;
        isShowing = true;
    }

    public void Dismiss()
    {
        isShowing = false;
        STMarketingMessageInterface.current.OnMessageDismiss(this);
    }
}
