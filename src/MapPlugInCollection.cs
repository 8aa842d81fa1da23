/*
 * Holds map plug-ins under unique names and lets callers read or replace them by name. Uniqueness
 * is enforced in InsertItem and SetItem, which every add, insert and index assignment on
 * Collection<T> goes through. Names are compared with ==, so case matters and two null names count
 * as equal.
 */
using System;
using System.Collections.ObjectModel;

namespace LANNOLOR.FloodWorkbenchEditor.Gui
{
    public class MapPlugInCollection<T> : Collection<T> where T : FloodMapPlugInBase
    {
        public T this[string name]
        {
            // Returns null when no item has the name. The setter throws instead, so it can only
            // replace an item and never adds one.
            get { return this.Find(item => item.Name == name); }
            set
            {
                var index = this.FindIndex(item => item.Name == name);
                if (index == -1)
                    throw new ArgumentOutOfRangeException();
                this.SetItem(index, value);
            }
        }

        public T Find(Predicate<T> match)
        {
            foreach (var item in this)
            {
                if (match(item))
                    return item;
            }
            return null;
        }

        public int FindIndex(Predicate<T> match)
        {
            T target = this.Find(match);
            if (target == null)
                return -1;
            return this.IndexOf(target);
        }

        protected override void InsertItem(int index, T item)
        {
            if (item == null)
                throw new ArgumentNullException();
            if (this.Find(obj => obj.Name == item.Name) != null)
                throw new ArgumentException("A item with the same name already exists");
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            if (item == null)
                throw new ArgumentNullException();
            var result = this.FindIndex(obj => obj.Name == item.Name);
            // An item may be replaced by one of the same name at its own index. With A at 0 and B
            // at 1, setting index 1 to another A throws because that name already sits at 0.
            if (result >= 0 && result != index)
                throw new ArgumentException("A item with the same name already exists");
            base.SetItem(index, item);
        }
    }
}
