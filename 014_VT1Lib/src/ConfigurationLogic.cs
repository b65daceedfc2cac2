/*
 * Transfers configuration data through the inherited NV transfer, using a command list with one
 * entry.
 */
namespace VT1Lib
{
	using System.Collections;
	using MEXE02CommonLib;
	using VTCommonLib;

	public class ConfigurationLogic : NvLogicV2Impl
	{
		protected const string CONFIGURATIONKEY = "ConfigurationKey";

		public ConfigurationLogic( IProtocolManager protocolMan ) : base( protocolMan )
		{
		}

		public virtual bool Configuration()
		{
			lastError = 0;

			( ( System.Windows.Forms.Form )progressDlg ).DialogResult = System.Windows.Forms.DialogResult.None;
			// Resets the transfer state so the progress dialog counts one step for the single
			// ConfigurationKey command, with resources from the Configuration table.
			isCmdWrite = false;
			cmdListCnt = 0;
			cmdKeyList = new string[ 1 ];
			cmdKeyList[ 0 ] = CONFIGURATIONKEY;
			progressDlg.SetMaxCount( cmdKeyList.Length );
			progressDlg.SetResource( ( Hashtable )resourceTable[ "Configuration" ] );
			TransferNv();

			// Success depends only on whether lastError is still 0 after TransferNv.
			if ( lastError != 0 )
			{
				return false;
			}

			return true;
		}

		private int GetLastError( int errorCode )
		{
			return errorCode + 402653184 + 28901376;
		}

		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
