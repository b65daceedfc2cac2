/*
 * Holds the state for one print job: the printable items, the indices chosen for printing, header
 * and footer settings, range selection and color mode. Items are appended with AddPrintItem, and
 * the selection is set with SetPrintItems.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Printing;

using MEXE02CommonLib;

namespace PrintLib
{
	/// <summary>
	/// Description of MEXE02PrintDocument.
	/// </summary>
	public class MEXE02PrintDocument
	{
		private	List<PrintItem> printItemList = new List<PrintItem>();

		public MEXE02PrintDocument()
		{
			LastError = 0;

			//ヘッダ、フッタ、その他の印刷を管理
			//印刷パネル、プレビューパネルでは参照のみ行う。
			HeaderSettings = new HeaderFooterManager(PaneType.HEADER);
			// The header manager places its text at the top of its area and the footer manager
			// places its text at the bottom, as set by PaneType.
			FooterSettings = new HeaderFooterManager(PaneType.FOOTER);

			IsSelectRangeCheck = false;
			
			
			//印刷フラグ
			PrintBlackWhite = ColorMode.BLACK_WHITE_PRINT;	//モノクロ印刷
		}
		public void AddPrintItem(PrintItem pitem)
		{
			// There is no duplicate check, so the same item can be added twice.
			printItemList.Add(pitem);
		}

		public PrintDocument PrintDocument{ get; set; }
		
		/// <summary>
		/// 印刷ダイアログ内の、ヘッダ編集に相当
		/// </summary>
		public HeaderFooterManager HeaderSettings{ get; set; }

		/// <summary>
		/// 印刷ダイアログ内の、フッタ編集に相当
		/// </summary>
		public HeaderFooterManager FooterSettings{ get; set; }

		/// <summary>
		/// 印刷項目一覧
		/// </summary>
		public List<PrintItem> PrintItemList {
			// Returns the internal list itself, so changes made through it alter this document's
			// items.
			get { return printItemList; }
		}

		/// <summary>
		/// 印刷対象項目一覧
		/// </summary>
		public List<int> PrintItems{ get; private set; }

		public void SetPrintItems(List<int> selectedItem)
		{
			// Keeps the given list reference. PrintItems stays null until this is called.
			PrintItems = selectedItem;
		}
		/// <summary>
		/// 印刷範囲指定を行うか否かを示すフラグ(ON:行う、OFF:行わない)
		/// </summary>
		public bool IsSelectRangeCheck{ get; set; }

		/// <summary>
		/// 白黒印刷用フラグ
		/// </summary>
		public ColorMode PrintBlackWhite{ get; set; }

		/// <summary>
		/// エラーコード
		/// </summary>
		public int LastError{ get; private set;}
		private int GetLastError(int errorCode) {
			return errorCode + ErrorCodeMgr.LIB_PRINT + ErrorCodeMgr.FUNC_MEXE_PRINT_DOC;
		}
		private void SetLastError(int errorCode) {
			LastError = GetLastError(errorCode);
		}
	}
}
