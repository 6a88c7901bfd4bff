/*
 * Attribute for fields only, allowed at most once per field, that carries a PlayerPrefKeyType and
 * a DisplayOnly flag defaulting to false.
 */
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class PlayerPrefKeyAttribute : Attribute
{
    public readonly PlayerPrefKeyType Type;
    public readonly bool DisplayOnly;

    public PlayerPrefKeyAttribute(PlayerPrefKeyType type, bool displayOnly = false)
    {
        this.Type = type;
        this.DisplayOnly = displayOnly;
    }
}
