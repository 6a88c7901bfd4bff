using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads a caret-delimited table. The first line holds the headings, and each column from
/// LanguageIndex onward is named by its locale string.
/// </summary>
public class StringsDeserializer
{
    /// <summary>
    /// Column 0 is not read, so the ID is in the second column.
    /// </summary>
    public const int IDIndex = 1;
    public const int TagsIndex = 2;
    public const int LanguageIndex = 3;

    public static List<StringItemDefinition> Deserialize(MemoryStream stream)
	{
        List<StringItemDefinition> results = new List<StringItemDefinition>();

		using (StreamReader reader = new StreamReader(stream))
		{
            string line = string.Empty;
            
            string[] headings = null;

            while (!reader.EndOfStream)
            {
                // Read the next line
                line = reader.ReadLine();

                // If we don't have a heading yet, this most be the first line in the file
                if (headings == null)
                {
                    // Process part and set to headings
                    StringsDeserializer.ProcessParts(line, out headings);

                    // Skip to the next line in the file
                    continue;
                }
                else
                {
                    string[] parts = null;

                    // Process the line and check for valid content
                    if (!StringsDeserializer.ProcessParts(line, out parts))
                    {
                        continue;
                    }

                    StringItemDefinition def = new StringItemDefinition();

                    // ProcessParts has skipped rows with fewer than three cells, so the ID and tags
                    // are there.
                    def.Key = parts[StringsDeserializer.IDIndex];
                    def.Tags = parts[StringsDeserializer.TagsIndex];

                    for (int i = StringsDeserializer.LanguageIndex; i < parts.Length; i++)
                    {
                        string header = null;

                        // Cells beyond the last heading are ignored; for example, with 5 headings
                        // only parts[3] and parts[4] are used.
                        if (i > headings.Length - 1)
                        {
                            // There are more data values that there are headings
                            break;
                        }
                        else
                        {

                            header = headings[i];
                        }
                        
                        // Replace newlines if we have them
                        if (parts[i].Contains(@"\n"))
                        {
                            // A literal backslash-n in the data becomes a real line break on the
                            // current platform.
                            parts[i] = parts[i].Replace(@"\n", System.Environment.NewLine);
                        }

                        // A missing or empty cell is stored as an empty string, which GetText
                        // treats as untranslated.
                        def.Translations[header] = parts[i];
                    }

                    results.Add(def);
                }
            }
        }

        return results;
	}

    /// <summary>
    /// Returns false for rows with an empty ID so that blank or comment rows are skipped.
    /// </summary>
    private static bool ProcessParts(string line, out string[] parts)
    {
        // Split on the caret delimiter
        parts = line.Split(new char[] { '^' });

        // Trim off any leading and trailing pipe characters
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i] = parts[i].Trim(new char[] { '|' });
        }

        // Return true, unless the row has no tags cell or the ID is empty - in that case return false.
        return parts.Length > TagsIndex && !string.IsNullOrEmpty(parts[IDIndex]);
    }
}
