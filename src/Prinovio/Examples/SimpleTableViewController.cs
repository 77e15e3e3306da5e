/*
 * Shows a Steam leaderboard in a TableView. Refresh asks LeaderboardManager for global or friends
 * scores, and OnLeaderboardFindScores copies the downloaded entries into an array, sets the row
 * count and reloads the table. As the table's data source, the class then returns a reused or new
 * cell for each row, formatted from that array. A second request fetches the local user's own
 * entry into a separate cell. The page buttons move the manager's shared currentPage and request
 * again.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

namespace Prinovio.Examples
{
	public class SimpleTableViewController : MonoBehaviour, ITableViewDataSource
	{
        #region UI fields
        public VisibleCounterCell m_cellPrefab;
        public TableView m_tableView;

        /// <summary>
        /// Separate cell that shows the local user's own name, time and global rank, filled by
        /// OnLeaderboardFindOwnEntry.
        /// </summary>
        public VisibleCounterCell OwnEntry;
        #endregion
        #region Table data fields
        /// <summary>
        /// Row count reported to the table; it stays 0 until the first scores arrive, so the table
        /// starts empty.
        /// </summary>
        public int m_numRows = 0;
        #endregion

        #region Helper fields

        // Helpers for generating the visible name of each cell instance
        private int m_numInstancesCreated = 0;
        #endregion

		/// <summary>
		/// Paging controls, shown for the global board and hidden for friends.
		/// </summary>
		public GameObject PageHandler;

		public Text PagesText;

		/// <summary>
		/// Entries of the current download, replaced on each callback; rows index straight into
		/// this array.
		/// </summary>
		private LeaderboardEntry_t[] entries;

		private void Awake()
		{
			// Assigned before the first request, so the ReloadData in the callback queries this
			// object.
			this.m_tableView.dataSource = this;

			Refresh("global");

			// Requests the global board a second time after one second.
			StartCoroutine(LoadGlobal());
		}

		private System.Collections.IEnumerator LoadGlobal()
		{
			yield return new WaitForSeconds(1f);

			Refresh("global");
		}

		private void OnLeaderboardFindScores(LeaderboardScoresDownloaded_t pCallback, bool failure)
		{
			entries = new LeaderboardEntry_t[pCallback.m_cEntryCount];
			for (int i = 0; i < pCallback.m_cEntryCount; i++)
			{
				LeaderboardEntry_t entry = new LeaderboardEntry_t();
				SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, i, out entry, null, 0);

				entries[i] = entry;
			}

			m_numRows = entries.Length;
			Debug.Log("TOTAL ENTRIES " + entries.Length);
			// Makes the table ask again for the row count and cells, which read the new entries.
			m_tableView.ReloadData();
		}

		private void OnLeaderboardFindOwnEntry(LeaderboardScoresDownloaded_t pCallback, bool failure)
		{
			if (failure)
			{
				Debug.Log("Can't find user");
			}

			LeaderboardEntry_t entry = new LeaderboardEntry_t();

			if (pCallback.m_cEntryCount != 0)
			{
				// Only the first downloaded entry is used as the user's own.
				SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, 0, out entry, null, 0);

				OwnEntry.SetName(SteamFriends.GetFriendPersonaName(entry.m_steamIDUser));
				// The score is read as milliseconds and shown as minutes:seconds:milliseconds, so
				// 83456 gives 01:23:456.
				OwnEntry.SetScore(string.Format("{0:00}:{1:00}:{2:000}", Mathf.FloorToInt(entry.m_nScore / 60000f), Mathf.FloorToInt((entry.m_nScore % 60000) / 1000f), Mathf.FloorToInt(entry.m_nScore % 1000)));
				OwnEntry.SetNumber(entry.m_nGlobalRank.ToString());
			}
			else
			{
				Debug.Log("User is not on the leaderboard");
			}

			
		}

		public void NextPage()
		{
			// Clamped to 1..GetMaxPages(); on the last page the same page is requested again, and
			// a maximum below 1 still yields page 1.
			LeaderboardManager.Instance.currentPage = System.Math.Max(1, System.Math.Min(LeaderboardManager.Instance.GetMaxPages(), LeaderboardManager.Instance.currentPage + 1));

			LeaderboardManager.Instance.GetLeaderboard(OnLeaderboardFindScores, LeaderboardManager.Instance.currentActiveLeaderboardType);

			UpdatePagesDisplay();
		}

		public void PreviousPage()
		{
			// Never goes below page 1.
			LeaderboardManager.Instance.currentPage = System.Math.Max(1, LeaderboardManager.Instance.currentPage - 1);

			LeaderboardManager.Instance.GetLeaderboard(OnLeaderboardFindScores, LeaderboardManager.Instance.currentActiveLeaderboardType);

			UpdatePagesDisplay();
		}

		public void UpdatePagesDisplay()
		{
			PagesText.text = LeaderboardManager.Instance.GetPagesText();
		}

		public void Refresh(string type)
        {

			// Matching ignores case, and any other string falls back to the global board.
			switch (type.ToLower())
			{
				case "global":
					LeaderboardManager.Instance.GetLeaderboard(OnLeaderboardFindScores, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal);
					PageHandler.SetActive(true);
					break;
				case "friends":
					LeaderboardManager.Instance.GetLeaderboard(OnLeaderboardFindScores, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends);
					PageHandler.SetActive(false);
					break;
				default:
					LeaderboardManager.Instance.GetLeaderboard(OnLeaderboardFindScores, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal);
					PageHandler.SetActive(true);
					break;
			}

			// Every button label is reset to white, then the first button whose label equals the
			// type (ignoring case) turns red; First throws if no such button exists.
			FindObjectsOfType<Button>().ToList().ForEach(x => x.GetComponentInChildren<Text>().color = Color.white);
			FindObjectsOfType<Button>().Where(x => x.GetComponentInChildren<Text>().text.ToLower() == type.ToLower()).First().GetComponentInChildren<Text>().color = Color.red;

			// The own entry is fetched on every refresh, whichever board was chosen.
			LeaderboardManager.Instance.GetOwnEntry(OnLeaderboardFindOwnEntry);

			UpdatePagesDisplay();
		}

		#region TableView methods
		public int GetNumberOfRowsForTableView(TableView tableView)
		{
			return m_numRows;
		}

		public float GetHeightForRowInTableView(TableView tableView, int row)
		{
			// All rows share the prefab's height.
			return (m_cellPrefab.transform as RectTransform).rect.height;
		}
		#endregion

		public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
		{
			// Reuses a pooled cell with the prefab's identifier when the table has one; otherwise
			// a new, uniquely numbered instance is created.
			VisibleCounterCell cell = tableView.GetReusableCell( m_cellPrefab.reuseIdentifier ) as VisibleCounterCell;
			if (cell == null)
			{
				cell = GameObject.Instantiate(m_cellPrefab);
				cell.gameObject.name = "VisibleCounterCellInstance_" + (++m_numInstancesCreated);
			}

			// row stays below entries.Length because the row count is taken from the same array.
			cell.SetName(SteamFriends.GetFriendPersonaName(entries[row].m_steamIDUser));
			// Same minutes:seconds:milliseconds layout as the own entry.
			cell.SetScore(string.Format("{0:00}:{1:00}:{2:000}", Mathf.FloorToInt((entries[row].m_nScore / 60000)), Mathf.FloorToInt(((entries[row].m_nScore % 60000) / 1000)), Mathf.FloorToInt((entries[row].m_nScore % 1000))));
			cell.SetNumber(entries[row].m_nGlobalRank.ToString());

			return cell;
		}

		public void TableViewCellVisibilityChanged( int row, bool isVisible )
		{
			// Only cells that become visible are notified; hiding is ignored.
			if(isVisible)
			{
				VisibleCounterCell cell = m_tableView.GetCellAtRow( row ) as VisibleCounterCell;
				cell.NotifyBecameVisible();
			}
		}
	}
}
