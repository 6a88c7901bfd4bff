/// <summary>
/// The kinds of value PlayerPrefs stores under a key.
/// </summary>
public enum PlayerPrefKeyType
{
    Int,
    Float,
    String
}
