/*
 * Draws one header or footer band on a printed page or a preview. Three strings are kept, one each
 * for left, center and right alignment. Their placeholders are replaced from two dictionaries at
 * draw time, and all three are drawn into one rectangle. The constructor fixes the vertical
 * placement, SetMarginStringData and SetDrawArea supply the text and the area, and
 * DrawMarginString or DrawPreviewMarginString then draw them with the font and color held in the
 * font dialog. The StringFormat and the FontDialog belong to this object and are released by
 * Dispose.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;


namespace PrintLib
{
	/// <summary>
	/// ヘッダ、フッタ描画処理
	/// </summary>
	public class HeaderFooterManager:MEXE02CommonLib.ILastError, IDisposable
	{
		/// <summary>
		/// ヘッダフッタ情報を生成する
		/// </summary>
		/// <param name="type"></param>
		public HeaderFooterManager(PaneType type)
		{
			LastError = 0;
			
			// The dialog also stores the drawing font and color. It starts as 9 pt bold sans serif
			// in black, and ShowColor lets the user change the color as well as the font.
			fontDialog = new FontDialog();
			fontDialog.ShowColor = true;
			fontDialog.Color = System.Drawing.Color.Black;
			fontDialog.Font  = new Font(FontFamily.GenericSansSerif, 9.0f, FontStyle.Bold);
			
			// A header is placed against the top of the draw area (Near) and a footer against its
			// bottom (Far). The horizontal alignment is set later, once for each string.
			if(type == PaneType.HEADER){
				stringFormat.LineAlignment = StringAlignment.Near;
			}else{
				stringFormat.LineAlignment = StringAlignment.Far;
			}

			//左揃え文字列
			LeftString   = "";
			//中央揃え文字列
			CenterString = "";
			//右揃え文字列
			RightString  = "";
		}

		/// <summary>
		///  マージン間隔
		/// </summary>
		public int Space {
			get;set;}

		/// <summary>
		/// フォントを編集するためのダイアログ
		/// </summary>
		public FontDialog fontDialog {
			get;set;}

		/// <summary>
		/// 左揃え文字列
		/// </summary>
		public string LeftString {
			get;private set;}
		
		/// <summary>
		/// 中央揃え文字列
		/// </summary>
		public string CenterString {
			get;private set;}
		
		/// <summary>
		/// 右揃え文字列
		/// </summary>
		public string RightString {
			get;private set;}
		
		/// <summary>
		/// ヘッダ/フッタの描画エリア
		/// </summary>
		public Rectangle DrawArea {
			get;private set;}
		/// <summary>
		/// Shared by every draw call. DrawHeaderFooter changes its Alignment for each string, so
		/// after any draw it is left at Far.
		/// </summary>
		private StringFormat stringFormat = new StringFormat();

		/// <summary>
		/// 描画用のディクショナリ
		/// 左/中央/右揃えの文字列をセットする
		/// </summary>
		/// <param name="leftString">左揃え文字列</param>
		/// <param name="centerString">中央揃え文字列</param>
		/// <param name="rightString">右揃え文字列</param>
		public void SetMarginStringData(string leftString, string centerString, string rightString)
		{
			LeftString   = leftString;
			CenterString = centerString;
			RightString  = rightString;
		}
		
		/// <summary>
		/// ヘッダ、フッタ描画エリアをセットして、初期送り
		/// </summary>
		/// <param name="drawArea">ヘッダ、フッタ描画エリア</param>
		public void SetDrawArea(Rectangle drawArea)
		{
			// DrawMarginString draws into this rectangle, so this must be called first; until then
			// DrawArea is the default Rectangle.
			DrawArea = drawArea;
		}

		/// <summary>
		/// 印刷時のマージン文字列描画
		/// </summary>
		/// <param name="g"></param>
		/// <param name="FormatTable"></param>
		/// <param name="FormatData"></param>
		public void DrawMarginString(Graphics g, Dictionary<string, string> FormatTable, Dictionary<string, string> FormatData)
		{
			DrawHeaderFooter(g, FormatTable, FormatData, fontDialog.Font, DrawArea);
		}

		/// <summary>
		/// 印刷時のマージン文字列描画 プレビューダイアログ用
		/// </summary>
		/// <param name="g"></param>
		/// <param name="drawPreviewArea"></param>
		/// <param name="FormatTable"></param>
		/// <param name="FormatData"></param>
		public void DrawPreviewMarginString(Graphics g, Rectangle drawPreviewArea, Dictionary<string, string> FormatTable, Dictionary<string, string> FormatData)
		{
			// Preview text is drawn at 90% of the dialog font size with the same family and style,
			// so 9 pt becomes 8.1 pt.
			Font drawFont = new Font(fontDialog.Font.FontFamily, fontDialog.Font.SizeInPoints * 0.9f, fontDialog.Font.Style);
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
			DrawHeaderFooter(g, FormatTable, FormatData, drawFont, drawPreviewArea);
			// The Graphics passed in is disposed here, so the caller must not draw with it
			// afterwards.
			g.Dispose();
		}

		/// <summary>
		/// ヘッダフッタ印刷
		/// </summary>
		/// <param name="g"></param>
		/// <param name="FormatTable"></param>
		/// <param name="FormatData"></param>
		/// <param name="drawFont"></param>
		/// <param name="drawPreviewArea"></param>
		private void DrawHeaderFooter(Graphics g, Dictionary<string, string> FormatTable, Dictionary<string, string> FormatData, Font drawFont, Rectangle drawPreviewArea)
		{
			SolidBrush drawBrush = new SolidBrush(fontDialog.Color);

			//左揃え、中央揃え、右揃えの文字列のマクロ置換
			string manipulateLeftStr   = LeftString;
			string manipulateCenterStr = CenterString;
			string manipulateRightStr  = RightString;

			//計算用配列に、予め、登録されている予約語の有無を確認
			foreach (string getKey in FormatTable.Keys){
				string srcStr  = FormatTable[getKey];
				string destStr = FormatData[getKey];
				manipulateLeftStr   = manipulateLeftStr.Replace(srcStr, destStr);
				manipulateCenterStr = manipulateCenterStr.Replace(srcStr, destStr);
				manipulateRightStr  = manipulateRightStr.Replace(srcStr, destStr);
			}

			//左揃え
			stringFormat.Alignment = System.Drawing.StringAlignment.Near;
			g.DrawString(manipulateLeftStr, drawFont, drawBrush, drawPreviewArea, stringFormat);

			//中央揃えに置換
			stringFormat.Alignment = System.Drawing.StringAlignment.Center;
			g.DrawString(manipulateCenterStr, drawFont, drawBrush, drawPreviewArea, stringFormat);

			//右揃えに置換
			stringFormat.Alignment = System.Drawing.StringAlignment.Far;
			g.DrawString(manipulateRightStr, drawFont, drawBrush, drawPreviewArea, stringFormat);
		}

		#region ILastError 実装
		public int LastError{ get; private set;}
		private int GetLastError(int errorCode){
			return errorCode + ErrorCodeMgr.LIB_PRINT + ErrorCodeMgr.FUNC_HEADER_FOOTER_MGR;
		}
		private void SetLastError(int errorCode){
			LastError = GetLastError(errorCode);
		}
		#endregion
		
		/// <summary>
		/// リソースを解放する。
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing) {
				// マネージ リソースの解放
				stringFormat.Dispose();
				fontDialog.Dispose();
			}
		}		

		public void Dispose()
		{
			Dispose(true);
			// GCに、ファイナライザを呼ばないように要求します。
			System.GC.SuppressFinalize(this);
		}
			
	}
}
