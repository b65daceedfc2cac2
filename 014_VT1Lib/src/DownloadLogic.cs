/*
 * Turns an array of Data items into write commands, sends them as one multi-write through the
 * protocol manager, and drives a progress dialog from the responses. AddLogic must supply the
 * progress dialog before Download runs, and CheckSetLogic verifies this. Download keeps the
 * returned send item so that ClearWriteMultiCommand can remove it afterwards. Cancel forwards a
 * cancel to the protocol manager and relays the result to the caller's handler on a separate
 * background thread.
 */
using System;
using System.Collections;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DownloadLogic の概要の説明です。
	/// </summary>
	public class DownloadLogic : DataCommunicationLogic
	{
		private const int ADD_LOGIC_ERROR = 832;

		protected ArrayList commandList;
		protected CancelResponseHandler ch;
		protected SendDataIdItem sendDataIdItem;

		/// <summary>
		/// Default upper bound for the Gid values that get sent. Download replaces it with the
		/// MaximumId resource when that resource is present.
		/// </summary>
		protected int maxId = 4095;
		public DownloadLogic(IProtocolManager protocolMan)
		{
			this.protocolMan = protocolMan;
		}

		#region IAddLogic メンバ
		public override bool AddLogic(string key, object o)
		{
			if(key == "DownloadProgressDialog")
			{
				if(o == null)
				{
					SetLastError(ADD_LOGIC_ERROR);
					return false;
				}
				progressDlg = (ProgressDialog)o;
				return true;
			}
			else
			{
				SetLastError(ADD_LOGIC_ERROR);
				return false;
			}
		}

		public override bool CheckSetLogic()
		{
			bool ret = true;
			if(progressDlg == null)
			{
				SetLastError((int)ParserControl.XML_GENERATE_INIT_ERROR);
				ret = false;
			}
			return ret;
		}
		#endregion

		#region ICancelLogic メンバ

		public virtual void Cancel(CancelResponseHandler ch)
		{
			this.ch = ch;
			CancelResponseHandler cha = new CancelResponseHandler(OnCancelResponse);
			protocolMan.Cancel(cha);
		}

		public virtual void OnCancelResponse(CancelHandlerResult cancelResult)
		{
			CancelResponseThread cResThread = new CancelResponseThread();
			cResThread.ResponseHandler = ch;
			cResThread.Result = cancelResult;
			System.Threading.ThreadStart thStart = new System.Threading.ThreadStart(cResThread.ReturnThread);
			System.Threading.Thread th = new System.Threading.Thread(thStart);
			th.Name = "DownloadLogic OnCancelResponse";
			th.IsBackground = true;
			th.Start();
			// Spins until the new thread is alive or has already stopped, so this method returns
			// only after the relay thread has started.
			while(th.IsAlive == false)
			{
				if((th.ThreadState & System.Threading.ThreadState.Stopped) > 0)
				{
					break;
				}
			}
		}
		#endregion

		public virtual bool Download(Data[] datas)
		{
			if(resourceTable.ContainsKey("MaximumId"))
			{
				maxId = Convert.ToInt32(resourceTable["MaximumId"]);
			}
			commandList = MakeCommandItemList(datas);

			// The list is empty when every item was filtered out. DownloadSuperLogicImpl treats
			// this NO_TARGET_SWITCH code as a successful run.
			if (commandList.Count == 0)
			{
				SetLastError((int)ParserControl.NO_TARGET_SWITCH);
				return false;
			}
			progressDlg.SetMaxCount(commandList.Count);
			progressDlg.SetResource(resourceTable);

			CommandRequestResponseHandler resHandler = new CommandRequestResponseHandler(OnDownloadResponse);
			sendDataIdItem = protocolMan.WriteMulti(commandList, "DataReadWrite" ,resHandler);
			if (sendDataIdItem == null)
			{
				lastError = ((ILastError)protocolMan).LastError;
				return false;
			}

			return true;
		}

		public virtual void OnDownloadResponse(int result)
		{
			if (result != (int)ParserControl.LGC_RESULT_OK)
			{
				// A failing result is stored as it is, without this class's category offset, and
				// the progress dialog is stopped.
				lastError = result;
				progressDlg.Discontinu();
			}
			else
			{
				progressDlg.Continue();
			}
		}

		public virtual void ClearWriteMultiCommand()
		{
			if (sendDataIdItem != null)
			{
				protocolMan.DeleteSendData(sendDataIdItem);
			}
		}

		#region 通信データ作成

		protected override ArrayList MakeCommandItemList(Data[] datas)
		{
			ArrayList excludeList = null;
			//除外リストを作成するため
			if (protocolMan is ProtocolManager2Impl)
			{
				excludeList = ((ProtocolManager2Impl)protocolMan).GetTheExcludeIdLists();
			}
			ArrayList cmdLists = new ArrayList();

			int axis = protocolMan.GetAxis();
			
			//押されたボタンに対応するIDを登録する
			for (int i = 0; i < datas.Length ; i++)
			{
				//データの取得
				Data obj = datas[i];

				//不正なIDを登録しないようにする
				if (obj.Gid > maxId)
				{
					// A Gid equal to maxId is still sent. With the default 4095, a Gid of 4096 is
					// skipped.
					continue;
				}

				//データの検索
				if (excludeList != null && excludeList.Contains(obj.Gid))
				{
					continue;;
				}
				
				//管理用キーの作成
				string key = obj.Gid.ToString();

				//データ項目の作成
				byte[] command = ((CommandProtocolFormatterImpl)((DataCommandProtocolFormatterImpl)obj.Protocol)).GetWriteCommand(axis, (ICommandData)obj);
				// The write command is built for the protocol manager's axis. The item also
				// carries the expected response size and uses the decimal Gid string as its key.
				int resSize = obj.Protocol.GetResponseSize();
				CommandItem item = new CommandItem(key , command , resSize);

				//データ項目を通信データに登録する
				cmdLists.Add(item);
			}

			return cmdLists;
		}
		#endregion

		private int GetLastError(int errorCode)
		{
			return errorCode + LogManager.DOWNLOAD_LOGIC_ERROR + 
				LogManager.GENERAL;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
