/*
 * Builds a ConfigurationDialog from an XML element. SetDocument must run first, because Parse
 * gives the stored document to a new ParserUtil and then lets the base parser fill the dialog,
 * which GetParseSynsesisObject returns.
 */
namespace VT1Lib
{
	using System.Windows.Forms;
	using System.Xml;

	using MEXE02CommonLib;

	public class ConfigurationDialogParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;

		public ConfigurationDialogParserImpl()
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
			synthesisObject = new ConfigurationDialog();
			util = new ParserUtil( doc );
			return base.Parse( element );
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		private int GetLastError( int errorCode )
		{
			// Adds this class's two fixed offsets to a bare code.
			return errorCode + 402653184 + 28704768;
		}

		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
