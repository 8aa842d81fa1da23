// Stand-in for the ThinkGeo map library: projections that convert shapes between two coordinate systems with ProjNET.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using ThinkGeo.MapSuite.DesktopEdition.Extension;

namespace ThinkGeo.MapSuite.Core
{
    // Internal = data (source) system, External = map (target) system. Each string is WKT (.prj text)
    // or a proj4 string of the kinds Proj4Projection hands out.
    public abstract class Projection
    {
        public virtual string InternalProjectionParametersString { get; set; }
        public virtual string ExternalProjectionParametersString { get; set; }
        public bool IsOpen { get; private set; }
        public void Open() { IsOpen = true; }
        public void Close() { IsOpen = false; }

        /// <summary>
        /// Neither conversion checks IsOpen, so a projection that was never opened still converts
        /// here, whereas ThinkGeo throws when a projection that is not open is asked to convert.
        /// </summary>
        public BaseShape ConvertToExternalProjection(BaseShape shape) => Convert(shape, InternalProjectionParametersString, ExternalProjectionParametersString);
        public BaseShape ConvertToInternalProjection(BaseShape shape) => Convert(shape, ExternalProjectionParametersString, InternalProjectionParametersString);

        static BaseShape Convert(BaseShape shape, string from, string to)
        {
            if (shape == null) return null;
            var t = Proj4Wkt.GetTransform(from, to);
            if (t == null) return shape.Map(v => v);
            return shape.Map(v =>
            {
                double x = v.X, y = v.Y;
                t.Transform(ref x, ref y);
                // Poles and the like have no finite image in Mercator; keep them at the square map's edge.
                const double edge = 20037508.34;
                if (double.IsInfinity(x)) x = Math.Sign(x) * edge;
                if (double.IsInfinity(y)) y = Math.Sign(y) * edge;
                return new Vertex(x, y);
            });
        }
    }

    public class Proj4Projection : Projection
    {
        public Proj4Projection() { }
        /// <summary>
        /// Only longlat/latlong strings, merc strings with equal a and b or with nadgrids, and utm
        /// strings that carry a zone are turned into WKT here; anything else throws
        /// NotSupportedException, whereas the library converts general proj4 strings.
        /// </summary>
        public static string ConvertProj4ToPrj(string proj4String) => Proj4Wkt.ToWkt(proj4String);
        /// <summary>
        /// Only 4326, the web-mercator codes 3857, 3785 and 900913, and the WGS84 UTM codes
        /// 32601–32660 and 32701–32760 are known here; any other code throws, whereas the library
        /// looks codes up in its own EPSG table.
        /// </summary>
        public static string GetEpsgParametersString(int srid) => Proj4Wkt.FromEpsg(srid);
        public static string GetGoogleMapParametersString() => Proj4Wkt.Google;
    }
}

namespace ThinkGeo.MapSuite.DesktopEdition.Extension
{
    public static class ManagedProj4Projection
    {
        // The stand-in's projections read .prj (WKT) text directly, so it serves as the proj4 parameter string.
        public static string ConvertPrjToProj4(string prjString) => prjString;
        public static string GetGoogleMapParametersString() => Proj4Wkt.Google;
    }

    // proj4 text for the few systems the editor names, its WKT equivalent, and cached ProjNET transforms.
    internal static class Proj4Wkt
    {
        internal const string Google = "+proj=merc +a=6378137 +b=6378137 +lat_ts=0.0 +lon_0=0.0 +x_0=0.0 +y_0=0 +k=1.0 +units=m +nadgrids=@null +no_defs";
        const string LongLat = "+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs";
        static readonly Dictionary<string, MathTransform> cache = new Dictionary<string, MathTransform>();

        internal static string FromEpsg(int srid)
        {
            if (srid == 4326) return LongLat;
            if (srid == 3857 || srid == 3785 || srid == 900913) return Google;
            if (srid > 32600 && srid <= 32660) return "+proj=utm +zone=" + (srid - 32600) + " +ellps=WGS84 +datum=WGS84 +units=m +no_defs";
            if (srid > 32700 && srid <= 32760) return "+proj=utm +zone=" + (srid - 32700) + " +south +ellps=WGS84 +datum=WGS84 +units=m +no_defs";
            throw new NotSupportedException("EPSG:" + srid + " is not known to the map library.");
        }

        internal static string ToWkt(string proj4)
        {
            var p = new Dictionary<string, string>();
            foreach (var tok in (proj4 ?? "").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Where(t => t.StartsWith("+")))
            {
                int i = tok.IndexOf('=');
                p[i < 0 ? tok.Substring(1) : tok.Substring(1, i - 1)] = i < 0 ? "" : tok.Substring(i + 1);
            }
            p.TryGetValue("proj", out var proj);
            switch (proj)
            {
                case "longlat":
                case "latlong":
                    return GeographicCoordinateSystem.WGS84.WKT;
                case "merc":
                    if ((p.TryGetValue("a", out var a) && p.TryGetValue("b", out var b) && a == b) || p.ContainsKey("nadgrids"))
                        return ProjectedCoordinateSystem.WebMercator.WKT;
                    break;
                case "utm":
                    if (p.TryGetValue("zone", out var z) && int.TryParse(z, NumberStyles.Integer, CultureInfo.InvariantCulture, out int zone))
                        return Utm(zone, !p.ContainsKey("south"));
                    break;
            }
            throw new NotSupportedException("The proj4 string is not supported by the map library: " + proj4);
        }

        static string Utm(int zone, bool north) => string.Format(CultureInfo.InvariantCulture,
            "PROJCS[\"WGS 84 / UTM zone {0}{1}\",GEOGCS[\"WGS 84\",DATUM[\"WGS_1984\",SPHEROID[\"WGS 84\",6378137,298.257223563]],PRIMEM[\"Greenwich\",0]," +
            "UNIT[\"degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",0],PARAMETER[\"central_meridian\",{2}]," +
            "PARAMETER[\"scale_factor\",0.9996],PARAMETER[\"false_easting\",500000],PARAMETER[\"false_northing\",{3}],UNIT[\"metre\",1]]",
            zone, north ? "N" : "S", zone * 6 - 183, north ? 0 : 10000000);

        static bool IsNone(string s) => string.IsNullOrWhiteSpace(s) || s.Trim().Equals("NON-UTM", StringComparison.OrdinalIgnoreCase);

        static CoordinateSystem Read(string s)
        {
            s = s.Trim();
            if (s.Contains("+proj=")) s = ToWkt(s);
            try { return new CoordinateSystemFactory().CreateFromWkt(s); }
            catch (Exception e) { throw new ArgumentException("Cannot read the projection: " + s, e); }
        }

        // Null means identity: a side is empty or NON-UTM, or both sides describe the same system.
        internal static MathTransform GetTransform(string from, string to)
        {
            if (IsNone(from) || IsNone(to) || from.Trim() == to.Trim()) return null;
            string key = from + "\u0001" + to;
            lock (cache)
            {
                if (cache.TryGetValue(key, out var t)) return t;
                var a = Read(from); var b = Read(to);
                t = a.EqualParams(b) ? null : new CoordinateTransformationFactory().CreateFromCoordinateSystems(a, b).MathTransform;
                cache[key] = t;
                return t;
            }
        }
    }
}
