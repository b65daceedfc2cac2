using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace PrintLib
{
	/// <summary>
	/// Description of PrintItem.
	/// </summary>
	public class PrintItem
	{
		private readonly string printKey;
		private readonly string name;
		private readonly string type;
		private readonly string viewManName;

		/// <summary>
		/// The identifying fields are fixed at construction; layout and data properties are set
		/// later.
		/// </summary>
		public PrintItem(string printKey, string name, string type, string viewManName)
		{
			this.printKey = printKey;
			this.name = name;
			this.type = type;
			this.viewManName = viewManName;
			
		}
		
		/// <summary>
		/// 印刷対象を示すキー文字列
		/// </summary>
		public string PrintKey{ get { return printKey; } }
		
		/// <summary>
		/// 印刷対象の名称
		/// </summary>
		public string Name{ get { return name; } }
		
		/// <summary>
		/// 印刷対象のタイプ（編集、グラフなど）
		/// </summary>
		public string Type{ get { return type; } }
		
		/// <summary>
		/// 印刷対象に関連するビュー管理クラスの名前を示すキー文字列
		/// </summary>
		public string ViewManagerName{ get { return viewManName; } }

		/// <summary>
		/// 取得された実データ
		/// </summary>
		public EditViewItemList[,] ViewData{ get; set; }

		/// <summary>
		/// 印刷用高さ
		/// </summary>
		public int RowHeight{ get; set; }

		/// <summary>
		/// 印刷用幅
		/// </summary>
		public List<int> columnWidth{ get; set; }

		/// <summary>
		/// 印刷用項目コメント部分高さ
		/// </summary>
		public int TitleRowHeight{ get; set; }

		/// <summary>
		/// 印刷用項目コメント部分幅
		/// </summary>
		public int TitleColumnWidth { get; set; }
		/// <summary>
		/// ビューの、縦方向の数
		/// </summary>
		public int MaxRows{ get {return ViewData.GetLength(0);} }

		/// <summary>
		/// ビューの、横方向の数
		/// </summary>
		public int MaxColumns{ get {return ViewData.GetLength(1);} }

		/// <summary>
		/// 列固定表示の有無(注：UI上では階段状で表示される)
		/// </summary>
		public bool IsFixedCols{ get; set; }

		/// <summary>
		/// 行固定表示の有無
		/// </summary>
		public bool IsFixedRows{ get; set; }
		
		/// <summary>
		/// MaxRows and MaxColumns read ViewData directly, so they throw NullReferenceException
		/// until ViewData is assigned; a 3 by 5 array gives 3 rows and 5 columns.
		/// </summary>
		public Image image{get;set;}

		/// <summary>
		/// ページをまたいで、名称が小さな項目が大きな項目の後方に隠れないように、空行をセットする。
		/// </summary>
		public int BlankRowHeight{get{return PrintConstantMgr.ROW_HEIGHT;}}
	}
}
