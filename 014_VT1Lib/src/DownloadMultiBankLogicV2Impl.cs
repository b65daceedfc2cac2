/*
 * Sends several blocks in one download by passing a dictionary of data arrays through the protocol
 * manager's multi-bank write.
 */
using System.Collections.Generic;
using VTCommonLib;
using MEXE02CommonLib;
namespace VT1Lib
{
	/*
	 * 複数のブロックを連続ダウンロードをするためのロジック
	 */
	public class DownloadMultiBankLogicV2Impl :DownloadLogicV2Impl
	{
		public DownloadMultiBankLogicV2Impl(IProtocolManager protMan):base(protMan)
		{

		}

		public virtual bool Download(System.Collections.Generic.Dictionary<int, Data[]> datas)
		{
			lastError = (int)ERROR.NOERROR;

			// protocolMan must be a ProtocolManager2MultiBankSupportImpl. Responses come back
			// through OnDownloadResponse, and a null result means the write could not start.
			sendDataIdItem = ((VTCommonLib.ProtocolManager2MultiBankSupportImpl)protocolMan).WriteMultiBanks(datas, OnDownloadResponse);

			if (sendDataIdItem == null)
			{
				lastError = ((ILastError)protocolMan).LastError;
				return false;
			}


			// The progress maximum comes from the number of send items queued by the write above.
			progressDlg.SetMaxCount(((VTCommonLib.ProtocolManager2Impl)protocolMan).SendDataCount);
			progressDlg.SetResource(resourceTable);
			return true;

		}
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x03660000;
		}
		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
	}
}
