// Stand-in for the host framework LANNOLOR.SetupEditorEx: tree view, validation list, run log, engine launcher, tabular container.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using LANNOLOR.SetupEditorEx.Data;

namespace LANNOLOR.SetupEditorEx.Gui
{
    /// <summary>Tree of the data nodes visible in tree NIDD (0 data, 1 symbology, 2 tools); Tag = the node.</summary>
    public class LannolorSeWorkspaceTreeview : TreeView
    {
        private bool quiet;

        public LannolorSeWorkspaceTreeview() { NIDD = -1; }

        public int NIDD { get; set; }
        public LannolorSePfsBase PfsRoot { get; set; }
        public IHelpProvider HelpProvider { get; set; }
        public LannolorSePfsBase SelectedPfs { get { return SelectedNode == null ? null : SelectedNode.Tag as LannolorSePfsBase; } }

        /// <summary>Rebuilds the nodes (new ones expanded), keeping selection and expansion, without raising AfterSelect.</summary>
        public void SetData()
        {
            var selected = SelectedPfs;
            var expanded = new HashSet<LannolorSePfsBase>();
            var known = new HashSet<LannolorSePfsBase>();
            Collect(Nodes, expanded, known);
            quiet = true;
            BeginUpdate();
            try
            {
                Nodes.Clear();
                if (PfsRoot != null && NIDD >= 0) Build(PfsRoot, Nodes);
                var all = new List<TreeNode>();
                Flatten(Nodes, all);
                TreeNode sel = null;
                foreach (TreeNode n in all)
                {
                    var pfs = (LannolorSePfsBase)n.Tag;
                    if (n.Nodes.Count > 0 && (expanded.Contains(pfs) || !known.Contains(pfs))) n.Expand();
                    if (pfs == selected) sel = n;
                }
                if (sel != null) SelectedNode = sel;
            }
            finally { EndUpdate(); quiet = false; }
        }

        private void Build(LannolorSePfsBase pfs, TreeNodeCollection into)
        {
            var target = into;
            if (pfs.GetVisible(NIDD))
            {
                var node = new TreeNode(pfs.GetTitle(NIDD)) { Tag = pfs };
                into.Add(node);
                target = node.Nodes;
            }
            foreach (var c in pfs.Children) Build(c, target);
        }

        private static void Collect(TreeNodeCollection nodes, HashSet<LannolorSePfsBase> expanded, HashSet<LannolorSePfsBase> known)
        {
            foreach (TreeNode n in nodes)
            {
                var pfs = n.Tag as LannolorSePfsBase;
                if (pfs != null) { known.Add(pfs); if (n.IsExpanded) expanded.Add(pfs); }
                Collect(n.Nodes, expanded, known);
            }
        }

        private static void Flatten(TreeNodeCollection nodes, List<TreeNode> all)
        {
            foreach (TreeNode n in nodes) { all.Add(n); Flatten(n.Nodes, all); }
        }

        /// <summary>Selects the first node and raises AfterSelect, even when it was already selected.</summary>
        public void SelectFirstNode()
        {
            if (Nodes.Count > 0) Reselect(Nodes[0]);
        }

        /// <summary>Raises AfterSelect again for the selected node (the first node when none is).</summary>
        public void RefreshCurrentNode()
        {
            if (SelectedNode != null) Reselect(SelectedNode); else SelectFirstNode();
        }

        private void Reselect(TreeNode node)
        {
            quiet = true;
            try { SelectedNode = node; } finally { quiet = false; }
            OnAfterSelect(new TreeViewEventArgs(node, TreeViewAction.Unknown));
        }

        protected override void CreateHandle()
        {
            quiet = true; // restoring the selection on a new handle is no new selection
            try { base.CreateHandle(); } finally { quiet = false; }
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e) { if (!quiet) base.OnBeforeSelect(e); }
        protected override void OnAfterSelect(TreeViewEventArgs e) { if (!quiet) base.OnAfterSelect(e); }
    }

