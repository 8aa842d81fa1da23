/*
 * Reads and writes the typed attributes that document nodes store, always using the invariant
 * culture. Each reader returns the caller's default when the attribute is absent, trims the text
 * and throws an InvalidDataException built by Bad when the value does not parse. Set writes text
 * forms that the matching readers parse back. IDocumentNode describes a node that owns one element
 * name and reads and writes it.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace LANNOLOR.FloodWorkbenchEditor.Data
{
    /// <summary>A node that reads and writes its own element of the document.</summary>
    internal interface IDocumentNode
    {
        string ElementName { get; }
        void ReadXml(XElement element);
        void WriteXml(XElement element);
    }

    /// <summary>Typed attribute access; a malformed value raises InvalidDataException naming element and attribute.</summary>
    internal static class XmlUtil
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        const string TimeFormat = "yyyy-MM-ddTHH:mm:ss.FFFFFFF";

        static InvalidDataException Bad(XElement e, string name, string value, string what)
        {
            // Naming the element, attribute and raw value lets a load failure point straight at
            // the offending text.
            return new InvalidDataException(string.Format("Element <{0}>: attribute {1}=\"{2}\" is not {3}.", e.Name.LocalName, name, value, what));
        }

        public static string Str(XElement e, string name, string def = "")
        {
            XAttribute a = e.Attribute(name);
            // The value is returned untrimmed, unlike the typed readers.
            return a == null ? def : a.Value;
        }

        public static bool Bool(XElement e, string name, bool def)
        {
            XAttribute a = e.Attribute(name);
            if (a == null) return def;
            bool v;
            // bool.TryParse ignores case, so "True" and "false" both load; Set writes lowercase.
            if (bool.TryParse(a.Value.Trim(), out v)) return v;
            throw Bad(e, name, a.Value, "true or false");
        }

        public static int Int(XElement e, string name, int def)
        {
            XAttribute a = e.Attribute(name);
            if (a == null) return def;
            int v;
            if (int.TryParse(a.Value.Trim(), NumberStyles.Integer, Inv, out v)) return v;
            throw Bad(e, name, a.Value, "an integer");
        }

        public static double Dbl(XElement e, string name, double def)
        {
            XAttribute a = e.Attribute(name);
            if (a == null) return def;
            double v;
            if (double.TryParse(a.Value.Trim(), NumberStyles.Float, Inv, out v)) return v;
            throw Bad(e, name, a.Value, "a number");
        }

        public static DateTime Time(XElement e, string name)
        {
            XAttribute a = e.Attribute(name);
            // A missing or blank value yields DateTime.MinValue, which Set in turn skips, so an
            // unset time survives a round trip as no attribute.
            if (a == null || a.Value.Trim().Length == 0) return DateTime.MinValue;
            DateTime v;
            if (DateTime.TryParse(a.Value.Trim(), Inv, DateTimeStyles.None, out v)) return v;
            throw Bad(e, name, a.Value, "a date and time (yyyy-MM-ddTHH:mm:ss)");
        }

        public static T Enum<T>(XElement e, string name, T def) where T : struct
        {
            XAttribute a = e.Attribute(name);
            if (a == null) return def;
            T v;
            // Parsing ignores case. IsDefined rejects numeric text such as "42" that TryParse
            // would accept but that names no member.
            if (System.Enum.TryParse(a.Value.Trim(), true, out v) && System.Enum.IsDefined(typeof(T), v)) return v;
            throw Bad(e, name, a.Value, "one of " + string.Join(", ", System.Enum.GetNames(typeof(T))));
        }

        public static Color Col(XElement e, string name, Color def)
        {
            XAttribute a = e.Attribute(name);
            if (a == null) return def;
            // A leading '#' is optional; only 6 or 8 hex digits pass.
            string s = a.Value.Trim().TrimStart('#');
            uint argb;
            if ((s.Length == 8 || s.Length == 6) && uint.TryParse(s, NumberStyles.HexNumber, Inv, out argb))
                return Color.FromArgb((int)(s.Length == 6 ? argb | 0xFF000000 : argb));
            throw Bad(e, name, a.Value, "a colour (#AARRGGBB)");
        }

        public static void Set(XElement e, string name, object value)
        {
            string s;
            // A null value leaves any existing attribute untouched rather than removing it.
            if (value == null) return;
            if (value is DateTime)
            {
                DateTime t = (DateTime)value;
                if (t == DateTime.MinValue) return;
                s = t.ToString(TimeFormat, Inv);
            }
            else if (value is Color) s = "#" + ((Color)value).ToArgb().ToString("X8", Inv);
            else if (value is double) s = ((double)value).ToString("R", Inv);
            else if (value is float) s = ((float)value).ToString("R", Inv);
            else if (value is bool) s = (bool)value ? "true" : "false";
            else s = Convert.ToString(value, Inv);
            // SetAttributeValue replaces an existing attribute of the same name.
            e.SetAttributeValue(name, s);
        }
    }
}
