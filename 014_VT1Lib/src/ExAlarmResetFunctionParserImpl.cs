/*
 * Parses a function element that names a command data manager. Both keyname and dataman are
 * required, otherwise 0x184D0122. The object stored in the document under the dataman name is cast
 * to CmdDataManagerImpl and wrapped in a new ExAlarmResetFunctionImpl. After the children are
 * parsed, CheckSetLogic decides the result. The function is returned through
 * GetParseSynsesisObject rather than registered here.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class ExAlarmResetFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;

		public ExAlarmResetFunctionParserImpl()
		{
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			base.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			// keyname取得
			string keyname = element.GetAttribute("keyname");
			string dataMan = element.GetAttribute("dataman");

			if (keyname.Equals("") || dataMan.Equals(""))
			{
				SetLastError(0x122);
				return false;
			}

			CmdDataManagerImpl dataMan2 = (CmdDataManagerImpl)doc.GetProperty(dataMan);

			// 生成
			this.synthesisObject = new ExAlarmResetFunctionImpl(dataMan2);

			// ParseUtil初期化
			this.util = new ParserUtil(doc);

			// 子の処理を追加
			bool ret = base.Parse(element);


			// check関数
			if (ret)
			{
				// チェック関数追加 DrawViewsImplの中にやらせる
				ret = ((ExAlarmResetFunctionImpl)(IFunction)synthesisObject).CheckSetLogic();
				if (!ret)
				{
					lastError = ((ILastError)synthesisObject).LastError;
				}
			}

			return ret;
		}

		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}


		private int GetLastError(int errorCode)
		{
			return errorCode + (int)0x18000000 + 0x4D0000;
		}


		#region エラー管理
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
