/*
 * Equality comparer for the locale dictionary: SystemLanguage values compare directly and hash to
 * their underlying integer, through one shared Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class SystemLanguageComparer : IEqualityComparer<SystemLanguage>
{
    public static readonly SystemLanguageComparer Instance = new SystemLanguageComparer();

    public bool Equals(SystemLanguage x, SystemLanguage y)
    {
        return x == y;
    }

    public int GetHashCode(SystemLanguage obj)
    {
        return (int)obj;
    }
}
