/*
 * Stores a Font as the Base64 form of a small XML document that holds its name, its size and its
 * bold, italic, strikeout and underline flags, and rebuilds a Font from that string. ReadXml
 * expects exactly the layout that WriteXml produces.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace ZENSANOR.PublicOperation.SerializeHelper
{
    public class FontSerializeHelper
    {
        public static Font ReadXml(string Base64String)
        {
            MemoryStream fontStream = new MemoryStream(Convert.FromBase64String(Base64String));
            XmlReader xmlReader = XmlReader.Create(fontStream);

            // Skips past the XML declaration to the Font element; the child elements must then
            // come in WriteXml's order, because ReadElementString throws when the current element
            // has a different name.
            xmlReader.ReadToFollowing("Font");
            xmlReader.ReadStartElement();
            string name = xmlReader.ReadElementString("Name");
            // Size is written and parsed with the invariant culture, so a value such as 10.5
            // round-trips even where the local decimal separator is a comma.
            float size = float.Parse(xmlReader.ReadElementString("Size"), CultureInfo.InvariantCulture);
            bool bold = bool.Parse(xmlReader.ReadElementString("Bold"));
            bool italic = bool.Parse(xmlReader.ReadElementString("Italic"));
            bool strikeout = bool.Parse(xmlReader.ReadElementString("Strikeout"));
            bool underline = bool.Parse(xmlReader.ReadElementString("Underline"));
            xmlReader.ReadEndElement();

            // The flags are combined with OR; for example, bold and underline set to true give
            // Bold | Underline.
            FontStyle style = FontStyle.Regular;
            if (bold) style |= FontStyle.Bold;
            if (italic) style |= FontStyle.Italic;
            if (strikeout) style |= FontStyle.Strikeout;
            if (underline) style |= FontStyle.Underline;

            Font font = new Font(name, size, style);

            xmlReader.Close();
            fontStream.Close();

            return font;

        }

        public static string WriteXml(Font font)
        {
            MemoryStream fontStream = new MemoryStream();
            XmlWriter xmlWriter = XmlWriter.Create(fontStream);
            xmlWriter.WriteStartElement("Font");
            xmlWriter.WriteElementString("Name", font.Name);
            xmlWriter.WriteElementString("Size", font.Size.ToString(CultureInfo.InvariantCulture));
            // Boolean ToString writes True or False, and bool.Parse accepts both when reading.
            xmlWriter.WriteElementString("Bold", font.Bold.ToString());
            xmlWriter.WriteElementString("Italic", font.Italic.ToString());
            xmlWriter.WriteElementString("Strikeout", font.Strikeout.ToString());
            xmlWriter.WriteElementString("Underline", font.Underline.ToString());
            xmlWriter.WriteEndElement();
            xmlWriter.Flush();
            xmlWriter.Close();
            string fontXml = Convert.ToBase64String(fontStream.ToArray());
            fontStream.Close();
            return fontXml;
        }
    }
}
