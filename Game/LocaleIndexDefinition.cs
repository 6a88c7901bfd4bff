/*
 * Serializable data holders for localisation. String definitions map locale strings to translated
 * text. Voice-over definitions map locale strings to Resources paths along with a speaking
 * character. The two reference classes wrap only a key naming one of these definitions.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StringItemDefinition
{
    public string Key;

    public string Tags;

    /// <summary>
    /// Keys are the locale header cells of the Strings file and are matched against
    /// LocaleSetting.LocaleString by GetText.
    /// </summary>
    public Dictionary<string, string> Translations;

    public StringItemDefinition()
    {
        this.Translations = new Dictionary<string, string>();
    }

    public override string ToString()
    {
        return this.Key;
    }
}

[System.Serializable]
public class StringItemReference
{
    public string Reference;
}

[System.Serializable]
public class VoiceOverItemDefinition
{
    public string Key;
    
    public VoiceOverCharacterSource Source;
    
    /// <summary>
    /// Keys are locale strings and values are Resources paths; an "en" entry serves as the fallback
    /// when loading.
    /// </summary>
    public Dictionary<string, string> Paths;

    public VoiceOverItemDefinition()
    {
        this.Paths = new Dictionary<string, string>();
        this.Source = VoiceOverCharacterSource.MainCharacter;
    }
}

[System.Serializable]
public class VoiceOverItemReference
{
    /// <summary>
    /// An empty Reference or "NONE" means no voice over; TryLoadVoiceOverClip returns false for
    /// both.
    /// </summary>
    public string Reference;
}
