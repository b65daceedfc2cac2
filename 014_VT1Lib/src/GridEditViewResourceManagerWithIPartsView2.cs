using System;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// グリッド編集の見た目の情報の格納クラスです。
	/// </summary>
	public class GridEditViewResourceManagerWithIPartsView2:ResourceManagerForIPartsView2
	{
		/// <summary>固定列名を保持しているリスト</summary>
		protected System.Collections.ArrayList fixedCols = new ArrayList();

		/// <summary>非表示固定列名を保持しているリスト</summary>
		protected System.Collections.ArrayList hiddenCols = new ArrayList();

		/// <summary>固定行名を保持しているリスト</summary>
		protected System.Collections.ArrayList fixedRows = new ArrayList();

		/// <summary>非表示固定行名を保持しているリスト</summary>
		protected System.Collections.ArrayList hiddenRows = new ArrayList();

		/// <summary>
		/// 列スタンプ名を保持しているリスト
		/// </summary>
		protected System.Collections.ArrayList colTips = new ArrayList();

		/// <summary>
		/// 行スタンプ名を保持しているリスト
		/// </summary>
		protected System.Collections.ArrayList rowTips = new ArrayList();

		/// <summary>
		/// コンテキストメニュー情報
		/// </summary>
		System.Collections.Hashtable contextInfoList = new System.Collections.Hashtable();
		
		public GridEditViewResourceManagerWithIPartsView2()
		{
		}

		/// <summary>
		/// 固定列のセット。(名称指定)
		/// </summary>
		/// <param name="fixedCol">固定列</param>
		/// <returns>
		///			<c>true</c>	: 成功。<br />
		///			<c>false</c>	: 失敗。
		/// </returns>
		public virtual bool AddFixedCol(string fixedCol)
		{
			// Adding never fails and duplicates are kept; the bool result exists for callers that
			// check it.
			fixedCols.Add(fixedCol);
			return true;
		}

		public virtual bool AddFixedCol(string fixedCol, bool visible)
		{
			fixedCols.Add(fixedCol);
			
			// 非表示の場合
			if (visible == false)
			{
				// A hidden column is still kept in fixedCols, so indices by position include it
				// and only the FixedCols count leaves it out.
				hiddenCols.Add(fixedCol);
			}

			return true;
		}

		/// <summary>
		/// 固定行のセット | (名称指定)
		/// </summary>
		/// <param name="fixedRow">固定行</param>
		/// <returns>
		///			<c>true</c>	: 成功。<br />
		///			<c>false</c>	: 失敗。
		/// </returns>
		public virtual bool AddFixedRow(string fixedRow)
		{
			fixedRows.Add(fixedRow);
			return true;
		}

		public virtual bool AddFixedRow(string fixedRow, bool visible)
		{
			fixedRows.Add(fixedRow);
			
			// 非表示の場合
			if (visible == false)
			{
				hiddenRows.Add(fixedRow);
			}

			return true;
		}

		/// <summary>
		/// 列スタンプ名のセット
		/// </summary>
		/// <param name="colTip">列スタンプ名</param>
		/// <returns>
		///			<c>true</c>	: 成功。<br />
		///			<c>false</c>	: 失敗。
		/// </returns>
		public virtual bool AddColTips(string colTip)
		{
			// A real newline is expanded first and the literal two-character "\n" second, so
			// neither form ends up doubled.
			string tmp = colTip.Replace("\n", "\r\n");
			tmp = tmp.Replace("\\n", "\r\n");
			colTips.Add(tmp);
			return true;
		}

		/// <summary>
		/// 行スタンプ名のセット
		/// </summary>
		/// <param name="rowTip">行スタンプ名</param>
		/// <returns>
		///			<c>true</c>	: 成功。<br />
		///			<c>false</c>	: 失敗。
		/// </returns>
		public virtual bool AddRowTips(string rowTip)
		{
			string tmp = rowTip.Replace("\n", "\r\n");
			tmp = tmp.Replace("\\n", "\r\n");
			rowTips.Add(tmp);
			return true;
		}

		/// <summary>
		/// 固定列のゲット
		/// </summary>
		/// <param name="col">指定列</param>
		/// <returns>指定列に該当する固定列名 | 該当固定列名なしの場合は、"")</returns>
		public virtual string GetFixedCol(int col)
		{
			string find = "";

			// 登録がなければブランクを返す
			if (fixedCols.Count != 0)
			{
				// 固定列数が指定位置より大きい場合
				if (col <= fixedCols.Count - 1)
				{
					find = (string)fixedCols[col];
					return find;
				}
			}

			return find;
		}

		/// <summary>
		///  固定列を配列で返すメソッド
		/// </summary>
		/// <returns>固定列が格納された配列</returns>
		public virtual ArrayList GetFixedCols()
		{
			// The live list is returned, so changes made by the caller go into this object.
			return fixedCols;
		}

		/// <summary>
		/// 固定行のゲット
		/// </summary>
		/// <param name="row">指定行</param>
		/// <returns>指定行に該当する固定行名 | 該当固定行名なしの場合は、"")</returns>
		public virtual string GetFixedRow(int row)
		{
			string find="";

			// 登録がなければブランクを返す
			if (fixedRows.Count != 0)
			{
				// 固定行数が指定位置より大きい場合
				if (row <= fixedRows.Count - 1)
				{
					find = (string)fixedRows[row];
					return find;
				}
			}
			return find;
		}

		/// <summary>
		///  固定行を配列で返すメソッド
		/// </summary>
		/// <returns>固定行が格納された配列</returns>
		public virtual ArrayList GetFixedRows()
		{
			return fixedRows;
		}

		/// <summary>
		/// セルガイドのゲット
		/// </summary>
		/// <param name="col">指定列</param>
		/// <param name="row">指定行</param>
		/// <returns>指定行の該当する行スタンプ名 or 指定列に該当する列スタンプ名 （該当ガイド名がなければ、""を返す事。）</returns>
		public virtual string GetCellTips( int col,  int row)
		{
			string find="";
			// 登録がなければブランクを返す
			if (rowTips.Count != 0 && row <= rowTips.Count - 1)
			{
				find = (string)rowTips[row];
			}
			else if(colTips.Count != 0 && col <= colTips.Count - 1)
			{
				find = (string)colTips[col];
			}
			return find;
		}

		/// <summary>
		/// 固定列数の取得
		/// </summary>
		/// <value>固定列の数（行タイトル）</value>
		public virtual int FixedCols
		{
			get
			{
				// Visible count: three fixed columns with one hidden gives 2.
				return fixedCols.Count - hiddenCols.Count;
			}
		}

		/// <summary>
		/// 固定行数の取得
		/// </summary>
		/// <value>固定行の数（行タイトル）</value>
		public virtual int FixedRows
		{
			get
			{
				return fixedRows.Count - hiddenRows.Count;
			}
		}

		/// <summary>
		/// Hashtableをセットする
		/// </summary>
		/// <param name="itemName">項目名</param>
		/// <param name="contTbl">セットするHashtable</param>
		/// <returns>true 成功　false 失敗</returns>
		public   bool SetContextTable(string itemName, Hashtable contTbl)
		{
			// itemName is not used; each call replaces the previous table, and the caller's table
			// is kept by reference rather than copied.
			contextInfoList = contTbl;
			return true;
		}

		/// <summary>
		/// 表示情報のポインタの取得
		/// </summary>
		/// <returns>表示情報のポインタ</returns>
		public    Hashtable GetContextInfo()
		{
			return contextInfoList;
		}

		int GetLastError(int errorCode)
		{
			// Offsets the code into this module's error range.
			return (errorCode + (int)(SystemErrorCode.CMANFILE_FILE2STORE) + (int)(SystemErrorCode.CM_MODULECONTROL));
		}

		void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
	}
}
