// Stand-in for EnhancedUI.SmallList<T> (EnhancedScroller's list): a plain growable list.
using System;

namespace EnhancedUI
{
    public class SmallList<T>
    {
        private T[] _data = new T[4];

        /// <summary>Number of items held.</summary>
        public int Count;

        public T this[int i]
        {
            get
            {
                CheckIndex(i);
                return _data[i];
            }
            set
            {
                CheckIndex(i);
                _data[i] = value;
            }
        }

        public void Add(T item)
        {
            if (Count == _data.Length)
            {
                Array.Resize(ref _data, _data.Length * 2);
            }
            _data[Count] = item;
            Count++;
        }

        public void Clear()
        {
            Array.Clear(_data, 0, _data.Length);
            Count = 0;
        }

        private void CheckIndex(int i)
        {
            if (i < 0 || i >= Count)
            {
                throw new ArgumentOutOfRangeException(nameof(i), i, "SmallList index out of range (Count " + Count + ")");
            }
        }
    }
}
