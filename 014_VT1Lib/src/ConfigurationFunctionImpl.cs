/*
 * Runs the configuration operation against a connected device. The constructor fills a
 * key-to-setter table and creates the port and common-communication helpers from the document's
 * protocol manager. The parser then injects the other logic objects through AddLogic and resources
 * through AddResource, and verifies them with CheckSetLogic. DoFunction goes through status bar,
 * user confirmation, port open, login, system check and configuration. On every path after the
 * port opens it tears the connection down through CommErrorProcess, then shows a success or
 * failure message. Errors gather in lastError, copied from the helpers or written by the login
 * error callback.
 */
namespace VT1Lib
{
	using System;
	using System.Collections;
	using System.Windows.Forms;

	using MEXE02CommonLib;

	public class ConfigurationFunctionImpl : IFunction, IAddLogic, ILastError, IResourceData, ICancelLogic, IConfirmingMessageCode2, ISwapMessageCode, IMemoryRelease
	{
		protected IDocument doc;
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		protected StatusBarManager statusBarMan = StatusBarManager.GetStatusBarManager();
		protected int lastError;
		protected bool breakOperation;

		protected IProtocolManager protocolMan;
		protected PortLogic portLgc;
		protected LoginLogoutLogic loginoutLgc;
		protected CheckSystemLogic chkSysLgc;
		protected ConfigurationLogic configLgc;
		protected CommuCommonLogic commuCommonLgc;
		protected DriveManageLogic driveManLgc;
		protected SerialLogic seriLgc;
		protected NvLogic nvLgc;			//20080609

		protected delegate void SetLogic( object o );
		/// <summary>
		/// Maps the keys accepted by AddLogic to the setter that stores the object in its field;
		/// keys not listed here are ignored.
		/// </summary>
		protected Hashtable LgcTbl = new Hashtable();

		protected Hashtable resourceTable = new Hashtable();

		// 2007/09/22
		protected Hashtable chkMessageCodeTbl = new Hashtable();

		protected Hashtable swapMessageCodeTbl = new Hashtable();

		protected NvLogic shDnNvLgc;
		/// <summary>
		/// Range passed to InitializeNv when a shutdown cancels; starts at 0.
		/// </summary>
		protected int getRange = 0;

		public ConfigurationFunctionImpl( IDocument doc )
		{
			this.doc = doc;
			LgcTbl.Add( "LoginLogoutLogic", new SetLogic( SetLoginoutLgc ) );
			LgcTbl.Add( "SerialLogic", new SetLogic( SetSeriLgc ) );
			LgcTbl.Add( "CheckSystemLogic", new SetLogic( SetChkSysLgc ) );
			LgcTbl.Add( "ConfigurationLogic", new SetLogic( SetConfigLgc ) );
			LgcTbl.Add( "ShutDownNvLogic", new SetLogic( SetShutDownNvLgc ) );
			LgcTbl.Add( "NvLogic", new SetLogic( SetNvLgc ) );
			LgcTbl.Add( "DriveManageLogic", new SetLogic( SetDriveManageLgc ) );

			// The protocol manager must already be a document property, because both helpers below
			// are built from it here rather than injected.
			protocolMan = ( IProtocolManager )doc.GetProperty( "ProtocolManager" );
			portLgc = new PortLogic( doc );
			commuCommonLgc = new CommuCommonLogic( protocolMan );
		}

		/// <summary>
		/// Stops the common communication and drops queued send data. If a shutdown NV logic was
		/// injected, it is re-initialized over getRange, and its error is kept on failure.
		/// </summary>
		public virtual void ShutDownCancelProcess()
		{
			commuCommonLgc.Cancel();
			protocolMan.ClearSendData();
			if ( shDnNvLgc != null )
			{
				if ( !shDnNvLgc.InitializeNv( getRange ) )
				{
					lastError = shDnNvLgc.LastError;
				}
			}
		}

		public virtual void ShutDownClearSendData()
		{
		}

		public virtual void CancelProcess()
		{
		}

