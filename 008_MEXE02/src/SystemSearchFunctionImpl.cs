/*
 * Runs a system search on demand and hands the result to the system information view. After
 * construction, AddLogic must supply the search logic under the key SystemSearchLogic, which
 * CheckSetLogic verifies. DoFunction shows a wait cursor, switches the status bar online and runs
 * the logic. On success it stores the result in the data manager and has the view manager redraw;
 * on failure it shows an error message.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	// SYS305　探索機能ファンクション
	public class SystemSearchFunctionImpl : IFunction, IAddLogic, ILastError, IResourceData
	{
		// ブレーク操作フラグ
		protected bool breakOperation;
		// 最終エラーコード
		protected int lastError;
		// 依存する マネージャ
		protected IApplication app;
		protected SystemInformationDataManager dataMan ;
		protected Hashtable resourceTable = new Hashtable();
		// ステータスバーマネージャ
		protected StatusBarManager statusMan = StatusBarManager.GetStatusBarManager();
		// AddLogic用デリゲート
		protected delegate void SetLogic(object o);
		// 依存するロジック
		protected SystemSearchAllLogicImpl systemSearchLgc;
		// 登録したインスタンスによって処理を変えるハッシュ
		protected Hashtable LgcTbl = new Hashtable();
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

		public SystemSearchFunctionImpl(IApplication app, SystemInformationDataManager dataMan)
		{
			this.app = app;
			this.dataMan = dataMan;
			LgcTbl.Add("SystemSearchLogic", new SetLogic(this.SetSystemSearchLgc));
		}
		
		public virtual bool AddResource(string name, object resource)
		{
			// すでに追加されているキーの場合はエラー
			if(resourceTable.ContainsKey(name))
			{
				SetLastError(801);
				return false;
			}
			resourceTable.Add(name, resource);
			return true;
		}

		#region IAddLogic のメンバ
		public virtual bool AddLogic(string key, object o)
		{
			if (key.Equals("") || o==null)
			{
				SetLastError(800);
				return false;
			}
					
			// Unknown keys are ignored but still return true.
			if(LgcTbl.ContainsKey(key))
			{
				((SetLogic)LgcTbl[key])(o);
			}

			return true;
		}
		#endregion
		#region IFunction のメンバ
		public virtual bool BreakOperation
		{
			get
			{
				return breakOperation;
			}
			set
			{
				this.breakOperation = value;
			}
		}

		public virtual bool CheckSetLogic()
		{
			
			if (this.systemSearchLgc == null)
			{
				SetLastError(800);
				return false;
			}
			return true;
		}

		public virtual bool DoFunction()
		{
			
			Cursor oldMouseCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			bool bRet = false;
			// エラーコードを初期化する
			lastError = 0;
	
			try
			{
				bRet = SearchSystem();
			}
			catch
			{
				return false;
			}
			Cursor.Current = oldMouseCursor;
			return bRet;
		}
		#endregion

		#region ILastError のメンバ
		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}
		#endregion

		#region other
		// 探索処理を行う
		protected virtual bool SearchSystem()
		{
			bool bRet = false;

			// ステータスの変更
			bRet = statusMan.SetOnline(resourceTable["statusBar"].ToString(), 2658);
			if (bRet)
			{
				// システムコネクションのチェックを行う
				bRet = systemSearchLgc.SearchSystem();
				if (bRet)
				{
					// 結果を SystemInformationDataManager に渡してUpdateView作動
					Hashtable table = systemSearchLgc.Result;
					dataMan.SetSearchResult(table);
					// The result is stored before UpdateView runs, so any logic that reads the
					// data manager during the redraw sees the new table.
					dataMan.ViewManager.UpdateView();			
				}
				else
				{
					// エラーコードを設定
					lastError = systemSearchLgc.LastError;
					// The low 16 bits hold the code that was passed to SetLastError. The search
					// logic's cancel code is 2080 + 0x4000000 + 0x4D0000 = 0x44D0820, and
					// 0x44D0820 & 0xFFFF = 0x820 = 2080. So a cancel is shown alone, while any
					// other failure is shown under this class's code 2656 (0x4250A60).
					if((lastError & 0xFFFF) == 2080)
					{
						errMesManager.SetError(lastError ,MessageBoxButtons.OK);
					}
					else
					{
						errMesManager.SetError(GetLastError(2656) ,lastError ,MessageBoxButtons.OK);
					}
				}
				
				// ステータスバーの文字変更ともとに戻す
				statusMan.SetOffline();
			}
			else
			{
				// Going online failed, so no search ran and the status bar's error is reported
				// instead.
				lastError = statusMan.LastError;
				errMesManager.SetError(GetLastError(2656) ,lastError ,MessageBoxButtons.OK);
			}
			return bRet;
		}

		// ロジッ処理
		protected virtual void SetSystemSearchLgc(object o)
		{
			// An object of any other type makes this cast throw InvalidCastException.
			this.systemSearchLgc = (SystemSearchAllLogicImpl)o;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x4000000 + 0x250000;
		}


		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
