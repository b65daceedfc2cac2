/*
 * Declares the update contracts a grid offers. ICellContainer changes one cell's text, colors or
 * background picture at a Coordinate, and IColContainer changes a column's width. IUpdatableGrid
 * joins these with row updates. Each update returns false on failure, with the reason in
 * LastError.
 */
using System.Drawing;

namespace MEXE02CommonLib
{
	/// <summary>
	/// セル単位で更新できる表(グリッド)
	/// </summary>
	public interface ICellContainer : ILastError
	{
		bool UpdateCellText(Coordinate coordinate, string text);
		bool UpdateCellBackColor(Coordinate coordinate, Color color);
		bool UpdateCellForeColor(Coordinate coordinate, Color color);
		bool UpdateCellBackgroundImage(Coordinate coordinate, Picture picture);
	}

	/// <summary>
	/// 列単位で更新できる表(グリッド)
	/// </summary>
	public interface IColContainer : ILastError
	{
		/// <summary>
		/// 列の幅を更新する
		/// </summary>
		bool UpdateColWidth(Col col, Scale width);
	}

	/// <summary>
	/// リソース(セル・行・列)で更新できるグリッド
	/// </summary>
	public interface IUpdatableGrid : ICellContainer, IColContainer, IRowContainer
	{
	}

	/// <summary>
	/// 表示桁数を指定できるセル
	/// </summary>
	public interface ICellDisplayDigits
	{
		/// <summary>
		/// Write-only: a cell accepts a digit count but does not report it back.
		/// </summary>
		int NumDigits { set; }
	}
}