		// 2007/09/22 拡張②
		public virtual bool AddConfirmingMessageCode( string messageKey, int messageCode )
		{
			// A duplicate message key is rejected with 302 and leaves the existing entry
			// unchanged.
			if ( chkMessageCodeTbl.ContainsKey( messageKey ) )
			{
				SetLastError( 302 );//MessageKeyが重複
				return false;
			}

			chkMessageCodeTbl.Add( messageKey, messageCode );

			return true;
		}

		public virtual bool AddSwapMessageCode( int orgCode, int newCode )
		{
			// An original code can map to only one replacement; a second mapping for it fails with
			// 801.
			if ( swapMessageCodeTbl.ContainsKey( orgCode ) )
			{
				SetLastError( 801 );		// Key重複
				return false;
			}

			swapMessageCodeTbl.Add( orgCode, newCode );

			return true;
		}

		public bool AddLogic( string key, object o )
		{
			// An empty key or a null object fails with 800; a key not in LgcTbl returns true
			// without storing anything.
			if ( key.Equals( "" ) || o == null )
			{
				SetLastError( 800 );
				return false;
			}

			SetLogic l = ( SetLogic )LgcTbl[ key ];
			if ( l != null )
			{
				l( o );
			}

			return true;
		}

		public bool CheckSetLogic()
		{
			// All eight references must be set, including portLgc from the constructor; any
			// missing one fails with 800.
			if ( portLgc == null || loginoutLgc == null || seriLgc == null || chkSysLgc == null || configLgc == null || driveManLgc == null || shDnNvLgc == null || nvLgc == null )
			{
				SetLastError( 800 );
				return false;
			}
			return true;
		}

		public bool DoFunction()
		{
			bool cancelFlg = false;
			lastError = 0;
			string statusBarTxt = ( string )resourceTable[ "StatusBarTxt" ];
			// Each step runs only if the previous one succeeded. The status bar goes online first
			// so that every later failure path can set it offline again.
			if ( !statusBarMan.SetOnline( statusBarTxt, 5474 ) )
			{
				lastError = statusBarMan.LastError;
			}
			else if ( errMesManager.SetError( 5603, MessageBoxButtons.YesNo ) != DialogResult.Yes )
			{
				SetLastError( 5473 );
				statusBarMan.SetOffline();
			}
			else if ( !portLgc.Open() )
			{
				lastError = portLgc.LastError;
				portLgc.Close();
				statusBarMan.SetOffline();
			}
			else
			{
				// Login reports device error responses through OnErrorResponse, which writes them
				// into lastError.
				CommandRequestResponseHandler errorResponse = new CommandRequestResponseHandler( this.OnErrorResponse );
				if ( !loginoutLgc.Login( errorResponse ) )
				{
					CommErrorProcess( loginoutLgc.LastError );
				}
				else
				{
					bool validPt12;
					bool validPtDT300;
					bool validV2;
					bool checkResult;

					// Only the V2 checker reports the third validity flag; other checkers leave
					// validV2 true, so that check always passes.
					if ( chkSysLgc is CheckSystemLogic2V2Impl )
					{
						checkResult = ( ( CheckSystemLogic2V2Impl )chkSysLgc ).CheckSystem( out validPt12, out validPtDT300, out validV2 );
					}
					else
					{
						checkResult = chkSysLgc.CheckSystem( out validPt12, out validPtDT300 );
						validV2 = true;
					}

					if ( !checkResult )
					{
						CommErrorProcess( lastError = chkSysLgc.LastError );
					}
					else if ( !validPt12 )
					{
						SetLastError( 5648 );
						CommErrorProcess();
					}
					else if ( !validPtDT300 )
					{
						SetLastError( 5649 );
						CommErrorProcess();
					}
					else if ( !validV2 )
					{
						SetLastError( 5657 );
						CommErrorProcess();
					}
					else
					{
						// Registers this object as the configuration dialog's cancel logic before
						// the transfer starts.
						configLgc.GetDialog().SetCancelLogic( this );		// 16.02.2006
						if ( !configLgc.Configuration() )
						{
							CommErrorProcess( configLgc.LastError );

							// 2007/09/22 拡張②
							int eCode = ( lastError & 65535 );
							if ( swapMessageCodeTbl.ContainsKey( eCode ) )
							{
								SetLastError( ( int )swapMessageCodeTbl[ eCode ] );
							}

							// A failed configuration marks the document as no longer synchronized.
							doc.IsSynchro = false;		// 26.01.2006
						}
						else
						{
							// On success CommErrorProcess still runs: it logs out with code 0,
							// closes the port and sets the status bar offline.
							CommErrorProcess();
						}
					}
				}
			}

			// lastError is 0 only when every step succeeded, so this branch shows the completion
			// message.
			if ( lastError == 0 )
			{
				if ( cancelFlg )
				{
					errMesManager.SetError( GetLastError( 5472 ), 5445, MessageBoxButtons.OK );
				}
				else
				{
					errMesManager.SetError( GetLastError( 5472 ), MessageBoxButtons.OK );
				}
				return true;
			}

			// A declined confirmation shows its own message; any other failure shows the general
			// code 5653 with the actual error as detail.
			if ( lastError == GetLastError( 5473 ) )
			{
				errMesManager.SetError( lastError, MessageBoxButtons.OK );
			}
			else
			{
				errMesManager.SetError( GetLastError( 5653 ), lastError, MessageBoxButtons.OK );
			}
			return false;
		}

