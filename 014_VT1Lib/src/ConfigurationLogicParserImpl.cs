/*
 * Builds a ConfigurationLogic from the shared protocol manager and lets the base parser apply the
 * element's children to it. It then requires CheckSetLogic to pass, copying the logic's error on
 * failure.
 */
namespace VT1Lib
{
	using System.Windows.Forms;
	using System.Xml;

	using MEXE02CommonLib;

	public class ConfigurationLogicParserImpl : VT1ParserImpl
	{
		public ConfigurationLogicParserImpl()
		{
		}

		public override bool Parse( XmlElement element )
		{
			lastError = 0;
			// The protocol manager must be registered as a property of gm before parsing.
			IProtocolManager protocolMan = ( IProtocolManager )gm.GetProperty( "ProtocolManager" );

			synthesisObject = new ConfigurationLogic( protocolMan );
			util = new VT1ParserUtil( gm );

			bool retVal;
			retVal = base.Parse( element );
			if ( retVal )
			{
				retVal = ( ( IAddLogic )synthesisObject ).CheckSetLogic();
				if ( !retVal )
				{
					lastError = ( ( ILastError )( IAddLogic )synthesisObject ).LastError;
				}
			}

			return retVal;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		private int GetLastError( int errorCode )
		{
			return errorCode + 402653184 + 28966912;
		}

		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
