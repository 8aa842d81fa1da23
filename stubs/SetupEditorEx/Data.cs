// Stand-in for the host framework LANNOLOR.SetupEditorEx: data node base, list node base, binding collection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace LANNOLOR.SetupEditorEx.Data
{
    /// <summary>Module a visibility query refers to; None is the workspace (slot 0).</summary>
    public enum PfsModuleIdent { None = 0 }

    /// <summary>
    /// Base of every data node: tree links, unique ObjectID, per-NIDD title and visibility slots
    /// (0 data tree, 1 symbology tree, 2 tools tree, 3 map visibility), help id and validation.
    /// </summary>
    public class LannolorSePfsBase
    {
        private static int nextObjectId;
        private readonly List<LannolorSePfsBase> children = new List<LannolorSePfsBase>();
        private readonly Dictionary<int, string> titles = new Dictionary<int, string>();
        private readonly Dictionary<int, bool> visible = new Dictionary<int, bool>();
        private IList<string> messages = new List<string>().AsReadOnly();

        public LannolorSePfsBase()
        {
            ObjectID = System.Threading.Interlocked.Increment(ref nextObjectId);
            Children = children.AsReadOnly();
            HelpTopicId = -1;
        }

        /// <summary>Records the owner only; AddChild (or a list's Add) attaches the node.</summary>
        public LannolorSePfsBase(LannolorSePfsBase parent) : this() { Parent = parent; }

        public int ObjectID { get; private set; }
        public LannolorSePfsBase Parent { get; private set; }
        public ReadOnlyCollection<LannolorSePfsBase> Children { get; private set; }
        /// <summary>Help topic of this node, negative for none.</summary>
        public virtual int HelpTopicId { get; set; }
        /// <summary>Messages of the last Validate called on this node.</summary>
        public IList<string> ValidationMessages { get { return messages; } }

        public void AddChild(LannolorSePfsBase child)
        {
            if (child == null || child == this) return;
            if (child.Parent != null && child.Parent != this) child.Parent.children.Remove(child);
            child.Parent = this;
            if (!children.Contains(child)) children.Add(child);
        }

        protected bool RemoveChild(LannolorSePfsBase child)
        {
            if (child == null || !children.Remove(child)) return false;
            if (child.Parent == this) child.Parent = null;
            return true;
        }

        /// <summary>Title for a slot; falls back to slot 0, then to the type name.</summary>
        public virtual string GetTitle(int index)
        {
            string t;
            if (titles.TryGetValue(index, out t) || titles.TryGetValue(0, out t)) return t;
            return GetType().Name;
        }

        public void SetTitle(int index, string title) { titles[index] = title; }

        public virtual bool GetVisible(int index)
        {
            bool v;
            return visible.TryGetValue(index, out v) ? v : index == 3;
        }

        public bool GetVisible(PfsModuleIdent module) { return GetVisible((int)module); }

        public virtual void SetVisible(int index, bool visible) { this.visible[index] = visible; }

        /// <summary>Simple type name of the tabular control shown for this node in tree nidd.</summary>
        public virtual string GetDlgRuntimeClassName(int nidd) { return "TabularControlBase"; }

        /// <summary>Simple type name of the property view shown for this node in tree nidd.</summary>
        public virtual string GetPropertyViewRuntimeClassName(int nidd) { return "PropertyViewBase"; }

        /// <summary>
        /// Walks this node and its descendants and, for each tree nidd in [niddFrom, niddTo], asks every
        /// node visible in that tree for its problems. Keeps them in ValidationMessages; true when none.
        /// </summary>
        public bool Validate(bool flag, int niddFrom, int niddTo)
        {
            var list = new List<string>();
            for (int nidd = niddFrom; nidd <= niddTo; nidd++) ValidateTree(this, nidd, list);
            messages = list.AsReadOnly();
            return list.Count == 0;
        }

        private static void ValidateTree(LannolorSePfsBase node, int nidd, IList<string> list)
        {
            if (node.GetVisible(nidd)) node.ValidateCore(nidd, list);
            foreach (var c in node.children.ToArray()) ValidateTree(c, nidd, list);
        }

        /// <summary>Adds this node's own problems for tree nidd to messages.</summary>
        protected virtual void ValidateCore(int nidd, IList<string> messages) { }
    }

    /// <summary>List node: items are children of the list, kept in list order and found by ObjectID.</summary>
    public class LannolorSEPfsListBase<T> : LannolorSePfsBase, IEnumerable<T> where T : LannolorSePfsBase
    {
        private readonly List<T> items = new List<T>();

        public LannolorSEPfsListBase() { CurrentObjectID = -1; }
        public LannolorSEPfsListBase(LannolorSePfsBase parent) : base(parent) { CurrentObjectID = -1; }

        /// <summary>ObjectID of the current item, -1 for none.</summary>
        public int CurrentObjectID { get; set; }
        public int Count { get { return items.Count; } }

        /// <summary>Item with that ObjectID, or null.</summary>
        public T this[int objectId] { get { return items.FirstOrDefault(i => i.ObjectID == objectId); } }

        /// <summary>Position of the item with that ObjectID, -1 if absent.</summary>
        public int IndexOf(int objectId) { return items.FindIndex(i => i.ObjectID == objectId); }

        public bool Exists(Predicate<T> match) { return items.Exists(match); }

        public void Add(T item)
        {
            if (item == null || items.Contains(item)) return;
            items.Add(item);
            AddChild(item);
            OnListChanged();
        }

        /// <summary>Removes the item; when it was current, the item now at its place (or the last) becomes current.</summary>
        public bool Remove(T item)
        {
            int i = items.IndexOf(item);
            if (i < 0) return false;
            items.RemoveAt(i);
            RemoveChild(item);
            if (CurrentObjectID == item.ObjectID)
                CurrentObjectID = items.Count == 0 ? -1 : items[Math.Min(i, items.Count - 1)].ObjectID;
            OnListChanged();
            return true;
        }

        /// <summary>Called after every Add and Remove; the data model overrides it to flag a change.</summary>
        protected virtual void OnListChanged() { }

        public IEnumerator<T> GetEnumerator() { return items.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Bindable list holding the same item instances as its source, in the source's order.</summary>
    public class BindingCollection<T> : BindingList<T>
    {
        public BindingCollection(IEnumerable<T> source) : base(source == null ? new List<T>() : source.ToList()) { }
    }
}
