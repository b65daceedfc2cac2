using System;
using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;

using AxMSFlexGridLib;

namespace VT1Lib
{
	/// <summary>
	/// 履歴参照画面用ビューデータマネージャです。
	/// </summary>
	public class HistoryViewDataManager : CmdViewDataManager, IViewDataManager2
	{
		// コマンドデータテーブル
		protected ArrayList cmdKeyList = new ArrayList();

		// セルオブジェクトテーブル
		protected Hashtable cellLogicTable = new Hashtable();

		// 標準列幅テーブル
		protected Hashtable defColWidthTable = new Hashtable();

		// 機能情報テーブル
		protected Hashtable functionTable = new Hashtable();

		// コントロール名称から機能名称への変換テーブル
		protected Hashtable ctrlNameToFuncNameTable = new Hashtable();

		//--------------------------定数定義------------------------
		protected const string CELLKEY_COL = "COL";
		protected const string CELLKEY_ROW = "ROW";
		//----------------------------------------------------------


		/// <summary>
		/// 履歴画面の表示内容を更新するロジックオブジェクトのリストです。
		/// </summary>
		protected Hashtable updateHistoryLgcTbl = new Hashtable();

		/// <summary>
		/// 履歴画面のMsFlexGridです。
		/// </summary>
		protected AxMSFlexGrid msFlexGrid = new AxMSFlexGrid();



		/// <summary>
		/// HistoryViewDataManagerデフォルトコンストラクタです。
		/// </summary>
		/// <param name="dataMan"></param>
		public HistoryViewDataManager(CmdDataManagerImpl dataMan)
			: base(dataMan)
		{
		}

		/// <summary>
		/// コントロールの表示内容を更新する。運転指令画面で使用する。
		/// </summary>
		/// <returns></returns>
		public virtual bool UpdateViewHistory()
		{
			lastError = 0;

			// Only controls named in the history logic table are refreshed, so logic added with
			// AddUpdateLogic is not run from here; it has to be driven through the base update
			// path.
			return UpdateViewCore(view, updateHistoryLgcTbl);
		}


		/// <summary>
		/// 該当コントロールの表示内容を更新する。更新はネストの深さ優先で行う。
		/// </summary>
		/// <param name="paretCtrl">親コントロール</param>
		/// <param name="lgcTbl">対応更新処理テーブル</param>
		/// <returns></returns>
		protected override bool UpdateViewCore(Control paretCtrl, Hashtable lgcTbl)
		{
			bool result = true;

			// Depth-first walk: a control that has its own logic is updated and its children are
			// skipped, and the first false return stops the whole walk and is passed up to the
			// caller.
			IEnumerator e = paretCtrl.Controls.GetEnumerator();

			while (e.MoveNext())
			{
				Control ctrl = (Control)e.Current;

				// このコントロールを更新するロジックがあるか
				IUpdateLogic lgc = (IUpdateLogic)lgcTbl[ctrl.Name];
				if (lgc != null)
				{
					// 存在するので更新する
					result = lgc.Update(ctrl);
					if (result == false)
					{
						// エラー発生
						lastError = ((ILastError)lgc).LastError;
						break;
					}
					// The children of a control that has been handled are not visited, so logic
					// registered for a nested control under it never runs.
					continue;
				}

				// 子コントロールを持っているか
				if (ctrl.Controls.Count > 0)
				{
					// 存在するのでそのコントロールを親にして帰る
					result = UpdateViewCore(ctrl, lgcTbl);
					// A child failure ends the loop at this level too; lastError has already been
					// set by the nested call.
					if (result == false)
					{
						// エラー発生
						break;
					}
				}
			}

			return result;
		}


