using System;
using System.Xml;

/// <summary>
/// Element helpers for the voice-over index: writing an element with its attributes and content,
/// and reading one element's text.
/// </summary>
public static class XmlExtensions
{
    public class Attribute
    {
        public readonly string Name;
        public readonly string Value;

        public Attribute(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }
    }

    /// <summary>
    /// Writes the start tag and attributes, then whatever content writes, then the end tag; with no
    /// content the element is written empty.
    /// </summary>
    public static void WriteElement(this XmlWriter writer, string name, Action content, params Attribute[] attributes)
    {
        writer.WriteStartElement(name);

        foreach (Attribute attribute in attributes)
        {
            writer.WriteAttributeString(attribute.Name, attribute.Value);
        }

        if (content != null) { content(); }

        writer.WriteEndElement();
    }

    public static void WriteElement(this XmlWriter writer, string name, string value)
    {
        writer.WriteElementString(name, value);
    }

    /// <summary>
    /// Reads the element of that name at the reader's position and returns its text.
    /// </summary>
    public static string ReadElement(this XmlReader reader, string name)
    {
        return reader.ReadElementContentAsString(name, string.Empty);
    }
}
