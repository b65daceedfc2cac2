/*
 * Parses a configfunc element into a ConfigurationFunctionImpl registered on the document under
 * its keyname attribute. The function is registered before the base parser injects its logic
 * objects. Parsing then fails unless CheckSetLogic finds all of them set.
 */
namespace VT1Lib
{
	using System;
	using System.Windows.Forms;
	using System.Xml;

	using MEXE02CommonLib;

	public class ConfigurationFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;

		public ConfigurationFunctionParserImpl()
		{
		}

		public void SetDocument( IDocument doc )
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse( XmlElement element )
		{
			lastError = 0;
			// A wrong element name fails with 289 and a missing or empty keyname with 290, before
			// anything is created.
			if ( element.Name != "configfunc" )
			{
				SetLastError( 289 );
				return false;
			}

			string keyname = element.GetAttribute( "keyname" );
			if ( keyname.Equals( "" ) )
			{
				SetLastError( 290 );
				return false;
			}

			synthesisObject = new ConfigurationFunctionImpl( doc );

			bool retVal;

			// If the document refuses the function, its own LastError is passed through unchanged.
			retVal = doc.AddFunction( keyname, ( IFunction )synthesisObject );
			if ( !retVal )
			{
				lastError = ( ( ILastError )doc ).LastError;
				return false;
			}

			util = new ParserUtil( doc );
			retVal = base.Parse( element );
			if ( retVal )
			{
				retVal = ( ( IAddLogic )( IFunction )synthesisObject ).CheckSetLogic();
				if ( !retVal )
				{
					lastError = ( ( ILastError )( IFunction )synthesisObject ).LastError;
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
			return errorCode + 402653184 + 28835840;
		}

		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