		/// <summary>
		/// 履歴画面で使われるロジックを追加する、
		/// 同名のロジックが存在する場合は上書きする、同じコントロールに対して複数のロジックを登録する場合は同名の文字列で異なったロジックを登録する。
		/// </summary>
		/// <param name="ctrlName">ロジックを適用するコントロールの名称</param>
		/// <param name="updateHistoryLgc">履歴画面で使われるロジック</param>
		/// <returns></returns>
		public virtual bool AddUpdateHistoryLogic(string ctrlName, IUpdateLogic updateHistoryLgc)
		{
			// An empty name or a null logic is rejected, and so is a name that is already
			// registered (below). Despite the summary, nothing is overwritten: the second
			// registration fails with the same code.
			if ((ctrlName.Equals(""))
				|| (updateHistoryLgc == null))
			{
				SetLastError(480);
				return false;
			}

			if (updateHistoryLgcTbl.ContainsKey(ctrlName))
			{
				SetLastError(480);
				return false;
			}

			updateHistoryLgcTbl.Add(ctrlName, updateHistoryLgc);

			return true;
		}


		/// <summary>
		/// 機能情報を機能情報テーブルに追加する。
		/// </summary>
		/// <param name="funcKeyName">機能キー文字列</param>
		/// <param name="function">機能情報オブジェクト</param>
		/// <returns></returns>
		public virtual bool AddFunction(string funcKeyName, IFunction function)
		{
			if(function == null)
			{
				SetLastError(544);
				return false;
			}

			// When the key is already present the first function is kept, and the call still
			// returns true.
			if(!functionTable.ContainsKey(funcKeyName))
			{
				functionTable.Add(funcKeyName, function);
			}

			return true;
		}
		

		/// <summary>
		/// 機能情報を機能情報テーブルに追加する。
		/// </summary>
		/// <param name="controlName"></param>
		/// <param name="funcKeyName"></param>
		/// <param name="function"></param>
		/// <returns></returns>
		public virtual bool AddFunction(string controlName, string funcKeyName, IFunction function)
		{
			if(function == null)
			{
				SetLastError(544);
				return false;
			}
			
			// The first mapping for a control wins; a later call with a different key is ignored
			// without any error.
			if(!ctrlNameToFuncNameTable.ContainsKey(controlName))
			{
				ctrlNameToFuncNameTable.Add(controlName, funcKeyName);
			}

			if(!functionTable.ContainsKey(funcKeyName))
			{
				functionTable.Add( funcKeyName, function);
			}

			return true;
		}

		/// <summary>
		/// 既に機能情報が登録されている場合に、コントロールに対応するキー情報を登録する
		/// </summary>
		/// <param name="controlName"></param>
		/// <param name="funcKeyName"></param>
		/// <returns></returns>
		public virtual bool AddFunctionTable(string controlName, string funcKeyName)
		{
			// This overload only links a control to a function that already exists, so the
			// function must have been added first.
			if(!functionTable.ContainsKey(funcKeyName))
			{
				SetLastError(544);
				return false;
			}
			
			if(!ctrlNameToFuncNameTable.ContainsKey(controlName))
			{
				ctrlNameToFuncNameTable.Add(controlName, funcKeyName);
			}

			return true;
		}

		/// <summary>
		/// 機能情報オブジェクトを取得する。
		/// </summary>
		/// <param name="funcKeyName">機能キー文字列</param>
		/// <returns>機能情報オブジェクト</returns>
		public virtual IFunction GetFunction(string funcKeyName)
		{
			// The argument may be a control name or a function key; a control name is mapped to
			// its key first. A key that is not found gives null.
			if (ctrlNameToFuncNameTable.ContainsKey(funcKeyName) == true) {
				// コントロール名から機能名に変換
				funcKeyName = ((string)ctrlNameToFuncNameTable[funcKeyName]);
			}
			return (IFunction)functionTable[funcKeyName];
		}


		/// <summary>
		/// ポーリングコマンドを登録する。
		/// </summary>
		/// <param name="cmdkey">コマンドキー文字列</param>
		public virtual void AddPollingCmdKey(string cmdkey)
		{
			if (!cmdKeyList.Contains(cmdkey))
			{
				cmdKeyList.Add(cmdkey);
			}
		}


		/// <summary>
		/// ポーリングコマンドリストを取得する。
		/// </summary>
		public virtual System.Collections.ArrayList GetCmdList
		{
			get
			{
				return cmdKeyList;
			}
		}


