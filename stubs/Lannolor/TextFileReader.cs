// Stand-in for the maker's file libraries (DFS, Mike1D): the line reader shared by this project's plain-text file formats.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace LANNOLOR.Generic.MikeZero.DFS
{
    /// <summary>Reads `key: value` header lines (an optional number may follow the key: `item 1: ...`) and
    /// whitespace-separated number lines. Blank lines and lines starting with '#' are skipped.</summary>
    internal sealed class TextFileReader
    {
        static readonly Regex KeyLine = new Regex(@"^([A-Za-z]+)(?:\s+(\d+))?\s*:\s*(.*)$");
        readonly string name;
        readonly string[] lines;
        int pos;      // index of the next line
        int lineNo;   // 1-based number of the line returned last

        public TextFileReader(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) throw new ArgumentException("No file name given.");
            if (!File.Exists(path)) throw new FileNotFoundException("File not found: " + path, path);
            name = Path.GetFileName(path);
            lines = File.ReadAllLines(path);
        }

        public string Peek()
        {
            for (int i = pos; i < lines.Length; i++)
            {
                string l = lines[i].Trim();
                if (l.Length > 0 && l[0] != '#') return l;
            }
            return null;
        }

        /// <summary>The next meaningful line, trimmed, or null at the end of the file.</summary>
        public string Next()
        {
            while (pos < lines.Length)
            {
                string l = lines[pos++].Trim();
                lineNo = pos;
                if (l.Length > 0 && l[0] != '#') return l;
            }
            lineNo = lines.Length;
            return null;
        }

        public static bool IsKey(string line) => line != null && KeyLine.IsMatch(line);

        /// <summary>Splits a header line; num is -1 when the key has no number.</summary>
        public void Key(string line, out string key, out int num, out string value)
        {
            Match m = KeyLine.Match(line);
            if (!m.Success) throw Error("expected a 'key: value' line but found '" + Short(line) + "'");
            key = m.Groups[1].Value.ToLowerInvariant();
            num = m.Groups[2].Success ? int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) : -1;
            value = m.Groups[3].Value.Trim();
        }

        /// <summary>The numbers of one data line.</summary>
        public double[] Row(string line)
        {
            string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var r = new double[t.Length];
            for (int i = 0; i < t.Length; i++) r[i] = Number(t[i]);
            return r;
        }

        /// <summary>The next data line (not a header line) as numbers.</summary>
        public double[] DataRow(string what)
        {
            string l = Next();
            if (l == null || IsKey(l)) throw Error("missing " + what);
            return Row(l);
        }

        /// <summary>Data lines up to the next header line or the end of the file.</summary>
        public List<double[]> DataRows()
        {
            var rows = new List<double[]>();
            while (Peek() != null && !IsKey(Peek())) rows.Add(Row(Next()));
            return rows;
        }

        /// <summary>Exactly count numbers from the following data lines; line breaks are free.</summary>
        public double[] Numbers(int count, string what)
        {
            var r = new double[count];
            int n = 0;
            while (n < count)
            {
                double[] row = DataRow(what + " (" + count + " numbers expected, " + n + " found)");
                if (n + row.Length > count) throw Error("too many numbers in " + what + " (" + count + " expected)");
                row.CopyTo(r, n);
                n += row.Length;
            }
            return r;
        }

        public double[] Numbers(string value, int count, string key)
        {
            double[] r = Row(value);
            if (r.Length != count) throw Error("'" + key + ":' needs " + count + " number(s)");
            return r;
        }

        public double Number(string s)
        {
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
            throw Error("'" + Short(s) + "' is not a number");
        }

        public int Count(string s, string key)
        {
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) && i >= 0) return i;
            throw Error("'" + key + ":' needs a whole number >= 0, not '" + Short(s) + "'");
        }

        public DateTime Time(string s)
        {
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime t)) return t;
            throw Error("'" + Short(s) + "' is not a time (use yyyy-MM-dd HH:mm:ss)");
        }

        public InvalidDataException Error(string message) => new InvalidDataException(name + ", line " + lineNo + ": " + message);

        public InvalidDataException Missing(string what) => new InvalidDataException(name + ": " + what + " missing");

        static string Short(string s) => s.Length > 40 ? s.Substring(0, 40) + "..." : s;
    }
}
