/*
 * Creates an ImportMargeLogicImpl, registers it as an application property under the element's
 * keyname, and then runs the base parser over the element. No element handlers are added here, so
 * child dispatch depends only on what the base class registers. SetApplication has to be called
 * before Parse.
 */
using System;

using System.Xml;
using System.Windows.Forms;

using AxMSFlexGridLib;

using MEXE02CommonLib;

namespace WaveLib
{
	public class ImportImportLogicParserImpl : ParserImpl, IApplicationSetter
	{
		private const int MEXERR_NOERROR = 0;
		private const int MEXERR_INVALIDSYNTAX = 290;
		private const int MEXERR_LEVEL_ERROR = 0x10000000;
		/// <summary>
		/// With this facility, short code 290 (0x122) becomes 0x10CC0122.
		/// </summary>
		private const int MEXERR_FACILITY_MEXE02 = 0xCC0000;

		protected IApplication app;

		protected ImportMargeLogicImpl importMargeLgc;

		public ImportImportLogicParserImpl()
		{
		}

		public void SetApplication(IApplication app)
		{
			this.app = app;

			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = MEXERR_NOERROR;

			string keyname = element.GetAttribute("keyname");
			if (keyname.Equals(""))
			{
				SetLastError(MEXERR_INVALIDSYNTAX);
				return false;
			}

			importMargeLgc = new ImportMargeLogicImpl(app);
			// Registration happens before the base parse, so the object is reachable by name while
			// children are processed.
			bool ret = app.SetProperty(keyname, importMargeLgc);
			if (!ret)
			{
				lastError = ((ILastError)app).LastError;
				return ret;
			}

			util = new ParserUtil(app);

			ret = base.Parse(element);

			return ret;
		}
		public override object GetParseSynsesisObject()
		{
			return importMargeLgc;
		}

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
