/*
 * Checks LocalisationManager's text, locale and voice-over lookups, plus the readers and writer
 * for the locale, strings and voice-over files. The locale comes from CurrentLocale in
 * PlayerPrefs, then from the UI culture, then English. A change is saved and pushed to
 * LocaleChanged, FontManager and LocalizedUIText labels. Restart keeps PlayerPrefs, so a test that
 * needs a fresh choice deletes them. The last tests cover ScreenshotManager's delayed callback and
 * how ServiceContainer and ServiceUpdater find and tick an IUpdatable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PriveTec;
using PriveTec.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalisationTests : GameTest
{
    private static LocalisationManager Localisation { get { return Singleton<LocalisationManager>.Instance; } }

    private static LocaleSetting Locale(string code)
    {
        return Localisation.SupportedLocales.First(l => l.LocaleString == code);
    }

    private static MemoryStream Stream(string text)
    {
        return new MemoryStream(Encoding.UTF8.GetBytes(text));
    }

    [Fact]
    public void GetTextUsesTheCurrentLocaleThenEnglish()
    {
        PlayerPrefs.SetString("CurrentLocale", "fr");

        // Lookups give French text when present and English when the French entry is missing.
        // Credits gives a marker naming the locale, and an unknown key gives KEY NOT FOUND.
        Assert.Equal("Bonjour !", Localisation.GetText("Hello"));
        Assert.Equal("Goodbye!", Localisation.GetText("Goodbye"));
        Assert.Equal("UNDEFINED (Français (fr))", Localisation.GetText("Credits"));
        Assert.Equal("KEY NOT FOUND", Localisation.GetText("NoSuchKey"));
    }

    [Fact]
    public void TheSystemLanguageIsTheFirstLocaleAndAnUnsupportedOneIsEnglish()
    {
        // With no locale saved, a supported system language is chosen.
        System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("ja-JP");
        Localisation.Initialize();
        Assert.Equal("ja", Localisation.CurrentLocale.LocaleString);

        Restart();
        System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("sv-SE");
        // Restart keeps PlayerPrefs, so the saved choice is deleted; the unsupported Swedish
        // culture then falls back to English.
        PlayerPrefs.DeleteAll();
        Localisation.Initialize();
        Assert.Equal("en", Localisation.CurrentLocale.LocaleString);
    }

    [Fact]
    public void ALocaleChangePersistsAndTellsTheFontAndTextListeners()
    {
        Text text = null;
        LocaleSetting told = null;
        UnityHost.LoadScene(() =>
        {
            new GameObject("Bootstrap").AddComponent<Bootstrap>();
            GameObject label = new GameObject("Title");
            text = label.AddComponent<Text>();
            label.AddComponent<LocalizedUIText>().localisationKey = "Hello";
        });
        Assert.Equal("Hello!", text.text);
        Assert.Equal("HELVETICAROUNDEDLTSTD BD", text.font.name);
        Localisation.LocaleChanged += locale => told = locale;

        // Setting the locale raises LocaleChanged, refreshes the label text and swaps the
        // FontManager font, which the label then uses.
        Localisation.CurrentLocale = Locale("ja");

        Assert.Equal("ja", told.LocaleString);
        Assert.Equal("こんにちは！", text.text);
        Assert.Equal("GenJyuuGothicX-Bold", Singleton<FontManager>.Instance.Font.name);
        Assert.Same(Singleton<FontManager>.Instance.Font, text.font);
        Restart();
        // The choice is saved, and Initialize restores it after a relaunch.
        Assert.Equal("ja", PlayerPrefs.GetString("CurrentLocale"));
        Singleton<LocalisationManager>.Instance.Initialize();
        Assert.Equal("ja", Localisation.CurrentLocale.LocaleString);
    }

    [Fact]
    public void VoiceOversLoadByLocaleWithEnglishFallbackAndAreReloadedAfterAChange()
    {
        AudioClip clip;
        VoiceOverCharacterSource source;
        Localisation.Initialize();
        VoiceOverItemReference hello = new VoiceOverItemReference { Reference = "Hello" };

        Assert.True(Localisation.TryLoadVoiceOverClip(hello, out clip, out source));
        Assert.Same(Resources.Load<AudioClip>("VoiceOvers/en/Hello"), clip);
        Assert.Equal(VoiceOverCharacterSource.Narrator, source);

        Localisation.CurrentLocale = Locale("ja");
        Assert.True(Localisation.TryLoadVoiceOverClip(hello, out clip, out source));
        // Japanese has its own Hello clip; TapTheBook has none in Japanese and falls back to the
        // English clip.
        Assert.Same(Resources.Load<AudioClip>("VoiceOvers/ja/Hello"), clip);
        Assert.True(Localisation.TryLoadVoiceOverClip(new VoiceOverItemReference { Reference = "TapTheBook" }, out clip, out source));
        Assert.Same(Resources.Load<AudioClip>("VoiceOvers/en/TapTheBook"), clip);

        // 'NONE' loads nothing; an unknown reference also fails and is logged.
        Assert.False(Localisation.TryLoadVoiceOverClip(new VoiceOverItemReference { Reference = "NONE" }, out clip, out source));
        Assert.False(Localisation.TryLoadVoiceOverClip(new VoiceOverItemReference { Reference = "Missing" }, out clip, out source));
        Assert.True(Logged("The VoiceOver Reference 'Missing' does not exist"));
    }

    [Fact]
    public void TheVoiceOverIndexIsWrittenAndReadBack()
    {
        VoiceOverItemDefinition item = new VoiceOverItemDefinition { Key = "Wave", Source = VoiceOverCharacterSource.SecondaryCharacter };
        item.Paths["en"] = "VoiceOvers/en/Wave";
        item.Paths["fr"] = "NONE";
        item.Paths["ja"] = string.Empty;
        string path = Path.Combine(DataPath, "VoiceOvers.xml");

        // Writing drops the 'NONE' and empty paths, so only the English path is read back. Hush,
        // with no paths, reads back empty.
        VoiceOverSerializer.Serialize(new List<VoiceOverItemDefinition> { item, new VoiceOverItemDefinition { Key = "Hush", Source = VoiceOverCharacterSource.Narrator } }, path);
        List<VoiceOverItemDefinition> read = VoiceOverDeserializer.Deserialize(new MemoryStream(File.ReadAllBytes(path)));

        Assert.Equal(new[] { "Wave", "Hush" }, read.Select(d => d.Key));
        Assert.Equal(VoiceOverCharacterSource.SecondaryCharacter, read[0].Source);
        Assert.Equal(VoiceOverCharacterSource.Narrator, read[1].Source);
        Assert.Equal(new Dictionary<string, string> { { "en", "VoiceOvers/en/Wave" } }, read[0].Paths);
        Assert.Empty(read[1].Paths);
    }

    [Fact]
    public void TheDeserializersSkipTheHeaderAndBadRowsAndTrimPipes()
    {
        // The header row is skipped and pipes are trimmed. Blank rows, rows with fewer than three
        // fields, an empty language and a name SystemLanguage lacks are all dropped, leaving
        // English and German.
        Dictionary<SystemLanguage, LocaleSetting> locales = LocaleDeserializer.Deserialize(Stream(
            "Language^Locale^Name\n|English^en^English|\n\nSpanish\nKlingon^tlh^Klingon\n^xx^Nobody\nFrench^fr\nGerman^de^Deutsch\n"));
        Assert.Equal(new[] { SystemLanguage.English, SystemLanguage.German }, locales.Keys.OrderBy(k => k));
        Assert.Equal("English", locales[SystemLanguage.English].Language);

        // Rows with one field, two fields or an empty ID are dropped. A literal backslash-n
        // becomes Environment.NewLine, a column beyond the header is ignored, and an empty
        // translation is kept as an empty string.
        List<StringItemDefinition> strings = StringsDeserializer.Deserialize(Stream(
            "|^ID^Tags^en^fr\n|^Two^T^One\\nTwo^Un^extra|\n\nSolo\n|^Short\n|^^T^no id^\n|^Empty^T^^\n"));
        Assert.Equal(new[] { "Two", "Empty" }, strings.Select(s => s.Key));
        Assert.Equal("One" + System.Environment.NewLine + "Two", strings[0].Translations["en"]);
        Assert.Equal(2, strings[0].Translations.Count);
        Assert.Equal(string.Empty, strings[1].Translations["fr"]);
    }

    [Fact]
    public void AScreenshotOnTheAndroidPlayerReportsAnExceptionAfterAFrame()
    {
        ScreenshotManager.SaveImageResult result = null;

        // The callback runs after a frame, not during the call. The save reports Exception, with a
        // path under DataPath and no file written.
        Singleton<ScreenshotManager>.Instance.SaveImageAsync(new Texture2D(4, 4), "shot", ScreenshotManager.ImageType.Png, r => result = r);
        Assert.Null(result);
        UnityHost.RunFrame();

        Assert.Equal(ScreenshotManager.Status.Exception, result.Status);
        Assert.Equal(DataPath + "/shot.png", result.Path);
        Assert.False(File.Exists(result.Path));
    }

    /// <summary>
    /// Counts its Update calls, so the test can tell how many frames reached it.
    /// </summary>
    private class Counter : IUpdatable
    {
        public int Updates;

        public void Update() { Updates++; }
    }

    [Fact]
    public void ServicesAreFoundByTheirTypeAndUpdatablesRunEachFrame()
    {
        Counter counter = new Counter();
        // Registered under IUpdatable, the service is found by that type only; asking for Counter
        // returns null.
        ServiceContainer.AddService<IUpdatable>(counter);
        Assert.Same(counter, ServiceContainer.GetService<IUpdatable>());
        Assert.Null(ServiceContainer.GetService<Counter>());

        Singleton<ServiceUpdater>.Instance.Add(counter);
        UnityHost.RunFrames(3);
        // Three frames run while it is added and two after removal, so the count stops at 3.
        Singleton<ServiceUpdater>.Instance.Remove(counter);
        UnityHost.RunFrames(2);

        Assert.Equal(3, counter.Updates);
    }
}
