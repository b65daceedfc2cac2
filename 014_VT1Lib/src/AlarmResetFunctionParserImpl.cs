/*
 * Builds an AlarmResetFunctionImpl from an XML element. SetDocument must run first, because Parse
 * looks up the data manager named by the "dataman" attribute in that document. After the base
 * parse succeeds, CheckSetLogic confirms that alarm logic was attached, and the function's error
 * is copied if it was not.
 */
namespace VT1Lib
{
	using MEXE02CommonLib;
	public class AlarmResetFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc = null;

		public AlarmResetFunctionParserImpl() : base ()
		{
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(System.Xml.XmlElement element)
		{
			lastError = 0;
			string dataManKeyName = element.GetAttribute("dataman");
			// Without the attribute nothing is built, and the result is 290 plus this parser's
			// offset.
			if (dataManKeyName.Equals("")) {
				SetLastError(290);
				return false;
			}
			CmdDataManagerImpl dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManKeyName);
			synthesisObject = new AlarmResetFunctionImpl(dataMan);
			util = new ParserUtil(doc);

			bool ret = base.Parse(element);
			if (ret) {
				ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if (!ret) {
					lastError = ((ILastError)(IFunction)synthesisObject).LastError;
				}
			}
			return ret;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 196608;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