		public virtual bool BreakOperation
		{
			get
			{
				return breakOperation;
			}
			set
			{
				breakOperation = value;
			}
		}

		/// <summary>
		/// Resets lastError, then rejects an empty name, a null resource or a duplicate name with
		/// 801. DoFunction reads the entry stored under StatusBarTxt.
		/// </summary>
		public virtual bool AddResource( string controlName, object resource )
		{
			lastError = 0;

			if ( controlName.Equals( "" ) || resource == null )
			{
				SetLastError( 801 );
				return false;
			}

			if ( resourceTable.ContainsKey( controlName ) )		// 得られたコントロール名のリソースが重複した場合
			{
				SetLastError( 801 );
				return false;
			}

			resourceTable.Add( controlName, resource );
			return true;
		}

		protected virtual void CommErrorProcess( int lasterror )
		{
			this.lastError = lasterror;
			CommErrorProcess();
		}

		/// <summary>
		/// Shared teardown: logs out with the current lastError, then closes the port and takes the
		/// status bar offline, in that order.
		/// </summary>
		protected virtual void CommErrorProcess()
		{
			loginoutLgc.Logout( lastError );
			portLgc.Close();
			statusBarMan.SetOffline();
		}

		public virtual void OnErrorResponse( int result )
		{
			lastError = result;
		}

		private void SetLoginoutLgc( object o )
		{
			loginoutLgc = ( LoginLogoutLogic )o;
		}

		private void SetChkSysLgc( object o )
		{
			chkSysLgc = ( CheckSystemLogic )o;
		}

		protected virtual void SetDriveManageLgc( object o )
		{
			driveManLgc = ( DriveManageLogic )o;
		}

		protected virtual void SetSeriLgc( object o )
		{
			seriLgc = ( SerialLogic )o;
		}

		protected virtual void SetConfigLgc( object o )
		{
			configLgc = ( ConfigurationLogic )o;
		}

		protected virtual void SetShutDownNvLgc( object o )
		{
			shDnNvLgc = ( NvLogic )o;
		}

		protected virtual void SetNvLgc( object o )
		{					//20080609
			nvLgc = ( NvLogic )o;
		}

		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}

		private int GetLastError( int errorCode )
		{
			// Turns a bare code into this class's error code by adding two fixed offsets; for
			// example 302 becomes 302 + 402653184 + 28770304.
			return errorCode + 402653184 + 28770304;
		}

		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}

		public virtual void MemoryRelease()
		{
			MEXE02CommonLib.MemoryRelease MemRlsMan = new MEXE02CommonLib.MemoryRelease();
			MemRlsMan.MemRelease( this );
		}
	}
}
