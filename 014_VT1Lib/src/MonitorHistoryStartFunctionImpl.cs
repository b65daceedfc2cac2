/*
 * Starts monitoring through the base class and then loads history. The code logic reads the code
 * and then the history, and after that the view manager refreshes, using its history-specific
 * update when it implements IViewManager2. A failure at any step stops the chain and keeps that
 * step's error. Unless the data manager classes it as a port error, the error is shown, and its
 * low 16 bits may pick a replacement message from swapMessageCodeTbl.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// MonitorHistoryStartFunctionImpl の概要の説明です。
	/// </summary>
	public class MonitorHistoryStartFunctionImpl : MonitorStartFunctionImpl
	{
		public MonitorHistoryStartFunctionImpl(BasicDataManager dataMan) : base(dataMan)
		{
		}

		#region IFunctionインターフェイス

		// DoFucntion
		public override bool DoFunction()
		{
			lastError = 0;		// エラー番号初期化

			if (!base.DoFunction())
			{
				// History is not loaded when the base monitor start fails, and the base error is
				// left in lastError.
				return false;
			}

			return UpdateViewHistory();
		}

		#endregion

		public override bool AddLogic(string key, object o)
		{
			if (o is ICodeLogic)
			{
				codeLgc = (ICodeLogic)o;
			}
			// Every logic is still passed to the base class and its result is ignored, so this
			// override returns true in every case.
			base.AddLogic(key, o);
			return true;
		}

		private bool UpdateViewHistory()
		{
			bool rtn = false;

			lastError = 0;		// エラー番号初期化

			rtn = codeLgc.ReadCode();
			if (rtn == false)
			{
				lastError = codeLgc.LastError;
			}
			else
			{
				// 部品１：At40 の読み込みを行う
				rtn = codeLgc.ReadHistory();
				if (rtn == false)
				{
					lastError = codeLgc.LastError;
				}
				else
				{
					// 部品２：編集データの読み込みし、画面消去
					IViewManager vm = dataMan.ViewManager;
					if (vm == null)
					{
						SetLastError(5394);
						rtn = false;
					}
					else
					{
						if (vm is IViewManager2)
						{
							rtn = ((IViewManager2)vm).UpdateViewHistory();
						}
						else
						{
							rtn = vm.UpdateView();
						}
						if (rtn == false)
						{
							lastError = vm.LastError;
						}
					}
				}
			}

			if ((rtn == false) && !dataMan.CheckPortError(this.lastError)) 
			{
				// 通信に失敗しました
				int errnum = 5671;
				// Example: lastError 0x1A1C1234 is looked up as 0x1234; a hit replaces 5671 with
				// the mapped code plus this class's offset.
				if (swapMessageCodeTbl.ContainsKey(this.lastError & 0xffff)) {
					errnum = GetLastError((int)this.swapMessageCodeTbl[this.lastError & 0xffff]);
				}
				errMesManager.SetError(errnum, this.lastError, MessageBoxButtons.OK);
			}

			return rtn;
		}
		private int GetLastError(int errorCode)
		{
			return (errorCode + 0x18000000 + 0x21C0000);
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#region フィールド
		private ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		private ICodeLogic					codeLgc;
		#endregion
	}
}
