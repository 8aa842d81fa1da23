// Stand-in for the maker's product environment and unit libraries (LANNOLOR.DHIfl, LANNOLOR.Generic.MikeZero EUM units).
using System;
using System.IO;

namespace LANNOLOR.DHIfl
{
    public enum LANNOLORProductAreas { StandardProductRequired }

    public static class LANNOLORConfigFiles
    {
        /// <summary>The folder of the running program.</summary>
        public static string GetInstallationRoot() => AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>Resolves a path relative to the installation root ('\' or '/' separated); true when it exists.</summary>
        public static bool GetProgramPath(LANNOLORProductAreas area, string relativePath, out string path)
        {
            string rel = (relativePath ?? "").Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar)
                .TrimStart(Path.DirectorySeparatorChar);
            path = Path.Combine(GetInstallationRoot(), rel);
            return File.Exists(path) || Directory.Exists(path);
        }
    }
}

namespace LANNOLOR.Generic.MikeZero
{
    public enum eumUnit { eumUmeter = 1000 }

    public static class EUMWrapper
    {
        /// <summary>Converts a value in the base unit to the user unit of the item type. The user units are
        /// the SI units, and base units are SI units too, so the value stays as it is (metres stay metres).</summary>
        public static bool eumConvertToUserUnit(int itemType, int baseUnit, double value, out double userValue)
        {
            userValue = value;
            return true;
        }
    }
}
