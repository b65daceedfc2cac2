/*
 * Base class for protocol-driven logic that shows a progress dialog. It holds the protocol
 * manager, the dialog and a table of resources keyed by control name, and leaves AddLogic and
 * CheckSetLogic to derived classes. Each control name can be added to the resources only once, and
 * SetDialog sets the dialog only while none is set.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// データ通信ロジックの基底クラスです。
	/// </summary>
	public abstract class DataCommunicationLogic : IAddLogic, ILastError, IResourceData
	{
		protected	IProtocolManager	protocolMan;
		protected	ProgressDialog		progressDlg;
		protected	Hashtable			resourceTable;
		protected	int					lastError;

		public abstract bool AddLogic( string key, object o );
		public abstract bool CheckSetLogic();

		public DataCommunicationLogic()
		{
			resourceTable	= new Hashtable();
		}
		/// <summary>
		/// 最終エラーを取得します。
		/// </summary>
		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}
		/// <summary>
		/// リソースを追加します。
		/// </summary>
		/// <param name="controlName">コントロール名</param>
		/// <param name="resource">リソース</param>
		/// <returns>
		/// true:正常
		/// false:異常(エラーコードはLastErrorに設定)
		/// </returns>
		public virtual bool AddResource( string controlName, object resource )
		{
			// A duplicate control name fails with code 302 and keeps the first resource. For
			// example, 302 becomes 302 + 402653184 + 2555904 = 405209390.
			if ( resourceTable.ContainsKey( controlName ) )
			{
				this.SetLastError( 302 );
				return false;
			}
			resourceTable.Add( controlName, resource );
			return true;
		}
		protected virtual ArrayList MakeCommandItemList( VTCommonLib.Data[] datas )
		{
			return null;
		}
		/// <summary>
		/// プログレスダイアログを設定します。
		/// </summary>
		/// <param name="dlg">ダイアログ</param>
		/// <returns>true:設定した false:設定済み</returns>
		public virtual bool SetDialog( ProgressDialog dlg )
		{
			// Refuses to replace a dialog that is already set, whether it was set here or by a
			// derived class.
			if ( progressDlg != null )
			{
				return false;
			}
			progressDlg	= dlg;
			return true;
		}
		/// <summary>
		/// プログレスダイアログを取得します。
		/// </summary>
		public virtual ProgressDialog GetDialog()
		{
			return progressDlg;
		}
		private int GetLastError( int errorCode )
		{
			return errorCode + 402653184 + 2555904;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
