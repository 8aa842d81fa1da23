// Stand-in for the maker's DFS file library: reads .dfs2, .dfsu and .mesh in this project's own plain-text formats.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LANNOLOR.Generic.MikeZero.DFS
{
    public class DfsItem
    {
        public int Number { get; internal set; }   // 1-based
        public string Name { get; internal set; }
        public string Type { get; internal set; }
        public float[] Values { get; internal set; } // grid: ny rows of nx values, bottom row first; dfsu: one per element
    }

    /// <summary>One grid (.dfs2) or mesh (.dfsu, .mesh) file with its items (first time step only).</summary>
    public class DfsFile
    {
        public string FileName { get; private set; }
        public string Projection { get; private set; }
        public DateTime StartTime { get; private set; } = DateTime.MinValue;
        public DateTime EndTime { get; private set; } = DateTime.MinValue;
        public float DeleteValue { get; private set; } = 1e-35f;
        public IList<DfsItem> Items { get; } = new List<DfsItem>();
        // grid
        public double X0 { get; private set; }
        public double Y0 { get; private set; }
        public double Dx { get; private set; }
        public double Dy { get; private set; }
        public double Rotation { get; private set; }  // degrees counter-clockwise about (X0, Y0)
        public int Nx { get; private set; }
        public int Ny { get; private set; }
        // mesh
        public double[] NodeX { get; private set; }
        public double[] NodeY { get; private set; }
        public double[] NodeZ { get; private set; }
        public int[][] Elements { get; private set; }  // 0-based node indices, 3 or 4 per element

        public bool IsGrid => Nx > 0;

        /// <summary>
        /// Each file is parsed here as lines of 'key:' or 'key N:' text, unlike the DFS library,
        /// which reads .dfs2 and .dfsu files in their binary DFS layout.
        /// </summary>
        public static DfsFile Open(string path)
        {
            string ext = Path.GetExtension(path ?? "").ToLowerInvariant();
            if (ext != ".dfs2" && ext != ".dfsu" && ext != ".mesh")
                throw new NotSupportedException("Not a .dfs2, .dfsu or .mesh file: " + path);
            bool grid = ext == ".dfs2", hasItems = ext != ".mesh";
            var r = new TextFileReader(path);
            var f = new DfsFile { FileName = path };
            var values = new Dictionary<int, float[]>();
            bool origin = false;
            string line;
            while ((line = r.Next()) != null)
            {
                r.Key(line, out string key, out int num, out string val);
                bool gridKey = key == "origin" || key == "size" || key == "cell" || key == "rotation";
                bool meshKey = key == "nodes" || key == "elements";
                bool itemKey = key == "item" || key == "values";
                if ((gridKey && !grid) || (meshKey && grid) || (itemKey && !hasItems))
                    throw r.Error("'" + key + ":' does not belong in a " + ext + " file");
                if (itemKey != (num >= 0)) throw r.Error(itemKey ? "'" + key + "' needs an item number: '" + key + " 1:'" : "unexpected number after '" + key + "'");
                switch (key)
                {
                    case "projection": f.Projection = val; break;
                    case "start": f.StartTime = r.Time(val); break;
                    case "end": f.EndTime = r.Time(val); break;
                    case "delete": f.DeleteValue = (float)r.Number(val); break;
                    case "origin": { var a = r.Numbers(val, 2, key); f.X0 = a[0]; f.Y0 = a[1]; origin = true; break; }
                    case "rotation": f.Rotation = r.Number(val); break;
                    case "size":
                        {
                            var a = r.Numbers(val, 2, key);
                            if (a[0] < 1 || a[1] < 1 || a[0] != Math.Floor(a[0]) || a[1] != Math.Floor(a[1])) throw r.Error("'size:' needs two whole numbers >= 1 (nx ny)");
                            f.Nx = (int)a[0]; f.Ny = (int)a[1]; break;
                        }
                    case "cell":
                        {
                            var a = r.Numbers(val, 2, key);
                            if (a[0] <= 0 || a[1] <= 0) throw r.Error("'cell:' needs two sizes > 0 (dx dy)");
                            f.Dx = a[0]; f.Dy = a[1]; break;
                        }
                    case "nodes":
                        {
                            int n = r.Count(val, key);
                            f.NodeX = new double[n]; f.NodeY = new double[n]; f.NodeZ = new double[n];
                            for (int i = 0; i < n; i++)
                            {
                                var p = r.DataRow("node " + (i + 1) + " of " + n);
                                if (p.Length != 3) throw r.Error("a node line needs x y z");
                                f.NodeX[i] = p[0]; f.NodeY[i] = p[1]; f.NodeZ[i] = p[2];
                            }
                            break;
                        }
                    case "elements":
                        {
                            if (f.NodeX == null) throw r.Error("'elements:' must follow 'nodes:'");
                            int n = r.Count(val, key);
                            f.Elements = new int[n][];
                            for (int e = 0; e < n; e++)
                            {
                                var p = r.DataRow("element " + (e + 1) + " of " + n);
                                if (p.Length < 3 || p.Length > 4) throw r.Error("an element line needs 3 or 4 node numbers");
                                f.Elements[e] = p.Select(v =>
                                {
                                    if (v < 1 || v > f.NodeX.Length || v != Math.Floor(v)) throw r.Error("node number " + v + " is not between 1 and " + f.NodeX.Length);
                                    return (int)v - 1;
                                }).ToArray();
                            }
                            break;
                        }
                    case "item":
                        {
                            if (num != f.Items.Count + 1) throw r.Error("items must be numbered 1, 2, ... in order; expected item " + (f.Items.Count + 1));
                            string[] parts = val.Split('|');
                            if (parts.Length != 2 || parts[0].Trim().Length == 0) throw r.Error("an item line reads 'item N: name | type'");
                            f.Items.Add(new DfsItem { Number = num, Name = parts[0].Trim(), Type = parts[1].Trim() });
                            break;
                        }
                    case "values":
                        {
                            if (num < 1 || num > f.Items.Count) throw r.Error("'values " + num + ":' has no matching 'item " + num + ":' line before it");
                            if (values.ContainsKey(num)) throw r.Error("values of item " + num + " given twice");
                            int n = grid ? f.Nx * f.Ny : f.Elements?.Length ?? -1;
                            if (n < 0 || (grid && n == 0)) throw r.Error(grid ? "'size:' must come before the values" : "'elements:' must come before the values");
                            values[num] = r.Numbers(n, "values of item " + num).Select(v => (float)v).ToArray();
                            break;
                        }
                    default: throw r.Error("unknown key '" + key + "'");
                }
            }
            if (string.IsNullOrWhiteSpace(f.Projection)) throw r.Missing("'projection:' line (a WKT string or NON-UTM)");
            if (grid && !origin) throw r.Missing("'origin:' line");
            if (grid && f.Nx == 0) throw r.Missing("'size:' line");
            if (grid && f.Dx == 0) throw r.Missing("'cell:' line");
            if (!grid && f.Elements == null) throw r.Missing("'nodes:' and 'elements:' sections");
            if (hasItems && f.Items.Count == 0) throw r.Missing("'item 1:' line");
            foreach (DfsItem it in f.Items)
            {
                if (!values.TryGetValue(it.Number, out float[] v)) throw r.Missing("'values " + it.Number + ":' section");
                it.Values = v;
            }
            return f;
        }
    }
}
