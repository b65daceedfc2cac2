/*
 * Creates a fresh EditInitializeLogic on each Parse and exposes it through GetParseSynsesisObject
 * without registering it anywhere; before the first Parse that call returns null. SetDocument must
 * be called first, because the logic's constructor reads DataManager from doc.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class EditInitializeLogicParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc;
		protected EditInitializeLogic initLgc;

        public EditInitializeLogicParserImpl()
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

            // 生成
            this.initLgc = new EditInitializeLogic(doc);

            // ParseUtil初期化
            this.util = new ParserUtil(doc);

            // 子の処理を追加
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return this.initLgc;
        }



		private int GetLastError(int errorCode)
		{
			return errorCode + (int)0x18000000 + 0xB60000;
		}


		#region エラー管理
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
