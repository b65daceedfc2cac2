/*
 * Fills the DrawingManager singleton from a drawingman element. Parse checks the element name,
 * sets the singleton as the target and builds a ParserUtil from the application. Each font child,
 * dispatched through the table filled in the constructor, becomes a Font registered under its
 * name. SetApplication must run before Parse.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// フォント定義のパーサ。
	/// &lt;drawingman&gt; の子 &lt;font name="DefaultFont" family="Microsoft Sans Serif" size="8.25" style="Regular"/&gt;
	/// を DrawingManager に登録する（style は省略可、"Bold, Italic" のように複数指定可）。
	/// </summary>
	public class DrawingManagerParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app = null;

		public DrawingManagerParserImpl()
		{
			parseElementTable.Add("font", new ParseElement(this.ParseFont));
		}

		public void SetApplication(IApplication app)
		{
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			if(element.Name != "drawingman")
			{
				// Any other element name gives 0xDE0121.
				SetLastError(289);
				return false;
			}
			synthesisObject = DrawingManager.GetInstance();
			util = new ParserUtil(app);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected virtual bool ParseFont(XmlElement element)
		{
			string name = element.GetAttribute("name");
			string family = element.GetAttribute("family");
			string size = element.GetAttribute("size");
			string style = element.GetAttribute("style");
			if(name.Equals("") || family.Equals("") || size.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			Font font;
			try
			{
				// Enum.Parse accepts a comma list, so "Bold, Italic" combines both flags; an empty
				// style means Regular.
				FontStyle fontStyle = style.Equals("") ? FontStyle.Regular :
					(FontStyle)Enum.Parse(typeof(FontStyle), style);
				// The size is read with the invariant culture, so "8.25" parses the same way under
				// cultures that use a decimal comma.
				font = new Font(family, float.Parse(size, CultureInfo.InvariantCulture), fontStyle);
			}
			catch(Exception)
			{
				// An unknown style name, an unparsable size, or any exception from the Font
				// constructor ends here as 0xDE0123.
				SetLastError(291);
				return false;
			}
			DrawingManager drawingMan = (DrawingManager)synthesisObject;
			if(!drawingMan.AddFont(name, font))
			{
				lastError = drawingMan.LastError;
				return false;
			}
			return true;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xDE0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
