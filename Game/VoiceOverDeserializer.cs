/*
 * Reads the voice-over XML into definitions. The root VoiceOvers element contains Item elements.
 * Each Item holds Key, then Source, then any number of Locale elements whose Key and Value
 * attributes give a locale string and a Resources path. A missing or empty root yields an empty
 * list.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class VoiceOverDeserializer
{
    public static List<VoiceOverItemDefinition> Deserialize(MemoryStream stream)
    {
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.IgnoreComments = true;
        // Ignoring whitespace and comments lets each IsStartElement check land directly on the
        // next element.
        settings.IgnoreWhitespace = true;

        List<VoiceOverItemDefinition> items = new List<VoiceOverItemDefinition>();

        using (XmlReader reader = XmlReader.Create(stream, settings))
        {
            // An empty VoiceOvers element returns the empty list without reading further.
            if (reader.IsStartElement("VoiceOvers") && !reader.IsEmptyElement)
            {
                reader.ReadStartElement("VoiceOvers");

                // The loop stops at the first sibling that is not an Item, and ReadEndElement then
                // expects the closing VoiceOvers tag.
                while (reader.IsStartElement("Item"))
                {
                    items.Add(VoiceOverDeserializer.ReadItem(reader));
                }

                reader.ReadEndElement();
            }
        }

        return items;
    }

    private static VoiceOverItemDefinition ReadItem(XmlReader reader)
    {
        VoiceOverItemDefinition def = new VoiceOverItemDefinition();

        reader.ReadStartElement("Item");

        // Key must come before Source, and both before any Locale element.
        def.Key = reader.ReadElement("Key");
        def.Source = ReadSource(reader.ReadElement("Source"));

        while (reader.IsStartElement("Locale"))
        {
            // Attributes are read before ReadStartElement moves past the element. Locale is
            // expected to be an empty element whose data is entirely in attributes. A repeated
            // locale key keeps the last path.
            string locale = reader.GetAttribute("Key");
            string path = reader.GetAttribute("Value");

            reader.ReadStartElement("Locale");

            def.Paths[locale] = path;
        }

        reader.ReadEndElement();

        return def;
    }

    private static VoiceOverCharacterSource ReadSource(string value)
    {
        switch (value)
        {
            case "Narrator": return VoiceOverCharacterSource.Narrator;
            case "MainCharacter": return VoiceOverCharacterSource.MainCharacter;
            // Any unrecognised or empty value maps to SecondaryCharacter.
            default: return VoiceOverCharacterSource.SecondaryCharacter;
        }
    }
}
