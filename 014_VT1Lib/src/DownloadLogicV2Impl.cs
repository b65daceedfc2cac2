/*
 * Download logic that sends all data items in one multi-write through the protocol manager. It
 * also carries a protocol version string set during parsing.
 */
namespace VT1Lib
{
	using System.Windows.Forms;
	using MEXE02CommonLib;
	using VTCommonLib;

	public class DownloadLogicV2Impl : DownloadLogic, IProtocolVersion, ILastError
	{
		protected string protocolVersion = "";

		public DownloadLogicV2Impl( IProtocolManager protocolMan ) : base( protocolMan )
		{
		}

		public string ProtocolVersion
		{
			get
			{
				return protocolVersion;
			}
			set
			{
				protocolVersion = value;
			}
		}

		public override bool Download( Data[] datas )
		{
			CommandRequestResponseHandler responseHandler = new CommandRequestResponseHandler( this.OnDownloadResponse );
			// protocolMan must be a ProtocolManager2Impl here. A null result means the write was
			// not queued, and the manager's error is copied.
			sendDataIdItem = ( ( ProtocolManager2Impl )protocolMan ).WriteMulti( datas, responseHandler );
			if ( sendDataIdItem == null )
			{
				lastError = ( ( ILastError )protocolMan ).LastError;
				return false;
			}

			// The progress maximum comes from the manager's send count after queuing, not from
			// datas.Length.
			progressDlg.SetMaxCount( ( ( ProtocolManager2Impl )protocolMan ).SendDataCount );
			progressDlg.SetResource( resourceTable );

			return true;
		}

		private int GetLastError( int errorCode )
		{
			return errorCode + 402653184 + 27066368;
		}

		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
