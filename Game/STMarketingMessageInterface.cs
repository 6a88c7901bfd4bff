/// <summary>
/// Listener for the messages the marketing service shows. The listener constructed last is the
/// current one, told by STMarketingMessageReceiver.
/// </summary>
public abstract class STMarketingMessageInterface
{
    public static STMarketingMessageInterface current { get; private set; }

    protected STMarketingMessageInterface()
    {
        current = this;
    }

    public abstract void OnMessageShow(STMarketingMessage message);

    public abstract void OnMessageShowing(STMarketingMessage message);

    public abstract void OnMessageDismiss(STMarketingMessage message);

    public abstract void OnCustomButtonResponse(string message);
}
