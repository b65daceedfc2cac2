/*
 * Callbacks a visitor implements, one per cell kind: string or value.
 */
namespace EditLib
{
	using System.Windows.Forms;

	using AxMSFlexGridLib;
	using MEXE02CommonLib;

	public interface ICellVisitor
	{
		void VisitStringCell( StringCellInfo cellInfo );
		void VisitValueCell( ValueCellInfo cellInfo );
	}
}
