/*
 * Singleton that loads locale, text-string and voice-over data from Resources during OnInitialize
 * and picks the current locale from PlayerPrefs or the system language. It then serves translated
 * text and cached voice-over clips. Setting CurrentLocale saves the choice, unloads and clears the
 * clip cache, and raises LocaleChanged. GetText initializes on demand, while the other members
 * rely on OnInitialize having already run. Both lookups fall back to English, and the locale data
 * must contain an English entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class LocalisationManager : Singleton<LocalisationManager>
{
	public event Action<LocaleSetting> LocaleChanged;

	private Dictionary<SystemLanguage, LocaleSetting> locales = new Dictionary<SystemLanguage, LocaleSetting>();

	private Dictionary<string, VoiceOverItemDefinition> voiceOverIndex;

	/// <summary>
	/// Caches clips loaded for the current locale, keyed by reference; the cache is emptied
	/// whenever the locale changes.
	/// </summary>
	private Dictionary<string, AudioClip> voiceOverClips;

	private LocaleSetting currentLocale = null;

	private Dictionary<string, StringItemDefinition> textStrings;
	
	public LocaleSetting CurrentLocale
	{
		get
		{
			return this.currentLocale;
		}
		set
		{
			// The comparison is by reference, so assigning the same instance does nothing and
			// raises no event. The value must not be null, because its LocaleString is read next.
			if (currentLocale != value)
			{
				currentLocale = value;

                PlayerPrefs.SetString("CurrentLocale", value.LocaleString);

                // Clips are unloaded before the cache is cleared, so the next TryLoadVoiceOverClip
                // loads the path for the new locale.
                foreach (var clip in voiceOverClips)
				{
					Resources.UnloadAsset(clip.Value);
				}

				this.voiceOverClips.Clear();

				// The event fires before PlayerPrefs.Save, and handlers already see the new
				// CurrentLocale.
				if (this.LocaleChanged != null) { this.LocaleChanged(this.currentLocale); }
                
                PlayerPrefs.Save();
                
                Debug.Log("LocalisationManager::SetCurrentLocale - Setting Locale to '" + value.ToString() + "'.");
            }
        }
	}
	
	/// <summary>
	/// Returns the live values of the dictionary, in its enumeration order.
	/// </summary>
	public ICollection<LocaleSetting> SupportedLocales
	{
		get
		{
			return this.locales.Values;
		}
	}

	/// <summary>
	/// The order matters. InitializeLocale runs last because it needs the loaded locales and an
	/// existing voiceOverClips, which the CurrentLocale setter iterates.
	/// </summary>
	protected override void OnInitialize()
	{
		this.locales = new Dictionary<SystemLanguage, LocaleSetting>();
		this.voiceOverClips = new Dictionary<string, AudioClip>();
		this.textStrings = new Dictionary<string, StringItemDefinition>();

		this.ReadLocales();
		this.OutputLocales();
		this.ReadTextStrings();
		this.ReadVoiceOverDefinitions();

		this.InitializeLocale();
	}

	private void InitializeLocale()
	{
		// Unity's GetString returns an empty string for a missing key, so the first run falls back
		// to the system language.
		string locale = PlayerPrefs.GetString("CurrentLocale");

		if (string.IsNullOrEmpty(locale))
		{
			this.CurrentLocale = this.ConvertToLocale(Application.systemLanguage);
		}
		else
		{
			this.CurrentLocale = this.ConvertToLocale(locale);
		}
	}

	/// <summary>
	/// Attempts to load a voice over AudioClip from Resources for the specified VoiceOverItemReference
	/// </summary>
	public bool TryLoadVoiceOverClip(VoiceOverItemReference iRef, out AudioClip clip, out VoiceOverCharacterSource source)
	{
		clip = null;
		source = VoiceOverCharacterSource.MainCharacter; // Dummy Value

		if (iRef == null)
		{
			Debug.Log("Null");
			return false;
		}

		// "NONE" is treated as a sentinel for no voice over, just like an empty reference.
		if (string.IsNullOrEmpty(iRef.Reference) || iRef.Reference == "NONE") { return false; }

		VoiceOverItemDefinition def = null;

		// Resolution order: the cached clip first, then the current locale's path, then the "en"
		// path. For example, with the locale set to "ko" and only an "en" path defined, the
		// English clip is loaded and cached under the reference.
		if (this.voiceOverIndex.TryGetValue(iRef.Reference, out def))
		{
			source = def.Source;

			if (this.voiceOverClips.TryGetValue(iRef.Reference, out clip))
			{
				return true;
			}

            string path = string.Empty;
			if (def.Paths.TryGetValue(this.currentLocale.LocaleString, out path) || def.Paths.TryGetValue("en", out path))
			{
				clip = Resources.Load<AudioClip>(path);

				if (clip != null)
				{
					this.voiceOverClips.Add(iRef.Reference, clip);

					return true;
				}
				else
				{
					Debug.LogError(string.Format("LocalisationManager::TryLoadVoiceOverClip - An error occured trying to load the AudioClip at '{0}' for '{1}'.", path, iRef.Reference));
				}
            }

			// path is null only when neither the locale nor "en" had an entry; otherwise the path
			// exists but failed to load.
			if (!string.IsNullOrEmpty(path))
			{
				Debug.LogWarningFormat("LocalisationManager::TryLoadVoiceOverClip - Cannot find Voice Over '{0}' for locale '{1}'.", path, this.CurrentLocale);
			}
			else
			{
				Debug.LogWarningFormat("LocalisationManager::TryLoadVoiceOverClip - No path specified for VoiceOverReference '{0}' for locale '{1}'.", iRef.Reference, this.CurrentLocale);
			}
		}
		else
		{
			Debug.LogWarningFormat("LocalisationManager::TryLoadVoiceOverClip - The VoiceOver Reference '{0}' does not exist in the localistion data set.", iRef.Reference);
		}

		return false;
	}

	private void ReadVoiceOverDefinitions()
	{
		try
		{
			TextAsset data = Resources.Load<TextAsset>("Data/VoiceOvers");

			using (MemoryStream ms = new MemoryStream(data.bytes))
			{
				List<VoiceOverItemDefinition> items = VoiceOverDeserializer.Deserialize(ms);

				// Duplicate keys in the data keep the last definition.
				this.voiceOverIndex = new Dictionary<string, VoiceOverItemDefinition>(items.Count);

				for (int i = 0; i < items.Count; i++)
				{
					VoiceOverItemDefinition def = items[i];
					this.voiceOverIndex[def.Key] = def;
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log(string.Format("LocalisationManager::ReadVoiceOverDefinitions - An exception of type '{0}' occurred loading 'Data/VoiceOvers'", e.GetType()));
			Debug.LogException(e);

			// On any failure, both dictionaries are reset so that later lookups find nothing
			// instead of throwing on null.
			this.voiceOverIndex = new Dictionary<string, VoiceOverItemDefinition>();
			this.voiceOverClips = new Dictionary<string, AudioClip>();
		}
	}

	private void ReadTextStrings()
	{
		try
		{
			TextAsset data = Resources.Load<TextAsset>("Data/Strings");

			using (MemoryStream ms = new MemoryStream(data.bytes))
			{
				List<StringItemDefinition> items = StringsDeserializer.Deserialize(ms);

				// textStrings is not cleared first, and a repeated key keeps the last definition
				// read.
				for (int i = 0; i < items.Count; i++)
				{
					StringItemDefinition def = items[i];
					this.textStrings[def.Key] = def;
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log(string.Format("LocalisationManager::ReadTextStrings - An exception of type '{0}' occurred loading 'Data/Strings'", e.GetType()));
			Debug.LogException(e);

			this.textStrings = new Dictionary<string, StringItemDefinition>();
		}
	}

	private void ReadLocales()
	{
		try
		{
			TextAsset data = Resources.Load<TextAsset>("Data/Locales");

			using (MemoryStream ms = new MemoryStream(data.bytes))
			{
				this.locales = LocaleDeserializer.Deserialize(ms);
			}
		}
		catch (Exception e)
		{
			Debug.Log(string.Format("LocalisationManager::ReadLocales - An exception of type '{0}' occurred loading 'Data/Locales'", e.GetType()));
			Debug.LogException(e);

			this.locales = new Dictionary<SystemLanguage, LocaleSetting>();
		}
	}

	/// <summary>
	/// Calls to this method are removed at compile time unless DEBUG is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	private void OutputLocales()
	{
		StringBuilder builder = new StringBuilder();
		builder.AppendLine("==== LOCALES =====");

		foreach (KeyValuePair<SystemLanguage, LocaleSetting> set in locales)
		{
			builder.AppendLine(set.Value.ToString());
		}

		Debug.Log(builder.ToString());
	}	

	public string GetText(string key)
	{
		// Lazy initialization lets UI components ask for text before anything has called
		// Initialize.
		if (!this.IsInitialized)
		{
			this.Initialize();
		}

		string output = string.Empty;

		StringItemDefinition def = null;

		if (this.textStrings.TryGetValue(key, out def))
		{
			// An empty translation counts as missing. A key with an empty "ja" cell and an "en"
			// value of "Play" returns "Play" under Japanese.
			if (def.Translations.TryGetValue(this.currentLocale.LocaleString, out output) && !string.IsNullOrEmpty(output))
			{
				return output;
			}
			else
			{
				// Current Language Not Found, use English;
				Debug.LogWarningFormat("LocalisationManager::GetText - Cannot find text string value for '{0}' in locale '{1}'", key, this.currentLocale);

				if (def.Translations.TryGetValue("en", out output) && !string.IsNullOrEmpty(output))
				{
					return output;
				}

				// Produces text like "UNDEFINED (Japanese (ja))" through LocaleSetting.ToString.
				output = string.Format("UNDEFINED ({0})", this.currentLocale);
			}
		}
		else
		{
			Debug.LogWarningFormat("LocalisationManager::GetText - The key '{0}' does not exist in the localisation data set.", key);

			output = "KEY NOT FOUND";
		}

		return output;
	}

	private LocaleSetting ConvertToLocale(SystemLanguage language)
	{
		LocaleSetting setting = null;

		if (this.locales.TryGetValue(language, out setting))
		{
			return setting;
		}

		Debug.Log(string.Format("LocalisationManager::ConvertToLocale - System Language '{0}' is not supported, defaulting to English", language));
		// Throws if the locale data has no English entry.
		return this.locales[SystemLanguage.English];
	}

	/// <summary>
	/// Returns the LocalSetting for the provided localeString
	/// </summary>
	private LocaleSetting ConvertToLocale(string localeString)
	{
		// A linear scan that returns the first locale whose string matches exactly, in dictionary
		// enumeration order.
		foreach (var kvp in this.locales)
		{
			if (kvp.Value.LocaleString == localeString)
			{
				return kvp.Value;
			}
		}

		Debug.Log(string.Format("LocalisationManager::ConvertToLocale - Locale String '{0}' could not be found in the collection, defaulting to English", localeString));
		return this.locales[SystemLanguage.English];
	}
}
