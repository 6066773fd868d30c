// Stand-in for EnhancedUI.EnhancedScroller: a vertical list that, when its data is reloaded, asks its
// delegate for the number of cells and builds every cell view through it, stacked top-down by the sizes
// the delegate gives, under a "Container" child. There is no viewport, so every cell is built (and "visible").
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);

        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        /// <summary>Asked of every built cell by EnhancedScroller.RefreshActiveCellViews.</summary>
        public virtual void RefreshCellView()
        {
        }
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType
        {
            immediate,
        }

        // Run-time state only: a copy (Instantiate) starts with no cells of its own.
        [NonSerialized]
        private Transform _container;
        [NonSerialized]
        private List<EnhancedScrollerCellView> _activeCells = new List<EnhancedScrollerCellView>();
        [NonSerialized]
        private List<EnhancedScrollerCellView> _recycledCells = new List<EnhancedScrollerCellView>();
        [NonSerialized]
        private Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView> _prefabOfCell =
            new Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView>();
        // Top offset of each cell from the start of the list, and the list's whole length after them.
        [NonSerialized]
        private List<float> _cellOffsets = new List<float>();

        public IEnhancedScrollerDelegate Delegate { get; set; }

        /// <summary>Reloads the data: on init the list also goes back to its top.</summary>
        public IEnumerator ReloadDataCoroutine(bool isInit)
        {
            if (isInit)
            {
                SetScrollOffset(0f);
            }
            ReloadData();
            yield break;
        }

        /// <summary>
        /// Gives a cell view made from the prefab: a recycled one from the same prefab if there is one,
        /// otherwise a new copy; it is active, under the container, and counted as an active cell.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            EnhancedScrollerCellView cell = null;
            for (int i = 0; i < _recycledCells.Count; i++)
            {
                EnhancedScrollerCellView candidate = _recycledCells[i];
                EnhancedScrollerCellView prefab;
                if (candidate != null && _prefabOfCell.TryGetValue(candidate, out prefab) && prefab == cellPrefab)
                {
                    cell = candidate;
                    _recycledCells.RemoveAt(i);
                    break;
                }
            }
            if (cell == null)
            {
                cell = Instantiate(cellPrefab);
                _prefabOfCell[cell] = cellPrefab;
            }
            cell.transform.SetParent(Container(), false);
            cell.gameObject.SetActive(true);
            _activeCells.Add(cell);
            return cell;
        }

        /// <summary>Puts every active cell aside (inactive) for reuse by GetCellView.</summary>
        public void RecycleAllCells()
        {
            foreach (EnhancedScrollerCellView cell in _activeCells)
            {
                if (cell == null)
                {
                    continue;
                }
                cell.gameObject.SetActive(false);
                _recycledCells.Add(cell);
            }
            _activeCells.Clear();
            _recycledCells.RemoveAll(c => c == null);
        }

        /// <summary>Asks each active cell to refresh itself from its data.</summary>
        public void RefreshActiveCellViews()
        {
            foreach (EnhancedScrollerCellView cell in _activeCells.ToArray())
            {
                if (cell != null)
                {
                    cell.RefreshCellView();
                }
            }
        }

        /// <summary>
        /// Scrolls so the cell of that data index is at the top (the offsets are fractions of a viewport there is
        /// none of, so only the index counts); immediate is the only tween, then jumpComplete is called.
        /// </summary>
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0f, float cellOffset = 0f, bool useSpacing = true,
            TweenType tweenType = TweenType.immediate, float tweenTime = 0f, Action jumpComplete = null)
        {
            float offset = 0f;
            if (_cellOffsets.Count > 1)
            {
                offset = _cellOffsets[Math.Clamp(dataIndex, 0, _cellOffsets.Count - 2)];
            }
            SetScrollOffset(offset);
            if (jumpComplete != null)
            {
                jumpComplete();
            }
        }

        private void ReloadData()
        {
            RecycleAllCells();
            _cellOffsets.Clear();
            _cellOffsets.Add(0f);
            if (Delegate == null)
            {
                return;
            }
            int count = Delegate.GetNumberOfCells(this);
            float offset = 0f;
            for (int i = 0; i < count; i++)
            {
                float size = Delegate.GetCellViewSize(this, i);
                EnhancedScrollerCellView cell = Delegate.GetCellView(this, i, i);
                if (cell != null)
                {
                    cell.transform.localPosition = new Vector3(0f, -offset, 0f);
                }
                offset += size;
                _cellOffsets.Add(offset);
            }
        }

        // The container holds the cells; scrolling moves it up by the offset.
        private void SetScrollOffset(float offset)
        {
            Container().localPosition = new Vector3(0f, offset, 0f);
        }

        private Transform Container()
        {
            if (_container == null)
            {
                _container = new GameObject("Container").transform;
                _container.SetParent(transform, false);
            }
            return _container;
        }
    }
}
