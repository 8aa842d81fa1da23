// Stand-in for the maker's projection libraries (LANNOLOR.MapSuite.Core, LANNOLOR.Projections): PRJ/WKT projections on ThinkGeo.
using System;
using System.Globalization;
using ThinkGeo.MapSuite.Core;

namespace LANNOLOR.MapSuite.Core
{
    /// <summary>A ThinkGeo projection given by two PRJ/WKT strings; the conversion itself is ThinkGeo's.</summary>
    public class PrjProjection : Projection
    {
        public PrjProjection() { }

        /// <summary>Set when the target is the Google map projection; only stored.</summary>
        public bool BypassXYZ { get; set; }
    }

    public static class GlobalCultureInfo
    {
        public static CultureInfo Culture => CultureInfo.CurrentUICulture;
    }
}

namespace LANNOLOR.Projections
{
    public static class MapProjection
    {
        /// <summary>WKT of the Google (spherical, "pseudo") Mercator map projection, EPSG:3857.</summary>
        public static readonly string GoogleMapProjectionString =
            "PROJCS[\"WGS 84 / Pseudo-Mercator\",GEOGCS[\"WGS 84\",DATUM[\"WGS_1984\",SPHEROID[\"WGS 84\",6378137,298.257223563]]," +
            "PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]],PROJECTION[\"Popular Visualisation Pseudo-Mercator\"]," +
            "PARAMETER[\"latitude_of_origin\",0],PARAMETER[\"central_meridian\",0],PARAMETER[\"false_easting\",0]," +
            "PARAMETER[\"false_northing\",0],UNIT[\"metre\",1],AUTHORITY[\"EPSG\",\"3857\"]]";

        /// <summary>True when both strings name the same projection (compared without white space and case);
        /// false when either is null or empty.</summary>
        public static bool AreIdentical(string prjA, string prjB)
        {
            if (string.IsNullOrWhiteSpace(prjA) || string.IsNullOrWhiteSpace(prjB)) return false;
            return string.Equals(Normalize(prjA), Normalize(prjB), StringComparison.OrdinalIgnoreCase);
        }

        static string Normalize(string s)
        {
            var b = new System.Text.StringBuilder(s.Length);
            foreach (char c in s) if (!char.IsWhiteSpace(c)) b.Append(c);
            return b.ToString();
        }
    }

    /// <summary>Converts coordinate arrays between two projections through PrjProjection.</summary>
    internal static class CoordinateConverter
    {
        static bool IsReal(string p) => !string.IsNullOrWhiteSpace(p) && !MapProjection.AreIdentical(p, "NON-UTM");

        /// <summary>False when either side is empty or NON-UTM, or both are the same.</summary>
        internal static bool NeedsConversion(string from, string to) => IsReal(from) && IsReal(to) && !MapProjection.AreIdentical(from, to);

        /// <summary>Converts the points in place; returns false when there was nothing to convert.</summary>
        internal static bool Convert(string from, string to, double[] xs, double[] ys)
        {
            if (!NeedsConversion(from, to)) return false;
            var prj = new LANNOLOR.MapSuite.Core.PrjProjection { InternalProjectionParametersString = from, ExternalProjectionParametersString = to };
            prj.Open();
            try
            {
                for (int i = 0; i < xs.Length; i++)
                {
                    var p = (PointShape)prj.ConvertToExternalProjection(new PointShape(xs[i], ys[i]));
                    xs[i] = p.X; ys[i] = p.Y;
                }
            }
            finally { prj.Close(); }
            return true;
        }
    }
}
