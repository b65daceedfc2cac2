/*
 * Parses a "dialogfunc" element into an ImportDialogFunctionImpl, registers it with the
 * application under the element's keyname, and then lets the base parser dispatch child elements
 * to the two handlers added in the constructor. A "dialog" child loads its leading "view" element
 * through ParserUtil and adds it as keyed logic, and a "dialogtitle" child sets the title text.
 * SetApplication has to run before Parse, because Parse calls into app and builds ParserUtil from
 * it. After a successful base parse, the function object's own CheckSetLogic decides the final
 * result and supplies the error code.
 */
using System;

using System.Xml;
using System.Windows.Forms;

using AxMSFlexGridLib;

using MEXE02CommonLib;

namespace WaveLib
{
	public class ImportDialogFunctionParserImpl : Parser2Impl, IApplicationSetter
	{
		private const int MEXERR_NOERROR = 0;
		private const int MEXERR_BADINITIALIZE = 289;
		private const int MEXERR_INVALIDSYNTAX = 290;
		private const int MEXERR_LEVEL_ERROR = 0x10000000;
		/// <summary>
		/// Short codes are widened by adding the level and facility values, so 290 (0x122) becomes
		/// 0x10D40122.
		/// </summary>
		private const int MEXERR_FACILITY_MEXE02 = 0xD40000;

		protected IApplication app;

		public ImportDialogFunctionParserImpl()
		{
			parseElementTable.Add("dialog", new ParseElement(ParseDialog));
			parseElementTable.Add("dialogtitle", new ParseElement(ParseDialogTitle));
		}

		public void SetApplication(IApplication app)
		{
			this.app = app;

			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			bool ret;

			lastError = MEXERR_NOERROR;

			// Any other root element is rejected before any function object is created or
			// registered.
			if (element.Name != "dialogfunc")
			{
				SetLastError(MEXERR_BADINITIALIZE);
				return false;
			}

			string keyname = element.GetAttribute("keyname");
			synthesisObject = new ImportDialogFunctionImpl();

			// The function is registered before its children are parsed, so it stays registered
			// even when a later child fails.
			app.AddFunction(keyname, (IFunction)synthesisObject);

			util = new ParserUtil(app);

			ret = base.Parse(element);

			if (ret)
			{
				// Runs only after every child parsed, so the function object can check that the
				// whole logic set is complete.
				ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if (!ret)
				{
					lastError = ((ILastError)(IFunction)synthesisObject).LastError;
				}
			}

			return ret;
		}

		public override object GetParseSynsesisObject()
		{
			object obj;

			obj = synthesisObject;

			return obj;
		}

		protected virtual bool ParseDialog(XmlElement element)
		{
			// The view has to be the first child node; any other first node is treated as invalid
			// syntax.
			if (element.FirstChild.Name != "view")
			{
				SetLastError(MEXERR_INVALIDSYNTAX);
				return false;
			}

			string keyname = ((XmlElement)element.FirstChild).GetAttribute("keyname");
			if (keyname.Equals(""))
			{
				SetLastError(MEXERR_INVALIDSYNTAX);
				return false;
			}

			// On a load failure the utility's own error code is passed through unchanged, not
			// recomposed.
			object objView = util.LoadView((XmlElement)element.FirstChild);
			if (objView == null)
			{
				lastError = util.LastError;
				return false;
			}

			return ((IAddLogic)(IFunction)synthesisObject).AddLogic(keyname, objView);
		}

		protected virtual bool ParseDialogTitle(XmlElement element)
		{
			bool ret;

			string keyname = element.GetAttribute("text");
			if (keyname.Equals(""))
			{
				SetLastError(MEXERR_INVALIDSYNTAX);
				return false;
			}

			ret = ((ImportDialogFunctionImpl)synthesisObject).SetDialogTitle(keyname);
			if (!ret)
			{
				lastError = ((ILastError)(IFunction)synthesisObject).LastError;
				return false;
			}

			return ret;
		}

		/// <summary>
		/// Adds the level and facility constants to a short code, for example 289 (0x121) gives
		/// 0x10D40121.
		/// </summary>
		private int GetLastError(int errorCode)
		{
			int lastError;

			lastError = errorCode + MEXERR_LEVEL_ERROR + MEXERR_FACILITY_MEXE02;

			return lastError;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