    /// <summary>Lists the messages of the last Validate of PfsRoot.</summary>
    public class LannolorSeErrorListView : ListBox
    {
        public LannolorSePfsBase PfsRoot { get; set; }
        public IHelpProvider HelpProvider { get; set; }

        public void SetData()
        {
            BeginUpdate();
            try
            {
                Items.Clear();
                if (PfsRoot != null) foreach (string m in PfsRoot.ValidationMessages) Items.Add(m);
            }
            finally { EndUpdate(); }
        }
    }

    /// <summary>Starts an engine process and reports each output line (stdout and stderr) and the exit code.</summary>
    public class LannolorEngineSimpleLauncher
    {
        private Process process;

        public LannolorEngineSimpleLauncher(string command, string arguments) { Command = command; Arguments = arguments; }

        public string Command { get; private set; }
        public string Arguments { get; private set; }

        /// <summary>Raised on a worker thread for each output line.</summary>
        public event Action<string> OutputLine;
        /// <summary>Raised on a worker thread once the process has ended and its output is read.</summary>
        public event Action<int> Exited;

        /// <summary>Starts the process (once); a start failure is reported as an output line and exit code -1.</summary>
        public bool Start()
        {
            if (process != null) return true;
            var p = new Process
            {
                StartInfo = new ProcessStartInfo(Command, Arguments ?? string.Empty)
                {
                    UseShellExecute = false, CreateNoWindow = true,
                    RedirectStandardOutput = true, RedirectStandardError = true
                },
                EnableRaisingEvents = true
            };
            // Exited is reported once both output streams have ended and the process has exited
            // (Mono may raise Process.Exited before the last output lines).
            int pending = 3;
            Action done = () => { if (Interlocked.Decrement(ref pending) == 0 && Exited != null) Exited(p.ExitCode); };
            DataReceivedEventHandler line = (s, e) => { if (e.Data != null) Report(e.Data); else done(); };
            p.OutputDataReceived += line;
            p.ErrorDataReceived += line;
            p.Exited += (s, e) =>
            {
                p.WaitForExit();
                done();
            };
            process = p;
            try { p.Start(); }
            catch (Exception ex)
            {
                Report("Engine could not be started: " + ex.Message);
                if (Exited != null) Exited(-1);
                return false;
            }
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            return true;
        }

        private void Report(string line) { var h = OutputLine; if (h != null) h(line); }
    }

    /// <summary>Shows the output lines of an attached engine run; lines arrive on the UI thread.</summary>
    public class LannolorSeRunLogView : UserControl
    {
        private readonly ListBox log = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true, IntegralHeight = false };

        public LannolorSeRunLogView() { Controls.Add(log); }

        public IHelpProvider HelpProvider { get; set; }

        /// <summary>Clears the log and listens to the launcher (the caller starts it).</summary>
        public void AttachEngineRun(LannolorEngineSimpleLauncher launcher)
        {
            log.Items.Clear();
            if (launcher == null) return;
            var ui = SynchronizationContext.Current;
            Action<string> add = s =>
            {
                if (ui == null) { if (InvokeRequired) BeginInvoke((Action)(() => Append(s))); else Append(s); }
                else ui.Post(o => Append((string)o), s);
            };
            launcher.OutputLine += add;
            launcher.Exited += code => add("Engine exited with code " + code + ".");
            Append("> " + launcher.Command + " " + launcher.Arguments);
        }

        private void Append(string line)
        {
            if (IsDisposed) return;
            log.Items.Add(line);
            log.TopIndex = Math.Max(0, log.Items.Count - 1);
        }
    }

    /// <summary>Hosts the tabular control of the selected node, docked to fill.</summary>
    public class TabularViewContainer : UserControl
    {
        private Control view;

        public Control TabularView
        {
            get { return view; }
            set
            {
                if (value == view) return;
                SuspendLayout();
                if (view != null) Controls.Remove(view);
                view = value;
                if (view != null) { view.Dock = DockStyle.Fill; Controls.Add(view); }
                ResumeLayout(true);
            }
        }
    }
}
