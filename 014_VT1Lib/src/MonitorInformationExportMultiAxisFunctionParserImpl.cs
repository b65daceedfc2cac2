/*
 * Builds a multi-axis monitor-export function from an XML element and registers it with the
 * document under the element's keyname. The base parser then walks the children, and each "dialog"
 * child supplies a view that is attached to the function as logic. SetDocument must be called
 * before Parse, because Parse reads the document. Once the children parse, the function's
 * CheckSetLogic decides the final result.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class MonitorInformationExportMultiAxisFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;

		public MonitorInformationExportMultiAxisFunctionParserImpl()
		{
			// Registers ParseDialog so that base.Parse hands every child element named "dialog" to
			// it.
			parseElementTable.Add("dialog", new ParseElement(ParseDialog));
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			string keyname = element.GetAttribute("keyname");
			string dataMan = element.GetAttribute("dataman");
			string axisBankManName = element.GetAttribute("axisbankman");
			string axisIndex = element.GetAttribute("axis");
			// All four attributes are required, and GetAttribute returns "" for an absent one;
			// code 290 becomes 290 + 0x58000000 + 0x1C0000 = 0x581C0122 in lastError.
			if (keyname.Equals("") || dataMan.Equals("") || axisBankManName.Equals("") || axisIndex.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			int axis = int.Parse(axisIndex);
			// With "as", a property of another type arrives here as null and is passed to the
			// function unchanged.
			AxisBankInfoManagerImpl axisInfoMan = doc.GetProperty(axisBankManName) as AxisBankInfoManagerImpl;

			synthesisObject = new MonitorInformationExportMultiAxisFunctionImpl(doc, dataMan, axisInfoMan, axis);

			// The function is registered before its children are parsed; if the document refuses
			// the keyname, the document's own error code is kept.
			bool retValue = doc.AddFunction(keyname, (IFunction)synthesisObject);

			if (retValue == false)
			{
				lastError = doc.LastError;
				return false;
			}

			util = new ParserUtil(doc);

			retValue = base.Parse(element);

			if (retValue == true)
			{
				// CheckSetLogic runs only when every child parsed, so the logic added by
				// ParseDialog is in place when it checks.
				retValue = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if (retValue == false)
				{
					lastError = ((IFunction)synthesisObject).LastError;
				}
			}

			return retValue;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected virtual bool ParseDialog(XmlElement element)
		{
			// Only the dialog's first child is used: it must be a "view" element, and its keyname
			// becomes the logic key.
			if (element.FirstChild.Name != "view")
			{
				SetLastError(290);
				return false;
			}

			string id = ((XmlElement)element.FirstChild).GetAttribute("keyname");
			if (id.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			object view = util.LoadView((XmlElement)element.FirstChild);
			if (view == null)
			{
				lastError = util.LastError;
				return false;
			}

			// The loaded view is attached under the view's keyname; the function's answer becomes
			// this child's result.
			return ((IAddLogic)(IFunction)synthesisObject).AddLogic(id, view);
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode +
				0x58000000 +
				0x1C0000);
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
