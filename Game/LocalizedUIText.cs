/*
 * Keeps a Text on the same GameObject showing the translation for localisationKey, and updates its
 * font, by subscribing to the locale and font events. It unsubscribes both handlers in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedUIText : MonoBehaviour
{
    private Text textBlock;

    public string localisationKey;


    private void Awake()
    {
        textBlock = this.GetComponent<Text>();

        // The argument is unused by the handler. GetText initializes the manager if needed, which
        // makes CurrentLocale non-null for the GetFont call below.
        this.LocaleChanged(Singleton<LocalisationManager>.Instance.CurrentLocale);
        Singleton<LocalisationManager>.Instance.LocaleChanged += this.LocaleChanged;

        this.UpdateFont(Singleton<FontManager>.Instance.GetFont(Singleton<LocalisationManager>.Instance.CurrentLocale));
        Singleton<FontManager>.Instance.FontChanged += UpdateFont;
    }

    private void LocaleChanged(LocaleSetting locale)
    {
        // Text is re-fetched by key on every locale change; an unknown key shows "KEY NOT FOUND".
        this.textBlock.text = Singleton<LocalisationManager>.Instance.GetText(this.localisationKey);
    }

    private void UpdateFont(Font font)
    {
        this.textBlock.font = font;
    }

    private void OnDestroy()
    {
        Singleton<LocalisationManager>.Instance.LocaleChanged -= this.LocaleChanged;
        Singleton<FontManager>.Instance.FontChanged -= this.UpdateFont;
    }

}
