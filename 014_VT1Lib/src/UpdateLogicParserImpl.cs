/*
 * Builds an empty UpdateLogic from an XML element and hands the rest of the parsing to the
 * Parser2Impl base. SetDocument has to run before Parse, because Parse creates a ParserUtil from
 * the stored document and SetDocument also copies the document's XmlRootPath into the base.
 */
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// 画面データ変更時の更新ロジッククラスのXMLパーサです
	/// </summary>
	public class UpdateLogicParserImpl : Parser2Impl, IDocumentSetter
	{
        protected IDocument doc;

        /// <summary>
        /// documentオブジェクトを設定する
        /// </summary>
        /// <param name="doc">XMLデータファイルパーサオブジェクト</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
		/// オブジェクトを生成する
		/// </summary>
		/// <param name="element">XmlNode</param>
		/// <returns>オブジェクト</returns>
		public override bool Parse(XmlElement element)
		{
			// Each call replaces any object built by an earlier parse with a fresh UpdateLogic.
			this.lastError = 0;
			this.synthesisObject = new UpdateLogic();
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		/// <summary>
		/// オブジェクトを生成する
		/// </summary>
		/// <returns>オブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

        #region LastError関連

        private int GetLastError(int errorCode)
        {
            // For example, 1 becomes 1 + 402653184 + 9109504 = 411762689.
            return (errorCode + 402653184 + 9109504);
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
