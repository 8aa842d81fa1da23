// Stand-in for the maker's catchment delineation library (LANNOLOR.MHydro.CatchmentDelineation.*): loads one item of a .dfs2 grid
// as an elevation raster, optionally moved into the map projection.
using System;
using System.IO;
using LANNOLOR.Generic.MikeZero.DFS;
using LANNOLOR.MHydro.CatchmentDelineation.GUI;
using LANNOLOR.Projections;
using ThinkGeo.MapSuite.Core;

namespace LANNOLOR.MHydro.CatchmentDelineation.GUI
{
    /// <summary>Raised when a grid item cannot be loaded; the message names the file and the reason.</summary>
    public class DEMLoadException : Exception
    {
        public DEMLoadException(string message) : base(message) { }
    }
}

namespace LANNOLOR.MHydro.CatchmentDelineation.Data
{
    /// <summary>One item (first time step) of a grid: nx x ny cells of dx x dy, rotated Rotation degrees counter-clockwise
    /// about LowerLeftCorner; fArrar holds ny rows of nx values, bottom row first.</summary>
    public class ElevationRaster
    {
        public int nx, ny;
        public double dx, dy, Rotation;
        public PointShape LowerLeftCorner;
        public float[] fArrar;
        public float DelVal;
    }

    public class DEMManager
    {
        readonly object owner;

        /// <summary>owner: the calling controller (not used).</summary>
        public DEMManager(object owner) { this.owner = owner; }

        /// <summary>The raster loaded last, or null.</summary>
        public ElevationRaster DEMData { get; private set; }

        /// <summary>Loads item (1-based) in the file's own coordinates. False, with DEMData null, when the file is
        /// missing or cannot be read as a grid with that item.</summary>
        public bool LoadDEMData_DFS2(string dfs2File, int item)
        {
            DEMData = Read(dfs2File, item, out _);
            return DEMData != null;
        }

        /// <summary>Loads item (1-based) and moves the grid into targetProjWkt: its origin and the ends of its two axes are
        /// converted, giving the new origin, cell size and rotation. Unchanged when either projection is empty or NON-UTM,
        /// or both are the same. False, with DEMData null, when the file cannot be read.</summary>
        public bool ReprojectionForDfs2(string dfs2File, int item, string targetProjWkt)
        {
            ElevationRaster r = DEMData = Read(dfs2File, item, out string projection);
            if (r == null) return false;
            double a = r.Rotation * Math.PI / 180, x0 = r.LowerLeftCorner.X, y0 = r.LowerLeftCorner.Y;
            double lx = r.nx * r.dx, ly = r.ny * r.dy;
            double[] xs = { x0, x0 + lx * Math.Cos(a), x0 - ly * Math.Sin(a) };
            double[] ys = { y0, y0 + lx * Math.Sin(a), y0 + ly * Math.Cos(a) };
            if (CoordinateConverter.Convert(projection, targetProjWkt, xs, ys))
            {
                r.LowerLeftCorner = new PointShape(xs[0], ys[0]);
                r.dx = Math.Sqrt(Sq(xs[1] - xs[0]) + Sq(ys[1] - ys[0])) / r.nx;
                r.dy = Math.Sqrt(Sq(xs[2] - xs[0]) + Sq(ys[2] - ys[0])) / r.ny;
                r.Rotation = Math.Atan2(ys[1] - ys[0], xs[1] - xs[0]) * 180 / Math.PI;
            }
            return true;
        }

        static double Sq(double d) => d * d;

        static ElevationRaster Read(string file, int item, out string projection)
        {
            projection = null;
            try { return ReadOrThrow(file, item, out projection); }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is DEMLoadException) { return null; }
        }

        static ElevationRaster ReadOrThrow(string file, int item, out string projection)
        {
            if (!string.Equals(Path.GetExtension(file ?? ""), ".dfs2", StringComparison.OrdinalIgnoreCase))
                throw new DEMLoadException("Not a .dfs2 file: " + file);
            DfsFile f = DfsFile.Open(file);
            if (item < 1 || item > f.Items.Count)
                throw new DEMLoadException(Path.GetFileName(file) + ": item " + item + " does not exist (the file has " + f.Items.Count + " items)");
            projection = f.Projection;
            return new ElevationRaster
            {
                nx = f.Nx, ny = f.Ny, dx = f.Dx, dy = f.Dy, Rotation = f.Rotation,
                LowerLeftCorner = new PointShape(f.X0, f.Y0),
                fArrar = f.Items[item - 1].Values, DelVal = f.DeleteValue
            };
        }
    }
}
