/*
 * Writes commands through the inherited write logic. For data managers implementing
 * IEditDataManager2, it then waits on the NV busy logic if one is set, reads the data back, and
 * pushes it into the data manager and edit view. Logic objects arrive by key, and unknown keys go
 * to CmdWriteFunctionImpl. Errors carry this class's own prefix, and failure codes are swapped by
 * their low 16 bits through the inherited table.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;


namespace VT1Lib
{
	/// <summary>
	/// CmdWriteWithUpdataDataFunctionImpl の概要の説明です。
	/// </summary>
	public class CmdWriteWithUpdateDataFunctionImpl : CmdWriteFunctionImpl
	{
		protected	DataReadMultiV2LogicImpl	readMultiLogic;
		protected	WaitNvBusyLogicV2Impl		waitNvBusyLogic;

		/// <summary>
		/// Written into the data manager's EditViewManagerName just before SetValue.
		/// </summary>
		protected	string					editViewManagerName;

		public CmdWriteWithUpdateDataFunctionImpl(IDocument doc, string dataManName, string editViewManagerName) : base(doc, dataManName)
		{
			this.editViewManagerName = editViewManagerName;
		}
		#region IAddLogic メンバ

		public override bool AddLogic(string key, object o)
		{
			bool ret = false;
			if ( o == null )
			{
				// A null logic fails for any key, giving 0x1A300340.
				SetLastError(832);  //1094 Func can't get Logic(Logic is null).
				return ret;
			}

			if ( key == "DataReadLogic" )
			{
				readMultiLogic = (DataReadMultiV2LogicImpl) o;
				ret = true;
			}
			else if ( key == "WaitNvBusyLogic" )
			{
				waitNvBusyLogic = (WaitNvBusyLogicV2Impl) o;
				ret = true;
			}
			else
			{
				ret = base.AddLogic (key, o);
			}
			return ret;
		}

		public override bool CheckSetLogic()
		{
			bool ret = true;
			// Only the read logic is required; the NV busy wait is skipped when its logic was
			// never added.
			if ( readMultiLogic == null )
			{
				SetLastError(800);	// Logic is not defined
				ret = false;
			}

			if ( ret )
			{
				ret = base.CheckSetLogic ();
			}
			return ret;
		}
		#endregion

		#region IFunction メンバ

		public override bool DoFunction()
		{
			// 確認ダイアログ
			if ( chkMessageCode != 0 )
			{
				if ( errMesManager.SetError(chkMessageCode, MessageBoxButtons.YesNo) != DialogResult.Yes )
				{
					return true;
				}
			}

            //先にmotionplusドキュメントを取得しておく
            if (dataMan == null)
            {
                // Looked up on first use and kept. The property must be a CmdDataManagerImpl, or
                // the cast throws.
                dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManName);
            }

			// 書き込みロジック実行
			bool ret = writeLgc.WriteCmd();
			if (!ret)
			{
				lastError = writeLgc.LastError;
				// A port error returns false without a dialog; other errors are shown after the
				// swap lookup.
				if ( !dataMan.CheckPortError(lastError) )
				{
					// メッセージを置き換えます。
					int errCode = lastError;
					if ( swapMessageCodeTbl.ContainsKey(errCode & 0xffff) )
					{
						errCode = GetLastError((int) swapMessageCodeTbl[(errCode & 0xffff)]);
					}
					errMesManager.SetError(errorTitleCode, errCode, MessageBoxButtons.OK);
				}
				return false;
			}

			// EditDataManager2の場合
			if ( !(dataMan is IEditDataManager2))
			{
				// A data manager without IEditDataManager2 gets no wait, reread or refresh.
				return ret;
			}

			// NVBUSY確認
			if ( waitNvBusyLogic != null )
			{
				ret = waitNvBusyLogic.WaitNvBusy();
				if (!ret)
				{
					// メッセージを置き換えます。
					int errCode = waitNvBusyLogic.LastError;
					if ( swapMessageCodeTbl.ContainsKey(errCode & 0xffff) )
					{
						errCode = GetLastError((int) swapMessageCodeTbl[(errCode & 0xffff)]);
					}
					errMesManager.SetError(errorTitleCode, errCode, MessageBoxButtons.OK);
					return false;
				}
			}

			// 書き込み終わったら、再読み込み、データ更新。
			ret = readMultiLogic.ReadData();
			if (!ret)
			{
				errMesManager.SetError(errorTitleCode, readMultiLogic.LastError, MessageBoxButtons.OK);
				return false;
			}
			ArrayList list = readMultiLogic.GetReadData();

			// EditViewManager名を更新
			((IEditDataManager2)dataMan).EditViewManagerName = editViewManagerName;
			ret = ((IEditDataManager)(IEditDataManager2)dataMan).SetValue(list);

			// 読込値のダウンロード変更を消す
			ArrayList removeList = new ArrayList();
			// Each item read back must be a DataItem. Its Gid is collected so that exactly those
			// items lose their download-modified mark.
			foreach (DataItem item in list)
			{
				removeList.Add(item.Gid);
			}
			((IEditDataManager2)dataMan).ClearDownloadModify(removeList);

			// プロファイルを更新
			bool updateProfile = ((IEditDataManager2)dataMan).IsDownloadModify();

			// If any modification remains, the document is marked unsynchronised and undo/redo is
			// kept. Otherwise it is marked synchronised and the buffer is cleared.
			doc.IsSynchro = !updateProfile;
			if ( !updateProfile )
			{
				((IEditDataManager2)dataMan).ClearUndoRedoBuffer();
			}

			// EditView更新
			ret = ((IEditDataManager2)dataMan).UpdateEditView();
			
			// Returns the UpdateEditView result and shows no completion message.
			return ret;
		}

		#endregion

		/// <summary>
		/// Hides the base method for this class's codes. Example: 832 becomes 0x18000000 +
		/// 0x02300000 + 0x340 = 0x1A300340.
		/// </summary>
		private	int	GetLastError(int errorCode)
		{
			int MAJOR_ERR_MOBILE_MANAGER_MEMBER = 0x18000000;  // メカ組込み制御ツール
			int MINOR_ERR_CMD_WRITE_WITH_UPDATE_DATA_FUNC = 0x02300000;

			return errorCode + MAJOR_ERR_MOBILE_MANAGER_MEMBER + MINOR_ERR_CMD_WRITE_WITH_UPDATE_DATA_FUNC;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
