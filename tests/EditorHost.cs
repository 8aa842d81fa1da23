using System;
using System.IO;
using System.Linq;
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

        public EditorHost(string document = "sample.xml")
        {
            Directory.CreateDirectory(Folder);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            Editor.Dock = DockStyle.Fill;
            Editor.Host = this;
            Form.Controls.Add(Editor);
            if (document == null)
                Editor.OnNewDocument();
            else
                Assert(Editor.OnOpenDocument(PathOf(document)), "open " + document);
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
            Form.Close();
            Form.Dispose();
            Pump();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
