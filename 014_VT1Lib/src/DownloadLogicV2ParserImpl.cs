/*
 * Parses a download element into a DownloadLogicV2Impl. An extra versioncontrol child handler
 * links the logic to a named VersionControl object held by gm.
 */
namespace VT1Lib
{
	using System;
	using System.Windows.Forms;
	using System.Xml;
	using MEXE02CommonLib;

	public class DownloadLogicV2ParserImpl : VT1ParserImpl
	{
		public DownloadLogicV2ParserImpl()
		{
			// Adds the versioncontrol handler to the table through which the base parser
			// dispatches child elements.
			parseElementTable.Add( "versioncontrol", new ParseElement( this.ParseVersionControl ) );
		}

		public override bool Parse( XmlElement element )
		{
			lastError = 0;

			IProtocolManager protocolMan = ( IProtocolManager )gm.GetProperty( "ProtocolManager" );

			synthesisObject = new DownloadLogicV2Impl( protocolMan );
			util = new VT1ParserUtil( gm );

			bool retVal;
			retVal = base.Parse( element );
			if ( retVal )
			{
				retVal = ( ( IAddLogic )synthesisObject ).CheckSetLogic();
				if ( !retVal )
				{
					lastError = ( ( ILastError )( IAddLogic )synthesisObject ).LastError;
					return retVal;
				}
			}

			return retVal;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected virtual bool ParseVersionControl( XmlElement element )
		{
			try
			{
				string versionControlName = element.GetAttribute( "name" );
				if ( versionControlName.Equals( "" ) )
				{
					SetLastError( 290 );
					return false;
				}

				// Looks up the named VersionControl, registers this logic with it and copies its
				// current protocol version; the copy happens even when registration fails.
				VersionControl versionControl = ( VersionControl )gm.GetProperty( versionControlName );
				bool retVal = versionControl.AddProtocolVersionControl( ( IProtocolVersion )synthesisObject );
				if ( !retVal )
				{
					lastError = ( ( ILastError )( IProtocolVersion )synthesisObject ).LastError;
				}
				( ( IProtocolVersion )synthesisObject ).ProtocolVersion = versionControl.ProtocolVersion;

				return retVal;
			}
			catch
			{
				// Any exception during the lookup or casts, such as a missing or wrongly typed
				// property, is reported as 290.
				SetLastError( 290 );
				return false;
			}
		}

		private int GetLastError( int errorCode )
		{
			return errorCode + 402653184 + 27131904;
		}

		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
