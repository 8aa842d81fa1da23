using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LANNOLOR.FloodWorkbenchEditor.Data;
using LANNOLOR.FloodWorkbenchEditor.Gui;
using LANNOLOR.SetupEditorEx.Data;
using LANNOLOR.SetupEditorEx.Gui;

namespace LANNOLOR.FloodWorkbenchEditor.Tests
{
    /// <summary>
    /// Joins the editor as the example host does: a Form holding the editor control, the document
    /// opened before OnInitialUpdate. The samples are copied to a fresh folder so saves stay there.
    /// </summary>
    internal sealed class EditorHost : IDisposable, ILannolorSeEditorHost
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "fwe-" + Guid.NewGuid().ToString("N"));
        public readonly Form Form = new Form { Width = 1200, Height = 800 };
        public readonly FloodWorkbenchEditorControl Editor = new FloodWorkbenchEditorControl();
        public bool LastDataChanged;
        /// <summary>Captions of the message boxes shown so far; each is answered (closed) at once, so none blocks a test.</summary>
        public readonly System.Collections.Generic.List<string> MessageBoxes = new System.Collections.Generic.List<string>();
        private readonly Timer answer = new Timer { Interval = 50 };

        /// <param name="prepare">edits the copied samples (folder given) before the document is opened</param>
        public EditorHost(string document = "sample.xml", Action<string> prepare = null)
        {
            answer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != Form && f.Modal).ToList())
                {
                    MessageBoxes.Add(box.Text);
                    box.Close();
                }
            };
            answer.Start();
            Directory.CreateDirectory(Folder);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            if (prepare != null) prepare(Folder);
            Editor.Dock = DockStyle.Fill;
            Editor.Host = this;
            Form.Controls.Add(Editor);
            if (document == null)
                Editor.OnNewDocument();
            else
                Assert(Editor.OnOpenDocument(PathOf(document)), "open " + document + " " + string.Join(" ", MessageBoxes));
            Editor.OnInitialUpdate();
            Form.Show();
            Pump();
        }

        public FloodWorkbenchEditorGuiController Controller { get { return Editor.EditorController; } }
        public RootPfs Root { get { return Controller.Root; } }
        public string PathOf(string name) { return Path.Combine(Folder, name); }

        public void OnDataChanged(bool isModified) { LastDataChanged = isModified; }

        public static void Pump()
        {
            for (int i = 0; i < 5; i++)
                Application.DoEvents();
        }

        /// <summary>Selects the node of the given pfs in a tree as a user's click does.</summary>
        public void Select(LannolorSeWorkspaceTreeview tree, LannolorSePfsBase pfs)
        {
            TreeNode node = Nodes(tree.Nodes).First(n => n.Tag == pfs);
            tree.SelectedNode = node;
            Pump();
        }

        public T Tabular<T>() where T : Control { return (T)Controller.TabularViewContainer.TabularView; }

        /// <summary>Selects a node of the data tree and returns the tabular control it brings up.</summary>
        public TabularControlBase Open(LannolorSePfsBase pfs)
        {
            Select(Controller.LannolorSeWorkspaceTreeview, pfs);
            return Tabular<TabularControlBase>();
        }

        /// <summary>Finds a control by name anywhere in the editor (or under root).</summary>
        public T Find<T>(string name, Control root = null) where T : Control
        {
            return (T)(root ?? Editor).Controls.Find(name, true).First();
        }

        /// <summary>Clicks a tool strip button (e.g. a binding navigator's add or delete item) of a control.</summary>
        public void Press(Control control, string itemName)
        {
            All(control).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => i.Name == itemName).PerformClick();
            Pump();
        }

        public static DataGridView Grid(Control control) { return All(control).OfType<DataGridView>().First(); }

        /// <summary>Puts the grid's cursor on a row, as a click on the row does.</summary>
        public void SelectRow(Control control, int row)
        {
            DataGridView grid = Grid(control);
            grid.CurrentCell = grid.Rows[row].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
            Pump();
        }

        /// <summary>Sets a cell of the current row and clicks its content (e.g. ticks the Show check box).</summary>
        public void ClickCell(Control control, string column, object value)
        {
            DataGridView grid = Grid(control);
            DataGridViewCell cell = grid.CurrentRow.Cells[column];
            cell.Value = value;
            Call(grid, "OnCellContentClick", new DataGridViewCellEventArgs(cell.ColumnIndex, cell.RowIndex));
            Pump();
        }

        /// <summary>
        /// What the tabular controls do once their file dialog returns a file: the row takes the file,
        /// reads its information (and the first item), the grid is rebound and "list.Current" is synced.
        /// </summary>
        public void ChooseFile(TabularControlBase control, FloodObjectBase row, string file, string syncList)
        {
            row.FileName = PathOf(file);
            row.GetFileInfo();
            DfsItemObjectPfs dfs = row as DfsItemObjectPfs;
            if (dfs != null && dfs.ItemList.Count > 0) { dfs.Item = dfs.ItemList[0]; dfs.Type = dfs.ItemTypeList[dfs.Item]; }
            control.SetData();
            Controller.Syncer.RunSynced(syncList + ".Current", control, row);
            Pump();
        }

        /// <summary>Calls a protected member such as OnClick or OnMouseMove, as the user's input does.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);
        }

        public void Click(Control control) { Call(control, "OnClick", EventArgs.Empty); Pump(); }

        /// <summary>Brings a dock panel's tab forward as a click on its tab header does.</summary>
        public void ClickTab(string panelName)
        {
            Control panel = Find<Control>(panelName);
            TabControl tabs = panel.Parent.Controls.OfType<TabControl>().First();
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().First(t => t.Tag == panel);
            Pump();
        }

        /// <summary>The help topic the example host shows for F1 with the given control focused.</summary>
        public static int HelpId(Control focused)
        {
            for (Control c = focused; c != null; c = c.Parent)
            {
                int id = -1;
                IHelpProvider provider = c as IHelpProvider;
                if (provider != null && provider.GetHelpID(focused, ref id)) return id;
            }
            return -1;
        }

        /// <summary>Captions of the message boxes shown (and answered) while the action runs.</summary>
        public System.Collections.Generic.List<string> MessageBoxesDuring(Action action)
        {
            int before = MessageBoxes.Count;
            action();
            return MessageBoxes.Skip(before).ToList();
        }

        /// <summary>Pumps messages until the condition holds or the time is up.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds) return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return true;
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c)) yield return d;
            }
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in Nodes(node.Nodes))
                    yield return child;
            }
        }

        private static void Assert(bool condition, string what)
        {
            if (!condition) throw new InvalidOperationException("failed: " + what);
        }

        public void Dispose()
        {
            answer.Dispose();
            Form.Close();
            Form.Dispose();
            Pump();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
