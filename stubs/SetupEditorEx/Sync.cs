// Stand-in for the host framework LANNOLOR.SetupEditorEx: the sync pump that joins views and map plug-ins.
using System;
using System.Collections.Generic;

namespace LANNOLOR.SetupEditorEx.Gui
{
    public delegate void SyncedDelegate(object sender, SyncContext context);

    public class SyncContext
    {
        public SyncContext(string syncPointName, object param) { Name = syncPointName; Param = param; }
        public string Name { get; private set; }
        public object Param { get; private set; }
    }

    /// <summary>A named point; its Synced handlers run in subscription order.</summary>
    public class SyncPoint
    {
        internal SyncPoint(string name) { Name = name; }
        public string Name { get; private set; }
        public event SyncedDelegate Synced;
        internal void Raise(object sender, SyncContext context) { var h = Synced; if (h != null) h(sender, context); }
    }

    public class SyncPointCollection
    {
        internal readonly Dictionary<string, SyncPoint> Points = new Dictionary<string, SyncPoint>();

        /// <summary>The point of that name; an unknown name throws.</summary>
        public SyncPoint this[string name]
        {
            get
            {
                SyncPoint p;
                if (name == null || !Points.TryGetValue(name, out p))
                    throw new KeyNotFoundException("Unknown sync point '" + name + "'.");
                return p;
            }
        }
    }

    /// <summary>
    /// Runs named sync points synchronously: the point's handlers, then the targets of its rules
    /// (depth-first, transitively, same sender and param). Re-entrant; SyncEnded is raised once when
    /// the outermost run ends.
    /// </summary>
    public class SyncPump
    {
        private readonly Dictionary<string, List<string>> rules = new Dictionary<string, List<string>>();
        private int depth;

        public SyncPump() { SyncPoints = new SyncPointCollection(); }

        public SyncPointCollection SyncPoints { get; private set; }
        public event SyncedDelegate SyncEnded;

        /// <summary>Registers a point; a name already registered keeps its point and handlers.</summary>
        public void AddSyncPoint(string name)
        {
            if (name != null && !SyncPoints.Points.ContainsKey(name)) SyncPoints.Points.Add(name, new SyncPoint(name));
        }

        /// <summary>Running source also runs each target. The third argument is not used.</summary>
        public void AddSyncRule(string source, string[] targets, object condition)
        {
            List<string> list;
            if (!rules.TryGetValue(source, out list)) rules[source] = list = new List<string>();
            if (targets != null) list.AddRange(targets);
        }

        public void RunSynced(string name, object sender, object param)
        {
            SyncPoint point = SyncPoints[name];
            var context = new SyncContext(name, param);
            depth++;
            try { Run(point, sender, param, new HashSet<string>()); }
            finally { depth--; }
            if (depth == 0 && SyncEnded != null) SyncEnded(sender, context);
        }

        private void Run(SyncPoint point, object sender, object param, HashSet<string> chain)
        {
            chain.Add(point.Name);
            point.Raise(sender, new SyncContext(point.Name, param));
            List<string> targets;
            if (rules.TryGetValue(point.Name, out targets))
                foreach (string t in targets.ToArray())
                    if (!chain.Contains(t)) Run(SyncPoints[t], sender, param, chain); // a rule cycle is not followed twice
            chain.Remove(point.Name);
        }
    }
}
