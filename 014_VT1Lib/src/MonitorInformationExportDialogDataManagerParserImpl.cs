/*
 * Reads a vdataman XML element into a new MonitorInformationExportDialogDataManager. Parse checks
 * the tag and its keyname and dataman attributes, then fetches the parent data manager from the
 * document. It creates the dialog data manager and stores it back under keyname, then hands the
 * element to the base parser. The loadlogic and eventtofunctionkey handlers registered in the
 * constructor fill the new manager's tables. SetDocument must be called before Parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	// ビュータグパーサー
	public class MonitorInformationExportDialogDataManagerParserImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument doc;
		protected MonitorInformationExportDialogDataManager vdataMan;

		public MonitorInformationExportDialogDataManagerParserImpl()
		{
			parseElementTable.Add( "loadlogic", new ParseElement( ParseLoadLogic ) );
			parseElementTable.Add( "eventtofunctionkey", new ParseElement( ParseEventToFunctionKey ) );
		}


		#region IDocumentSetter メンバ

		public virtual void SetDocument( IDocument doc )
		{
			this.doc = doc;
		}

		#endregion

		#region ParserImpl override
		public override bool Parse( XmlElement element )
		{
			if( element.Name != "vdataman" ) {
				SetLastError( 289 );
				return false;
			}

			string regkeyname = element.GetAttribute( "keyname" );
			string parentdataman = element.GetAttribute( "dataman" );

			// Both attributes are required; a missing attribute reads as an empty string and gives
			// error 290.
			if( regkeyname.Equals( "" ) || parentdataman.Equals( "" ) ) {
				SetLastError( 290 );
				return false;
			}

			MonitorInformationExportDataManager dataman = (MonitorInformationExportDataManager)doc.GetProperty( parentdataman );
			if( dataman == null ) {
				SetLastError( 362 );
				return false;
			}

			vdataMan = new MonitorInformationExportDialogDataManager( dataman );
			if( !doc.SetProperty( regkeyname, vdataMan ) ) {
				SetLastError( 362 );
				return false;
			}
			// vdataMan and util must both be set before base.Parse, because the handlers
			// registered in the constructor use them.
			util = new ParserUtil( doc );

			return base.Parse( element );

		}
		#endregion

		protected virtual bool ParseLoadLogic( XmlElement element )
		{
			string ctrlName = element.GetAttribute( "keyname" );

			if( ctrlName.Equals( "" ) ) {
				SetLastError( 290 );
				return false;
			}

			object lgc;
			lgc = util.LoadLogic( element );

			if( lgc == null ) {
				lastError = util.LastError;
				return false;
			}

			// A logic object implementing both interfaces is registered in both tables under the
			// same control name. A failure in the update table returns before the initialize table
			// is touched.
			if( lgc is IUpdateLogic && !vdataMan.AddUpdateLogic( ctrlName, (IUpdateLogic)lgc ) ) {
				lastError = vdataMan.LastError;
				return false;
			}
			if( lgc is IInitializeLogic && !vdataMan.AddInitializeLogic( ctrlName, (IInitializeLogic)lgc ) ) {
				lastError = vdataMan.LastError;
				return false;
			}
			return true;
		}

		protected virtual bool ParseEventToFunctionKey( XmlElement element )
		{
			try {
				string eventName = element.GetAttribute( "eventname" );
				string functionkey = element.GetAttribute( "functionkey" );
				if( eventName.Equals( "" )|| functionkey.Equals( "" ) ) {
					SetLastError( 290 );
					return false;
				}
				return vdataMan.AddEventNameToFunctionKeyNameTable( eventName, functionkey );
			}
			catch {
				// Any exception while reading the attributes or adding the mapping is reported as
				// error 864.
				SetLastError( 864 );
				return false;
			}
		}

		/// <summary>
		/// Uses a different offset from the data manager, so error codes from the two classes stay
		/// apart.
		/// </summary>
		private int GetLastError( int errorCode )
		{
			return errorCode + 1476395008 + 786432;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