		/// <summary>
		/// 該当するセルのオブジェクトを取得する。
		/// </summary>
		/// <param name="col"></param>
		/// <param name="row"></param>
		/// <returns></returns>
		public virtual object GetCellObject(int col, int row)
		{
			// キーを作る
			string key = CELLKEY_ROW + row.ToString() + CELLKEY_COL + col.ToString();
			return cellLogicTable[key];
		}


		/// <summary>
		/// 最大出力幅時の文字列を取得する。
		/// </summary>
		/// <param name="col"></param>
		/// <param name="row"></param>
		/// <returns></returns>
		public virtual string GetMaxLengthString(int col, int row)
		{
			string retStr = "";

			// セルオブジェクトを取得
			ICellInfo cellLogic = (ICellInfo)GetCellObject(col, row);
			if (cellLogic == null)
			{
				SetLastError(5557);
				return retStr;
			}

			// 最大出力幅時の文字列を取得する。
			// 通常のセルの場合は常に空文字（グラフィックセル等は別のコンポーネント内でオーバーライドする
			retStr = "";

			return retStr;
		}


		/// <summary>
		/// 標準列幅を取得する。
		/// 設定がない場合は-1を返す。
		/// </summary>
		/// <param name="idx"></param>
		/// <returns></returns>
		public virtual int GetDefColWidth(int idx)
		{
			if (defColWidthTable.ContainsKey(idx))
			{
				return ((int)defColWidthTable[idx]);
			}
			else
			{
				return -1;
			}
		}


		/// <summary>
		/// コントローの縦幅を取得する。
		/// </summary>
		/// <param name="col"></param>
		/// <param name="row"></param>
		/// <returns></returns>
		public virtual int GetControllHight(int col, int row)
		{
			int hight = 0;

			// セルオブジェクトを取得
			ICellInfo cellLogic = (ICellInfo)GetCellObject(col, row);
			if (cellLogic == null)
			{
				SetLastError(5557);
				return hight;
			}

			// 最大出力幅時の文字列を取得する。
			// 通常のセルの場合は常に0（グラフィックセル等は別のコンポーネント内で
			// オーバーライドする
			hight = 0;

			return hight;
		}



		//-------------  用途に応じて持つデータ  --------------
		/// <summary>
		/// 履歴パラメータ用コードアイテムです。
		/// </summary>
		protected Hashtable historyCodeItemTbl = new Hashtable();

		/// <summary>
		/// 選択中の履歴パラメータ用コードアイテムを返します。
		/// </summary>
		/// <returns></returns>
		public virtual CodeItem GetSelectedHistoryCodeItem()
		{
			// The selected row is read from the grid found by SetView; before that call this is
			// the grid created here, which is never placed on any form.
			int rowNum = msFlexGrid.Row;
			CodeItem retCodeItem = null;
			if (historyCodeItemTbl.Count > 0)
			{
				// When the table holds entries but none for the current row, this returns null.
				retCodeItem = (CodeItem)historyCodeItemTbl[rowNum];
			}

			return retCodeItem;
		}


		/// <summary>
		/// 履歴パラメータ用コードアイテムを追加登録します。
		/// </summary>
		/// <param name="row"></param>
		/// <param name="codeItem"></param>
		public virtual void AddHistoryCodeItem(int row, CodeItem codeItem)
		{
			// Adding a row that already exists replaces its entry, so rows can be filled again on
			// every refresh.
			if (historyCodeItemTbl.Contains(row))
			{
				historyCodeItemTbl.Remove(row);
			}
			historyCodeItemTbl.Add(row, codeItem);
		}



		/// <summary>
		/// 履歴直接入出力値用テーブルです。
		/// </summary>
		protected Hashtable historyDirectIoTbl = new Hashtable();

		/// <summary>
		/// 履歴直接入出力値を追加登録します。
		/// </summary>
		/// <param name="row"></param>
		/// <param name="value"></param>
		public virtual void AddHistoryDirectIo(int row, int value)
		{
			if (historyDirectIoTbl.Contains(row))
			{
				historyDirectIoTbl.Remove(row);
			}
			historyDirectIoTbl.Add(row, value);
		}


