/*
 * Parses an editres element into an EditResourceManagerImpl, registers it in the document under
 * keyname, then hands the element to the base parser with a ParserUtil on the same document. A
 * wrong element name and a missing keyname both give 0x184B0121, and a failed registration returns
 * the document's own code. SetDocument must run first, because Parse reads doc.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class EditResourceManagerParserImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument doc;
		protected DataManager dataMan;
		protected EditResourceManagerImpl editResourceMan;

		public EditResourceManagerParserImpl()
		{
		}


		// IDocumentSetter

		// パーサ実装内で利用
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			base.xmlRootPath = doc.XmlRootPath;
		}

		// ParserImpl

		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			#region searchword属性の管理
			if (element.Name != "editres")
			{
				SetLastError(0x121);
				return false;
			}

			string keyname = element.GetAttribute("keyname");

			if (keyname.Equals(""))
			{
				SetLastError(0x121);
				return false;
			}

			#endregion

			this.dataMan = (DataManager)doc.GetProperty("DataManager");
			// A new manager is made on every Parse, and GetParseSynsesisObject returns the latest
			// one.
			this.editResourceMan = new EditResourceManagerImpl(doc);

			// 登録
			bool ret = doc.SetProperty(keyname, this.editResourceMan);
			if (!ret)
			{
				lastError = ((ILastError)doc).LastError;
				return ret;
			}
			
			// ParseUtil初期化
			this.util = new ParserUtil(doc);

			// 子の処理を追加
			ret = base.Parse(element);

			return ret;
		}

		public override object GetParseSynsesisObject()
		{
			return this.editResourceMan;
		}


		private int GetLastError(int errorCode)
		{
			return errorCode + (int)0x18000000 + 0x4B0000;
		}


		#region エラー管理
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

		#endregion
	}


}
