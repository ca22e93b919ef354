using System.Collections;
using System.Collections.Generic;

namespace Assets.Scripts.NewSystem.Base.UI
{
    /// <summary>
    /// A read-only view of a list that UI reads; it shares the list, so it sees later changes.
    /// </summary>
    public class DataSource<T> : IEnumerable<T>
    {
        private readonly List<T> items;

        public DataSource(List<T> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public T this[int index]
        {
            get { return items[index]; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
