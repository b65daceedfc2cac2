/*
 * Clears codes through the history logic, reads them again and refreshes the view. A parser
 * supplies the HistoryLogicExV2Impl through AddLogic, the swap pairs through AddSwapMessageCode
 * and the message code through ErrorMessageCode. CheckSetLogic confirms the history logic is
 * present, which DoFunction needs. On failure DoFunction picks a message code and shows it through
 * the shared error message manager, unless CheckPortError returns true for that code.
 */
namespace VT1Lib
{
	using System.Collections;
	using MEXE02CommonLib;
	using System.Windows.Forms;

	public class CodeResetFunctionImpl : IFunction, IAddLogic, ILastError, ISwapMessageCode, IErrorMessageCode
	{
		// Errorメッセージ抑止フラグ
		protected bool breakOperation = false;

		protected int lastError;

		// 履歴Logic
		protected HistoryLogicExV2Impl historyLgc = null;

		// データマネージャ
		protected CmdDataManagerImpl dataMan;

		protected int errorMessageCode = 0;

		// アクションコードスワップメッセージコードテーブル
		protected Hashtable swapMessageCodeTbl = new Hashtable();

		// エラーメッセージマネージャー
		protected MEXE02CommonLib.ErrorMessageManager errMesManager = MEXE02CommonLib.ErrorMessageManager.GetErrorMessageManager();

		// --------------------------------
		public CodeResetFunctionImpl(CmdDataManagerImpl dataMan)
		{
			this.dataMan = dataMan;
		}

		// ------------------------------------------
		public int ErrorMessageCode
		{
			set
			{
				// The value is stored with this class's offsets already added.
				errorMessageCode = GetLastError(value);
			}
		}

		// パーサから、ISwapMessageCodeを呼出すメソッド
		public bool AddSwapMessageCode(int orgCode, int newCode)
		{
			// 交換対象のエラーコードが'すでにテーブル内に存在しているか？
			if (swapMessageCodeTbl.ContainsKey(orgCode))
			{
				// エラーとして終了
				SetLastError(801);
				return false;
			}

			// 交換対象を追加
			swapMessageCodeTbl.Add(orgCode, newCode);
			// 正常終了
			return true;
		}

		// 必要なLogicをSet
		public virtual bool AddLogic(string key, object o)
		{
			// The key is not checked; any HistoryLogicExV2Impl is accepted and replaces one set
			// earlier.
			if (!(o is HistoryLogicExV2Impl))
			{
				this.SetLastError(832);
				return false;
			}
			this.historyLgc = (HistoryLogicExV2Impl)o;
			return true;
		}

		// 必須Logicが設定されているかを調査
		public virtual bool CheckSetLogic()
		{
			bool loopResult = true;

			if (this.historyLgc == null)
			{
				this.SetLastError(800);
				loopResult = false;
			}

			return loopResult;
		}
		// LastErrorの実装
		public virtual int LastError
		{
			//　エラー処理情報の返却
			get
			{
				return this.lastError;
			}
		}
		// BreakOperationの実装
		public virtual bool BreakOperation
		{
			get
			{
				return this.breakOperation;
			}
			set
			{
				this.breakOperation = value;
			}
		}
		public virtual bool DoFunction()
		{
			bool ret = false;
			int tempErrorMessageCode = 0;
			ret = this.historyLgc.CodeClear();
			if (!ret)
			{
				this.lastError = this.historyLgc.LastError;

				tempErrorMessageCode = lastError;

				// Only the low 16 bits of the history error are looked up, and a swapped code gets
				// this class's offsets added.
				int historyLastError = this.historyLgc.LastError & 0xFFFF;
				if (swapMessageCodeTbl.ContainsKey(historyLastError))
				{
					tempErrorMessageCode = GetLastError((int)swapMessageCodeTbl[historyLastError]);
				}
			}
			else
			{
				// Reading runs only after a successful clear, and the view updates only after a
				// successful read.
				ret = this.historyLgc.ReadCode();
				if (!ret)
				{
					this.lastError = this.historyLgc.LastError;
				}
				else
				{
					IViewManager viewMan = dataMan.ViewManager;
					if (viewMan == null)
					{
						// A missing view manager is reported as 5394.
						SetLastError(5394);
						ret = false;
					}
					else
					{
						ret = viewMan.UpdateView();
						if (!ret)
						{
							this.lastError = ((ILastError)viewMan).LastError;
						}
					}
				}

				tempErrorMessageCode = lastError;
			}

			if (!ret)
			{
				// The message box is skipped whenever CheckPortError returns true for the chosen
				// code.
				if (!dataMan.CheckPortError(tempErrorMessageCode))
				{
					this.errMesManager.SetError(this.errorMessageCode, tempErrorMessageCode, MessageBoxButtons.OK);
				}
			}

			return ret;
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode + 402653184 + 26935296);
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
