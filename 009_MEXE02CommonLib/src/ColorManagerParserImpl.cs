/*
 * Fills one of the two color singletons from XML. Parse chooses ColorManager or ColorManager2 by
 * the element's name. Each color child, dispatched through the table filled in the constructor, is
 * turned into a Color and registered under its name. SetApplication must run before Parse, because
 * Parse builds its ParserUtil from the stored application.
 */
using System;
using System.Drawing;
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// 色定義のパーサ。
	/// &lt;colorman&gt; は ColorManager に、&lt;colorman2&gt; は ColorManager2 に
	/// &lt;color name="CellForeColor" value="Black"/&gt; （value は色名または #RRGGBB）を登録する。
	/// </summary>
	public class ColorManagerParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app = null;

		public ColorManagerParserImpl()
		{
			parseElementTable.Add("color", new ParseElement(this.ParseColor));
		}

		public void SetApplication(IApplication app)
		{
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			if(element.Name == "colorman")
			{
				synthesisObject = ColorManager.GetInstance();
			}
			else if(element.Name == "colorman2")
			{
				synthesisObject = ColorManager2.GetInstance();
			}
			else
			{
				// 289 is 0x121, giving LastError 0xDD0121.
				SetLastError(289);
				return false;
			}
			util = new ParserUtil(app);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected virtual bool ParseColor(XmlElement element)
		{
			string name = element.GetAttribute("name");
			string value = element.GetAttribute("value");
			if(name.Equals("") || value.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			Color color;
			try
			{
				// FromHtml accepts both #RRGGBB and named colors. Any exception it throws becomes
				// code 0xDD0123.
				color = ColorTranslator.FromHtml(value);
			}
			catch(Exception)
			{
				SetLastError(291);
				return false;
			}
			ColorManager colorMan = (ColorManager)synthesisObject;
			if(!colorMan.AddProperty(name, color))
			{
				// Passes on the ColorManager's own 0xDB-based code rather than one from this
				// parser.
				lastError = colorMan.LastError;
				return false;
			}
			return true;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xDD0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
