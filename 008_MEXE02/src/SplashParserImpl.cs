/*
 * Parses a "splash" element. Each "resource" child loads another XML file under the root path and
 * parses that file's root with the same handlers. Each "resdef" child passes its language
 * attribute to SplashWindow.ShowSplash.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// SplashParserImpl の概要の説明です。
	/// </summary>
	public class SplashParserImpl : ParserImpl, IApplicationSetter
	{
		protected IApplication app;

		/// <summary>
		/// SplashParserImpl のインスタンスを初期化します。
		/// </summary>
		public SplashParserImpl()
		{
			parseElementTable.Add("resource", new ParseElement(ParseResource));
			parseElementTable.Add("resdef", new ParseElement(ParseResdef));
		}

		public void SetApplication(IApplication app)
		{
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			if(element.Name != "splash")
				return false;

			util = new ParserUtil(app);

			return base.Parse(element);
		}

		protected virtual bool ParseResource(XmlElement element)
		{
			//メモリ上で構成XMLファイルを組み立て
			String path = this.xmlRootPath + "\\" + element.GetAttribute("file");
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.Load(path);
			}
			catch
			{
				SetLastError(288);
				return(false);
			}

			// Calls the base Parse directly, so the included file's root element does not have to
			// be named "splash".
			return base.Parse(doc.DocumentElement);
		}
		protected virtual bool ParseResdef(XmlElement element)
		{
		
			string key = element.GetAttribute("language");
			if(key.Equals(""))
			{
				SetLastError(290);
				return(false);
			}

			//スプラッシュウィンドウ処理
			SplashWindow.ShowSplash(key);
			return(true);
		}

		private int GetLastError(int errorCode)
		{
			return(errorCode + (0x04 * 0x1000000) + (0x3C * 0x10000));
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
