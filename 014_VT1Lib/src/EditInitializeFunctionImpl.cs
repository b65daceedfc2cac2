/*
 * Runs a range-based initialize. DoFunction shows the range dialog, turns the chosen range into a
 * string key, and uses that key to find the list of edit manager names, an optional confirmation
 * message and the EditInitializeLogic to run. After the logic clears those managers' data, each
 * manager's view is redrawn. The tables are filled beforehand through AddLogic, AddEditManTable
 * and AddConfirmingMessageCode, and DoFunction needs the dialog set by AddLogic.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;


namespace VT1Lib
{
	public class EditInitializeFunctionImpl : IFunction, IAddLogic, ILastError,
		IConfirmingMessageCode2, IMemoryRelease
	{
		//【保存処理関係】
		private bool breakOperation;		// 保存処理を中断するかを指定する
		private int lastError = 0;

		//【リソースの解釈で利用】
		DataRangeSelectDialog dataRangeSelectDlg;
		private IDocument doc;

		// 範囲と編集管理オブジェクト対応テーブル
		private Hashtable editManTable = new Hashtable();

		// lRange型から編集管理クラスのインスタンスのキーに変更 2013/4/30
		private Hashtable lgcTbl = new Hashtable();

		/// <summary>
		/// Keys are "InitializeWarningMessage" plus the range, for example
		/// "InitializeWarningMessage2" for range 2, and values are message codes.
		/// </summary>
		private Hashtable chkMessageCodeTbl = new Hashtable();

		public EditInitializeFunctionImpl(IDocument doc)
		{
			this.doc = doc;
		}

		// IAddLogic

		public bool AddLogic(string key, object o)
		{
			// A dialog is always accepted and replaces any earlier one. A logic is accepted only
			// under a new key. Anything else gives 0x18480320.
			if (o is DataRangeSelectDialog)
			{
				this.dataRangeSelectDlg = (DataRangeSelectDialog)o;
				return true;
			}
			if (o is EditInitializeLogic && !lgcTbl.ContainsKey(key))
			{
				lgcTbl.Add(key, o);
				return true;
			}

			SetLastError(0x320);
			return false;
		}

		// 保存処理を中断するかを取得/設定するプロパティ
		public bool BreakOperation
		{
			get { return breakOperation; }
			set { breakOperation = value; }
		}

		// check関数
		public bool CheckSetLogic()
		{
			return true;
		}

		public bool DoFunction()
		{
			bool err = true;
			this.lastError = 0;
			ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

			DataManager dataMan = (DataManager)doc.GetProperty("DataManager");

			// Cancelling the dialog returns true with lastError 0, because err starts out true.
			if (this.dataRangeSelectDlg.ShowDialog().Equals(DialogResult.OK))
			{
				int range = this.dataRangeSelectDlg.Range;

				// 範囲により編集管理オブジェクトを取得 name list
				string[] managerlist = (string[])editManTable[range.ToString()];
				// Range 2 looks up key "2". The value must be a string[], as stored by
				// AddEditManTable.
				if (managerlist == null)
				{
					SetLastError(0x1510);
					errMesManager.SetError(lastError, MessageBoxButtons.OK);
					return false;
				}

				object messageKeyObj = chkMessageCodeTbl["InitializeWarningMessage" + range.ToString()];
				if (messageKeyObj != null)
				{
					int messageCode = (int)messageKeyObj;
					// Any answer other than Yes aborts with 0x1848154A before anything is cleared.
					if (errMesManager.SetError(messageCode, MessageBoxButtons.YesNo) != DialogResult.Yes)
					{
						SetLastError(0x154A);
						return false;
					}
				}

				EditInitializeLogic initLgc = (EditInitializeLogic)lgcTbl[range.ToString()];

				// 初期化対象ビュー取得のための
				// データ管理からエディットを探し出して初期化ロジックを実行する
				if (initLgc == null)
				{
					SetLastError(0x323);
					return false;
				}

				err = initLgc.Initialize(managerlist);
				if (!err)
				{
					lastError = initLgc.LastError;
					return false;
				}

				// The first failing UpdateView stops the loop and its error is returned. Entries
				// that are not EditDataManagerImpl, or that have no view manager, are skipped.
				foreach (string key in managerlist)
				{
					object o = doc.GetProperty(key);
					if (o is EditDataManagerImpl)
					{
						IViewManager vMan = ((EditDataManagerImpl)o).ViewManager;
						if (vMan != null)
						{
							err = vMan.UpdateView();
							if (!err)
							{
								lastError = ((ILastError)vMan).LastError;
								break;
							}
						}
					}
				}
			}

			return err;
		}


		public int LastError
		{
			get { return lastError; }
		}

		public bool AddConfirmingMessageCode(string messageKey, int messageCode)
		{
			if (chkMessageCodeTbl.ContainsKey(messageKey))
			{
				this.SetLastError(0x12E);
				return false;
			}
			chkMessageCodeTbl.Add(messageKey, messageCode);
			return true;
		}

		public bool AddEditManTable(string key, object o)
		{
			// A null list or a repeated key gives 0x18480322.
			if (o == null || editManTable.ContainsKey(key))
			{
				SetLastError(0x322);
				return false;
			}
			editManTable.Add(key, o);
			return true;
		}

		private ArrayList GetGidList(int range)
		{
			return null;
		}



		private int GetLastError(int errorCode)
		{
			return errorCode + (int)0x18000000 + 0x480000;
		}


		#region エラー管理
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

		#endregion

		#region IMemoryRelease メンバ

		public virtual void MemoryRelease()
		{
			MemoryRelease mr = new MemoryRelease();
			mr.MemRelease(this);
		}

		#endregion
	}
}
