/*
 * Parses a reboot-check sub-function: Parse builds a new RebootCheckSubFunctionImpl, lets the base
 * parser fill it from the element, then has the object check its logic set and copies the object's
 * error code on failure.
 */
using System.Xml;
using System.Windows.Forms;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class RebootCheckSubFunctionParserImpl:Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;

		public RebootCheckSubFunctionParserImpl()
		{
		}

		#region	IDocumentSetter メンバ

		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		#endregion
		#region	IParser メンバ

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			// A new object on each call keeps logic from an earlier parse out of this one.
			synthesisObject = new RebootCheckSubFunctionImpl();
			util = new ParserUtil(doc);
			if (!base.Parse(element)) {
				return false;
			}
			bool ret;

			// ログによる整合性チェック
			ret = ((IAddLogic)synthesisObject).CheckSetLogic();
			if (ret == false) {
				lastError =
					((ILastError)synthesisObject).LastError;
			}
			return ret;
		}
		#endregion

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		private int GetLastError(int errorCode)
		{
			// The local error code plus two fixed offsets gives the value kept in lastError.
			return errorCode + 402653184
					+ 58130432;
		}
	}
}
