/*
 * Lets the user pick an ordered subset of securities from the connection's table by moving them
 * between two virtual list views. The source list is rebuilt into filteredSource from
 * connection.Securities by the board filter or the text filter, minus anything already chosen, and
 * is sorted by this form's own Compare. The chosen list reads directly from selectedSecurities, a
 * copy made in Load of the list passed to the constructor. Each add, remove or reorder changes
 * selectedSecurities and then resets the virtual sizes, so both views stay in step with the lists
 * behind them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SysaNo
{
	/// <summary>
	/// Форма для выбора нескольких инструментов из всей таблицы.
	/// </summary>
	internal partial class SecuritiesSelectForm : Form, IComparer<ListViewItem>
	{
		private readonly Connection connection;
		/// <summary>
		/// Working copy edited by the dialog and returned by getResult; it is null until Load runs.
		/// </summary>
		private List<SelectedSecurityInfo> selectedSecurities;
		private List<SelectedSecurityInfo> sourceSecuritiesList;
		/// <summary>
		/// Rows backing listViewSource in virtual mode, rebuilt on every filter, sort or transfer.
		/// </summary>
		private readonly List<ListViewItem> filteredSource = new List<ListViewItem>();
		/// <summary>
		/// Returned for out-of-range virtual indices; it has four empty subitems to match the four
		/// columns.
		/// </summary>
		private static readonly ListViewItem dummyListViewItem = new ListViewItem(new string[] { "", "", "", "" });
		private int sortByCol = 0;

		#region Конструктор

		public SecuritiesSelectForm(Connection conn, List<SelectedSecurityInfo> source)
		{
			connection = conn;
			sourceSecuritiesList = source;

			InitializeComponent();
			// These handlers are attached by hand because the designer wires only the selection
			// list's events.
			listViewSource.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(listViewSource_RetrieveVirtualItem);
			listViewSource.DoubleClick += new EventHandler(listViewSource_DoubleClick);
			listViewSource.ColumnClick += new ColumnClickEventHandler(listViewSource_ColumnClick);
		}

		#endregion

		#region Публичные методы

		/// <summary>
		/// Returns the live working list, so it reflects every move made before the dialog closed.
		/// </summary>
		public List<SelectedSecurityInfo> getResult()
		{
			return selectedSecurities;
		}

		#endregion

		#region Реализация IComparer

		/// <summary>
		/// Compares case-insensitively on the sort column and then breaks ties on the other columns
		/// from left to right, flipping every result when descending. For example, sorting by
		/// column 1, "SBER" vs "sber" ties and falls through to column 0, then 2 and 3.
		/// </summary>
		public int Compare(ListViewItem lvi1, ListViewItem lvi2)
		{
			int result = string.Compare(lvi1.SubItems[sortByCol].Text, lvi2.SubItems[sortByCol].Text, true);
			if (listViewSource.Sorting == SortOrder.Descending)
				result = -result;
			if (result != 0)
				return result;

			for (int i = 0, cnt = lvi1.SubItems.Count; i < cnt; ++i)
				if (i != sortByCol)
				{
					result = string.Compare(lvi1.SubItems[i].Text, lvi2.SubItems[i].Text, true);
					if (listViewSource.Sorting == SortOrder.Descending)
						result = -result;
					if (result != 0)
						return result;
				}
			return 0;
		}

		#endregion

		#region Вспомогательные методы

		// Заполняем комбо боксов режимов торгов.
		private void fillBoardsCombo()
		{
			// Locks the shared board collection while copying it into the combo.
			lock (connection.Boards)
			{
				// Index 0 is a plain string rather than a BoardInfo, so "as BoardInfo" yields null
				// for it, and null means no board filter.
				comboBoard.Items.Add("Все");
				foreach (BoardInfo bi in connection.Boards)
					comboBoard.Items.Add(bi);
			}

			comboBoard.SelectedIndex = 0;
		}

		// Обновить список инструментов для выбора.
		private void updateSourceList()
		{
			// Filters by board only and ignores textBoxSec.
			BoardInfo selBoard = comboBoard.SelectedItem as BoardInfo;

			// Holds the read lock only while copying, so sorting and the view refresh happen
			// outside it.
			filteredSource.Clear();
			connection.Securities.rwLocker.EnterReadLock();
			try
			{
				foreach (KeyValuePair<string, SecurityInfo> kvp in connection.Securities.dict)
				{
					SecurityInfo si = kvp.Value;

					// Выбираем инструменты из нужного режима или все.
					if (selBoard == null || si.secBoard == selBoard.boardId)
					{
						// Убираем уже выбранные инструменты.
						if (selectedSecurities.Find(ssi => (ssi.SecBoard == si.secBoard) && (ssi.SecCode == si.secCode)) == null)
						{
							filteredSource.Add(new ListViewItem(new string[] { si.secBoard.Trim(), si.secCode.Trim(), si.shortName.Trim(), si.secName.Trim() }) { Tag = si });
						}
					}
				}
			}
			finally
			{
				connection.Securities.rwLocker.ExitReadLock();
			}

			// Сортируем по правилам пользователя.
			filteredSource.Sort(this);

			listViewSource.VirtualListSize = filteredSource.Count;
			listViewSource.Refresh();
		}

		// Обновить список "Выбранного" отсортированного по позиции выбранного.
		private void updateSelectedList()
		{
			listViewSelection.VirtualListSize = selectedSecurities.Count;
			listViewSelection.Refresh();
		}

		#endregion

		#region Обработчики

		private void SecuritiesSelectForm_Load(object sender, EventArgs e)
		{
			// Copies the list before anything reads selectedSecurities, so Cancel leaves the
			// caller's list unchanged.
			selectedSecurities = new List<SelectedSecurityInfo>(sourceSecuritiesList);

			updateSelectedList();

			fillBoardsCombo();

			// This must run after the combo is filled and the copy is made, because it reads both.
			updateSourceList();

			listViewSource.Font = listViewSelection.Font = SystemFonts.MenuFont;
		}

		private void comboBoard_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The two filters exclude each other: choosing a board clears the text, and typing
			// resets the board to "Все".
			if (comboBoard.SelectedIndex != 0)
				textBoxSec.Text = string.Empty;
			
			updateSourceList();
		}

		private void textBoxSec_TextChanged(object sender, EventArgs e)
		{
			if (textBoxSec.Text.Length != 0)
				comboBoard.SelectedIndex = 0;

			// Does a case-insensitive substring match on short name or code across all boards,
			// still skipping already chosen securities.
			string s = textBoxSec.Text.ToUpper();

			filteredSource.Clear();
			connection.Securities.rwLocker.EnterReadLock();
			try
			{
				foreach (KeyValuePair<string, SecurityInfo> kvp in connection.Securities.dict)
				{
					SecurityInfo si = kvp.Value;

					if ((si.shortName.ToUpper().Contains(s) || si.secCode.ToUpper().Contains(s))
						&& selectedSecurities.Find(ssi => (ssi.SecBoard == si.secBoard) && (ssi.SecCode == si.secCode)) == null)
						filteredSource.Add(new ListViewItem(new string[] { si.secBoard.Trim(), si.secCode.Trim(), si.shortName.Trim(), si.secName.Trim() }) { Tag = si });
				}
			}
			finally
			{
				connection.Securities.rwLocker.ExitReadLock();
			}

			// Сортируем по правилам пользователя.
			filteredSource.Sort(this);

			listViewSource.VirtualListSize = filteredSource.Count;
			listViewSource.Refresh();
		}

		// Добавление определенных элементов в список выбранных.
		private void addSelectedSecurities()
		{
			// Indices refer to filteredSource, so they are read before updateSourceList rebuilds
			// it.
			foreach (int idx in listViewSource.SelectedIndices)
				if (idx >= 0 && idx < filteredSource.Count)
					selectedSecurities.Add(new SelectedSecurityInfo((SecurityInfo)filteredSource[idx].Tag));

			updateSourceList();
			updateSelectedList();
		}

		private void btnAddSel_Click(object sender, EventArgs e)
		{
			addSelectedSecurities();
		}

		// Добавление всех элементов из источника, с учетом фильтров по режиму и наименованию.
		private void btnAddAll_Click(object sender, EventArgs e)
		{
			// Adds exactly what the current filter shows, in its sorted order.
			foreach (ListViewItem si in filteredSource)
				selectedSecurities.Add(new SelectedSecurityInfo((SecurityInfo)si.Tag));

			updateSourceList();
			updateSelectedList();
		}

		// Удаление определенных элементов из списка выбранных.
		private void removeSelectedSecurities()
		{
			// Walks the selection backwards so each RemoveAt leaves the lower indices still to be
			// removed valid.
			for (int i = listViewSelection.SelectedIndices.Count - 1; i >= 0; --i)
			{
				int idx = listViewSelection.SelectedIndices[i];

				selectedSecurities.RemoveAt(idx);
			}

			updateSelectedList();
			updateSourceList();
		}

		private void btnDelSel_Click(object sender, EventArgs e)
		{
			removeSelectedSecurities();
		}

		private void btnDelAll_Click(object sender, EventArgs e)
		{
			selectedSecurities.Clear();

			updateSourceList();
			updateSelectedList();
		}

		private void listViewSource_DoubleClick(object sender, EventArgs e)
		{
			addSelectedSecurities();
		}

		private void listViewSelection_DoubleClick(object sender, EventArgs e)
		{
			removeSelectedSecurities();
		}

		private void btnMoveUp_Click(object sender, EventArgs e)
		{
			List<SelectedSecurityInfo> moved = new List<SelectedSecurityInfo>();
			// bound is the highest slot a moved item may reach. Because each item moved lifts it
			// by one, a block at the top stays put and a block lower down shifts up by one as a
			// unit. Indices 0 and 1 both stay; indices 2 and 3 become 1 and 2.
			int bound = 0;
			for (int i = 0; i < listViewSelection.SelectedIndices.Count; ++i)
			{
				int idx = listViewSelection.SelectedIndices[i];
				if (idx >= 0 && idx < selectedSecurities.Count)
				{
					SelectedSecurityInfo ssi = selectedSecurities[idx];

					if (idx >= 0)
					{
						selectedSecurities.RemoveAt(idx);
						selectedSecurities.Insert(Math.Max(idx - 1, bound), ssi);
						moved.Add(ssi);
						++bound;
					}
				}
			}

			updateSelectedList();

			// Selects the moved items again at their new positions, so repeated clicks keep moving
			// the same rows.
			listViewSelection.SelectedIndices.Clear();
			foreach (SelectedSecurityInfo m in moved)
			{
				int newIdx = selectedSecurities.IndexOf(m);
				if (newIdx >= 0)
					listViewSelection.SelectedIndices.Add(newIdx);
			}
		}

		private void btnMoveDown_Click(object sender, EventArgs e)
		{
			List<SelectedSecurityInfo> moved = new List<SelectedSecurityInfo>();
			// Mirrors move-up from the bottom: walking the selection backwards with a shrinking
			// bound keeps a block at the end in place.
			int bound = selectedSecurities.Count - 1;
			for (int i = listViewSelection.SelectedIndices.Count - 1; i >= 0; --i)
			{
				int idx = listViewSelection.SelectedIndices[i];
				if (idx >= 0 && idx < selectedSecurities.Count)
				{
					SelectedSecurityInfo ssi = selectedSecurities[idx];

					if (idx >= 0)
					{
						selectedSecurities.RemoveAt(idx);
						selectedSecurities.Insert(Math.Min(idx + 1, bound), ssi);
						moved.Add(ssi);
						--bound;
					}
				}
			}

			updateSelectedList();

			listViewSelection.SelectedIndices.Clear();
			foreach (SelectedSecurityInfo m in moved)
			{
				int newIdx = selectedSecurities.IndexOf(m);
				if (newIdx >= 0)
					listViewSelection.SelectedIndices.Add(newIdx);
			}
		}

		#region Обработка виртуальных списков

		private void listViewSource_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			if (e.ItemIndex < 0 || e.ItemIndex >= filteredSource.Count)
			{
				e.Item = dummyListViewItem;
				return;
			}

			e.Item = filteredSource[e.ItemIndex];
		}

		private void listViewSelection_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			if (e.ItemIndex < 0 || e.ItemIndex >= selectedSecurities.Count)
			{
				e.Item = dummyListViewItem;
				return;
			}

			SelectedSecurityInfo si = selectedSecurities[e.ItemIndex];
			// Builds a fresh item on each request from the chosen entry's own fields.
			e.Item = new ListViewItem(new string[] { si.SecBoard.Trim(), si.SecCode.Trim(), si.ShortName.Trim(), si.SecName.Trim() });
		}

		private void listViewSource_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			ListView lv = (ListView)sender;
			// Clicking the same column flips the direction. Clicking another column keeps the
			// current direction and changes only the key.
			if (e.Column == sortByCol)
				lv.Sorting = lv.Sorting == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
			else
				sortByCol = e.Column;

			updateSourceList();
		}

		#endregion

		#endregion
	}
}
