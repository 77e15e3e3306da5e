/*
 * Supplies a TableView with its row count, each row's height and each row's cell.
 */
namespace Prinovio
{
	public interface ITableViewDataSource
	{
		int GetNumberOfRowsForTableView( TableView tableView );
		float GetHeightForRowInTableView( TableView tableView, int row );
		TableViewCell GetCellForRowInTableView( TableView tableView, int row );
	}
}