		/// <summary>
		/// 直接入出力値を返します。
		/// </summary>
		/// <returns></returns>
		public virtual int GetDirectIo()
		{
			int rowNum = msFlexGrid.Row;
			int retDirectI = 0;
			if (historyDirectIoTbl.Contains(rowNum))
			{
				// A row with no entry, or an empty table, gives 0.
				retDirectI = (int)historyDirectIoTbl[rowNum];
			}

			return retDirectI;
		}



		/// <summary>
		/// 履歴ネット入出力値用テーブルです。
		/// </summary>
		protected Hashtable historyNetIoTbl = new Hashtable();

		/// <summary>
		/// 履歴ネット入出力値を追加登録します。
		/// </summary>
		/// <param name="row"></param>
		/// <param name="value"></param>
		public virtual void AddHistoryNetIo(int row, int value)
		{
			if (historyNetIoTbl.Contains(row))
			{
				historyNetIoTbl.Remove(row);
			}
			historyNetIoTbl.Add(row, value);
		}


		/// <summary>
		/// ネット入出力値を返します。
		/// </summary>
		/// <returns></returns>
		public virtual int GetNetIo()
		{
			int rowNum = msFlexGrid.Row;
			int retNetI = 0;
			if (historyNetIoTbl.Contains(rowNum))
			{
				// The same rule applies here: a row with no entry, or an empty table, gives 0.
				retNetI = (int)historyNetIoTbl[rowNum];
			}

			return retNetI;
		}


		/// <summary>
		/// ビューを設定する。
		/// viewData.xmlファイルで定義したビュークラスオブジェクトをビューに設定する。
		/// </summary>
		/// <param name="view"></param>
		public override void SetView(System.Windows.Forms.ContainerControl view)
		{
			this.view = view;

			// ビュー上のコントロールを調査し、履歴資料用MsFlexGridを取得する
			SetMsFlexGrid(view);
		}


		/// <summary>
		/// 履歴資料用MsFlexGridを取得する。
		/// </summary>
		/// <param name="view"></param>
		/// <returns></returns>
		protected virtual void SetMsFlexGrid(System.Windows.Forms.ContainerControl view)
		{
			IEnumerator ie = view.Controls.GetEnumerator();
			while (ie.MoveNext())
			{
				// GroupBoxの検査
				// コントロールをひとつ抽出し変数に格納
				Control ctrl = (Control)(ie.Current);
				// Each level checks its direct children and grandchildren, and recursion continues
				// only through ContainerControl children. A grid nested under a plain Panel or
				// GroupBox deeper than that is not found.
				if (ctrl.Controls != null)
				{
					if (ctrl is AxMSFlexGrid)
					{
						// ＧｒｉｄならＭｓＧｒｉｄにキャストしてvalを格納する
						msFlexGrid = (AxMSFlexGrid)ctrl;
					}

					//該当したコントロールにコレクションがあるか検査する
					IEnumerator ie1 = ctrl.Controls.GetEnumerator();
					while (ie1.MoveNext())
					{
						// タブの検査
						// コントロールをひとつ抽出し変数に格納
						Control ctrl1 = (Control)(ie1.Current);
						if (ctrl1.Controls != null)
						{
							if (ctrl1 is AxMSFlexGrid)
							{
								// ＧｒｉｄならＭｓＧｒｉｄにキャストしてvalを格納する
								msFlexGrid = (AxMSFlexGrid)ctrl1;
							}
							if (ctrl1 is ContainerControl)
							{
								// 再帰
								SetMsFlexGrid((ContainerControl)ctrl1);
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// エラーコードを返す。
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{
			// The fixed offset puts this class's codes in its own range, e.g. 480 becomes
			// 433848800.
			return (errorCode
				+ 402653184
				+ 31195136);
		}


		/// <summary>
		/// エラーコードを設定する。
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
