using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// Writes voice-over definitions in the XML layout that VoiceOverDeserializer reads back.
/// </summary>
public class VoiceOverSerializer
{
    public static void Serialize(List<VoiceOverItemDefinition> items, string path)
    {
        var settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.NewLineChars = "\n"; // This forces writes a line end in the file to be '\n' instead of '\r\n' - helps for working with the file in mac and Git for local dev

        using (XmlWriter writer = XmlWriter.Create(path, settings))
        {
            writer.WriteElement("VoiceOvers", () =>
            {
                foreach (var item in items)
                {
                    Serialize(item, writer);
                }
            });
        }
    }

    private static void Serialize(VoiceOverItemDefinition item, XmlWriter writer)
    {
        writer.WriteElement("Item", () =>
        {
            writer.WriteElement("Key", item.Key);
            // Enum names match the strings ReadSource expects.
            writer.WriteElement("Source", item.Source.ToString());

            foreach (var kvp in item.Paths)
            {
                // Locales with no path are left out, so reading the file back gives a Paths
                // dictionary without them.
                if (string.IsNullOrEmpty(kvp.Value) || kvp.Value == "NONE") { continue; }

                writer.WriteElement("Locale", (Action)null, new XmlExtensions.Attribute("Key",    kvp.Key),
                                                            new XmlExtensions.Attribute("Value",  kvp.Value));
            }
        });
    }
}
