/*
 * Immutable pairing of a SystemLanguage with its locale string and display name; ToString yields,
 * for example, "Japanese (ja)".
 */
using UnityEngine;

public class LocaleSetting
{
	public readonly SystemLanguage SystemLanguage = 0;

	public readonly string Language;

	public readonly string LocaleString;

	/// <summary>
	/// The locale string comes before the display name here, unlike the order in which the fields
	/// are declared.
	/// </summary>
	public LocaleSetting(SystemLanguage systemLanguage, string locale, string language)
	{
		this.SystemLanguage = systemLanguage;
		this.LocaleString = locale;
		this.Language = language;
	}

	public override string ToString()
	{
		return string.Format("{0} ({1})", this.Language, this.LocaleString);
	}
}
