/// <summary>
/// The mode the home scene starts in: the snuffy-ball activity, or the house (the default).
/// </summary>
public static class GameModeSelection
{
    public static bool SNUFFY_ACTIVITY = false;
}
