/// <summary>
/// GetKeyChainSession returns the same constant string on every call; instances hold no state.
/// </summary>
public class KeyChainServiceHandler
{
    public KeyChainServiceHandler()
    {
    }

    public static string GetKeyChainSession()
    {
        return "Editor-Test";
    }
}
