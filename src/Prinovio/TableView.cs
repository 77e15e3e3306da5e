using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

namespace Prinovio
{
	/// <summary>
	/// Shows under itself, top down, the cells of the rows that fit in its RectTransform's height,
	/// asking its dataSource for them. Cells of rows no longer shown wait in a pool by
	/// reuseIdentifier until GetReusableCell hands them back.
	/// </summary>
	public class TableView : MonoBehaviour
	{
		[System.Serializable]
		public class CellVisibilityChangeEvent : UnityEvent<int, bool> { }

		public ITableViewDataSource dataSource;
		/// <summary>
		/// Invoked with the row and whether its cell became visible (true) or left (false).
		/// </summary>
		public CellVisibilityChangeEvent onCellVisibilityChanged = new CellVisibilityChangeEvent();

		private Range _visibleRows = new Range(0, 0);
		// The cells of the shown rows, in row order from _visibleRows.from.
		private readonly List<TableViewCell> _visibleCells = new List<TableViewCell>();
		private readonly Dictionary<string, Queue<TableViewCell>> _reusableCells = new Dictionary<string, Queue<TableViewCell>>();

		public void ReloadData()
		{
			// A reload hides every shown row, so its cell can be handed back to the dataSource.
			Range oldRows = _visibleRows;
			foreach (TableViewCell cell in _visibleCells)
			{
				StoreReusableCell(cell);
			}
			_visibleCells.Clear();
			_visibleRows = new Range(0, 0);
			for (int row = oldRows.from; oldRows.count > 0 && row <= oldRows.Last(); row++)
			{
				onCellVisibilityChanged.Invoke(row, false);
			}

			int rowCount = dataSource.GetNumberOfRowsForTableView(this);
			float viewHeight = ((RectTransform)transform).rect.height;
			float top = 0f;
			for (int row = 0; row < rowCount; row++)
			{
				float rowHeight = dataSource.GetHeightForRowInTableView(this, row);
				// Only rows that fit whole are shown; the small margin absorbs float rounding.
				if (top + rowHeight > viewHeight + 0.01f)
				{
					break;
				}

				TableViewCell cell = dataSource.GetCellForRowInTableView(this, row);
				cell.transform.SetParent(transform, false);
				cell.gameObject.SetActive(true);
				// Rows go down from this object's pivot, which is meant to sit at its top.
				cell.transform.localPosition = new Vector3(0f, -top, 0f);
				_visibleCells.Add(cell);
				// Set before the event, so a listener's GetCellAtRow finds the cell.
				_visibleRows = new Range(0, row + 1);
				onCellVisibilityChanged.Invoke(row, true);
				top += rowHeight;
			}
		}

		/// <summary>
		/// A pooled cell of that identifier, or null when there is none.
		/// </summary>
		public TableViewCell GetReusableCell(string reuseIdentifier)
		{
			Queue<TableViewCell> pool;
			if (_reusableCells.TryGetValue(reuseIdentifier, out pool) && pool.Count > 0)
			{
				return pool.Dequeue();
			}
			return null;
		}

		/// <summary>
		/// The cell of a shown row, else null.
		/// </summary>
		public TableViewCell GetCellAtRow(int row)
		{
			if (!_visibleRows.Contains(row))
			{
				return null;
			}
			return _visibleCells[row - _visibleRows.from];
		}

		private void StoreReusableCell(TableViewCell cell)
		{
			cell.gameObject.SetActive(false);
			Queue<TableViewCell> pool;
			if (!_reusableCells.TryGetValue(cell.reuseIdentifier, out pool))
			{
				pool = new Queue<TableViewCell>();
				_reusableCells.Add(cell.reuseIdentifier, pool);
			}
			pool.Enqueue(cell);
		}
	}
}
