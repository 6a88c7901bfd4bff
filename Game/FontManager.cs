/*
 * Chooses a font per locale, keeps it in Font, and raises FontChanged whenever LocalisationManager
 * changes locale. OnInitialize subscribes and then applies the current locale at once, so Font is
 * set and listeners are notified before any later change.
 */
using System;
using UnityEngine;

public class FontManager : Singleton<FontManager>
{
    public event Action<Font> FontChanged;

    public Font Font = null;

    protected override void OnInitialize()
    {
        Singleton<LocalisationManager>.Instance.LocaleChanged += Instance_LocaleChanged;
        Instance_LocaleChanged(Singleton<LocalisationManager>.Instance.CurrentLocale);
        
        base.OnInitialize();
    }

    private void Instance_LocaleChanged(LocaleSetting value)
    {
        // Font is assigned before the event fires, so handlers reading Font see the new value.
        this.Font = this.GetFont(value);
        Debug.LogFormat("FontManager::LocaleChanged - Set Font to '{0}'", Font);

        if (this.FontChanged != null) { this.FontChanged(this.Font); }
    }

    /// <summary>
    /// Returns the font to use for the specified Locale
    /// </summary>
    public Font GetFont(LocaleSetting value)
    {
        Font font = null;

        // Matches the exact locale strings "ja", "ko" and "zh-Hans". Any other locale string,
        // including another Chinese variant, gets the default font. Resources.Load returns null
        // when an asset path is absent.
        switch (value.LocaleString)
        {
            case "ja":
                font = Resources.Load<Font>("Fonts/GenJyuuGothicX-Bold");
                break;
            case "ko":
                font = Resources.Load<Font>("Fonts/DXRoundB");
                break;
            case "zh-Hans":
                font = Resources.Load<Font>("Fonts/StandardRoundedGBK");
                break;
            default:
                font = Resources.Load<Font>("Fonts/HELVETICAROUNDEDLTSTD BD");
                break;
        }
        
        return font;
    }
}
