/*
 * Parses a caret-delimited text asset into locale settings keyed by SystemLanguage. Each data row
 * holds an enum name, a locale string and a display name. Cells are stripped of surrounding '|'
 * characters, e.g. "|Japanese|^|ja|^|Japanese|". The first line is a header, and bad rows are
 * logged and skipped. A later row for the same language replaces an earlier one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LocaleDeserializer
{
	public static Dictionary<SystemLanguage, LocaleSetting> Deserialize(MemoryStream stream)
	{
		Dictionary<SystemLanguage, LocaleSetting> locales = new Dictionary<SystemLanguage, LocaleSetting>(SystemLanguageComparer.Instance);

		Type languageType = typeof(SystemLanguage);

		using (StreamReader reader = new StreamReader(stream))
		{
			string line = string.Empty;
			int lineNumber = -1;

			while (!reader.EndOfStream)
			{
				line = reader.ReadLine();
				lineNumber++;

				// Skip first line
				if (lineNumber == 0) { continue; }

				string[] parts = line.Split(new char[] {'^'});

				for (int i = 0; i < parts.Length; i ++)
				{
					parts[i] = parts[i].Trim(new char[] { '|' });
				}

				// A blank row, or one with a single cell, is skipped here like an empty cell.
				if (parts.Length < 2 || string.IsNullOrEmpty(parts[0]) || string.IsNullOrEmpty(parts[1]))
				{
					Debug.LogWarningFormat("LocaleDeserialize::Deserialize - Empty cell contents encountered in Locales text file at line '{0}' - Skipping.", lineNumber);
					continue;
				}

				try
				{
					// Enum.Parse is case-sensitive here, so a name that doesn't match a
					// SystemLanguage member throws and is skipped by the catch.
					SystemLanguage language = (SystemLanguage)Enum.Parse(languageType, parts[0]);

                    // A row with only two cells throws on parts[2] and is skipped by the catch.
                    // Assigning through the indexer rather than calling Add lets duplicates
                    // overwrite.
                    locales[language] = new LocaleSetting(language, parts[1], parts[2]);
				}
				catch (Exception e)
				{
					Debug.LogWarningFormat("LocaleDeserialize::Deserialize - An unhandled exception of Type '{0}' occured trying to process '{1}' at line '{2}' - Skipping.", e.GetType(), line, lineNumber);
					continue;
				}
			}
		}

		return locales;
	}
}
