// Stand-in for the maker's 1D river libraries (LANNOLOR.Mike1D.*): river network results (.res1d/.res11) and cross sections (.xns11)
// read from this project's own plain-text formats.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LANNOLOR.Generic.MikeZero.DFS;
using LANNOLOR.Mike1D.Generic;
using LANNOLOR.Mike1D.Generic.Spatial.Geometry;

namespace LANNOLOR.Mike1D.Generic
{
    /// <summary>Which file to open (FilePath.Path) with which reader (BridgeName, e.g. "xns11").</summary>
    public class Connection
    {
        public string BridgeName { get; set; }
        public FilePath FilePath { get; } = new FilePath();
    }

    public class FilePath
    {
        public string Path { get; set; }
    }
}

namespace LANNOLOR.Mike1D.Generic.Spatial.Geometry
{
    public interface ICoordinate
    {
        double X { get; }
        double Y { get; }
    }

    public interface ICoordinateSequence : IEnumerable<ICoordinate>
    {
        int Count { get; }
    }

    public class Coordinate : ICoordinate
    {
        public Coordinate(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    public class CoordinateList : ICoordinateSequence
    {
        readonly List<ICoordinate> list = new List<ICoordinate>();

        /// <summary>From rows of x y (z); z is NaN when missing.</summary>
        internal CoordinateList(IEnumerable<double[]> rows)
        {
            foreach (double[] r in rows) list.Add(new Coordinate(r[0], r[1], r.Length > 2 ? r[2] : double.NaN));
        }

        public int Count => list.Count;
        public IEnumerator<ICoordinate> GetEnumerator() => list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    /// <summary>The polyline geometry of a reach.</summary>
    public class XYZLocationSpan
    {
        internal XYZLocationSpan(CoordinateList coordinates) { Coordinates = coordinates; }
        public CoordinateList Coordinates { get; }
    }

    internal static class PointRows
    {
        /// <summary>The point lines after a header line: each x y or x y z.</summary>
        internal static List<double[]> Read(TextFileReader r, string owner)
        {
            List<double[]> rows = r.DataRows();
            foreach (double[] p in rows)
                if (p.Length < 2 || p.Length > 3) throw r.Error("a point of " + owner + " needs x y or x y z");
            return rows;
        }
    }
}

namespace LANNOLOR.Mike1D.ResultDataAccess
{
    public class Reach
    {
        readonly CoordinateList coordinates;
        internal Reach(string name, CoordinateList coordinates) { Name = name; this.coordinates = coordinates; }
        public string Name { get; }
        public XYZLocationSpan LocationSpan() => new XYZLocationSpan(coordinates);
    }

    public class ResultData
    {
        public IList<Reach> Reaches { get; } = new List<Reach>();
    }

    /// <summary>A river result file: projection, time span and the reaches with their points.</summary>
    public class Res1xData
    {
        public string ProjectionStringPrj { get; private set; }
        public DateTime StartTime { get; private set; } = DateTime.MinValue;
        public DateTime EndTime { get; private set; } = DateTime.MinValue;
        public ResultData ResultData { get; private set; }

        public void Load(string fileName)
        {
            string ext = Path.GetExtension(fileName ?? "").ToLowerInvariant();
            if (ext != ".res1d" && ext != ".res11") throw new NotSupportedException("Not a .res1d or .res11 file: " + fileName);
            var r = new TextFileReader(fileName);
            var data = new ResultData();
            string prj = null, line;
            DateTime start = DateTime.MinValue, end = DateTime.MinValue;
            while ((line = r.Next()) != null)
            {
                r.Key(line, out string key, out int num, out string val);
                if (num >= 0) throw r.Error("unexpected number after '" + key + "'");
                switch (key)
                {
                    case "projection": prj = val; break;
                    case "start": start = r.Time(val); break;
                    case "end": end = r.Time(val); break;
                    case "reach":
                        if (val.Length == 0) throw r.Error("a reach needs a name: 'reach: name'");
                        List<double[]> pts = PointRows.Read(r, "reach " + val);
                        if (pts.Count < 2) throw r.Error("reach '" + val + "' needs at least 2 points");
                        data.Reaches.Add(new Reach(val, new CoordinateList(pts)));
                        break;
                    default: throw r.Error("unknown key '" + key + "'");
                }
            }
            if (data.Reaches.Count == 0) throw r.Missing("'reach:' section");
            ProjectionStringPrj = prj; StartTime = start; EndTime = end; ResultData = data;
        }
    }
}

namespace LANNOLOR.Mike1D.CrossSectionModule
{
    public interface ICrossSection
    {
        string TopoID { get; }
        ICoordinateSequence Coordinates { get; }
    }

    internal class CrossSection : ICrossSection
    {
        public string TopoID { get; set; }
        public ICoordinateSequence Coordinates { get; set; }
    }

    public class CrossSectionData : IEnumerable<ICrossSection>
    {
        readonly List<ICrossSection> sections = new List<ICrossSection>();
        internal void Add(ICrossSection cs) => sections.Add(cs);
        public int Count => sections.Count;
        public IEnumerator<ICrossSection> GetEnumerator() => sections.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => sections.GetEnumerator();
    }

    public class CrossSectionDataFactory
    {
        /// <summary>Reads all cross sections of the .xns11 file at connection.FilePath.Path.</summary>
        public CrossSectionData Open(Connection connection, object diagnostics)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            if (!string.IsNullOrEmpty(connection.BridgeName) && !string.Equals(connection.BridgeName, "xns11", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("Unknown cross-section reader '" + connection.BridgeName + "'");
            string path = connection.FilePath.Path;
            if (!string.Equals(Path.GetExtension(path ?? ""), ".xns11", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("Not an .xns11 file: " + path);
            var r = new TextFileReader(path);
            var data = new CrossSectionData();
            string line;
            while ((line = r.Next()) != null)
            {
                r.Key(line, out string key, out int num, out string val);
                if (key != "section" || num >= 0) throw r.Error("expected 'section: TopoID', found '" + key + "'");
                if (val.Length == 0) throw r.Error("a section needs a TopoID: 'section: TopoID'");
                data.Add(new CrossSection { TopoID = val, Coordinates = new CoordinateList(PointRows.Read(r, "section " + val)) });
            }
            if (data.Count == 0) throw r.Missing("'section:' line");
            return data;
        }
    }
}
