/*
 * Resets the alarm codes, and only when that succeeds reads them back and redraws the data
 * manager's view. On failure, a dialog shows message 5670 offset into this class's range
 * (0x184C1626) together with a detail code, unless the data manager's CheckPortError accepts that
 * code.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class ExAlarmResetFunctionImpl : AlarmResetFunctionImpl
	{
		public ExAlarmResetFunctionImpl(CmdDataManagerImpl dataMan)
			: base(dataMan)
		{
		}


		public override bool DoFunction()
		{
			bool err = false;
			int retlastError = 0;

			//「コード情報クリア要求」送信
			err = alarmLgc.ResetCode();
			if (!err)
			{
				lastError = alarmLgc.LastError;
				retlastError = lastError;

				// エラーページは操作できないように制御されているが、念のため追加
				int oriError = alarmLgc.LastError & 0xFFFF;
				if (swapMessageCodeTbl.ContainsKey(oriError))
				{
					retlastError = GetLastError((int)swapMessageCodeTbl[oriError]);
				}
			}
			else // クリアが成功したらアラームコードを取得
			{
				//アラームコード情報取得
				err = alarmLgc.ReadCode();
				if (!err)
				{
					lastError = alarmLgc.LastError;
				}
				else
				{
					// 表示を更新
					IViewManager vMan = dataMan.ViewManager;
					// With no view manager, lastError becomes 0x184C1512 but err stays true, so no
					// dialog appears and true is returned.
					if (vMan == null)
					{
						SetLastError(0x1512);
					}
					else
					{
						err = vMan.UpdateView();
						if (!err)
						{
							lastError = ((ILastError)vMan).LastError;
						}
					}
				}
				retlastError = lastError;
			}

			// エラー時にダイアログ表示
			if (!err && !dataMan.CheckPortError(retlastError))
			{
				// 独自メッセージ表示 5670 エラーページ状態は操作できないため
				errMesManager.SetError(GetLastError(5670), retlastError, MessageBoxButtons.OK);
			}

			return err;
		}



		private int GetLastError(int errorCode)
		{
			return errorCode + (int)0x18000000 + 0x4C0000;
		}


		#region エラー管理
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
