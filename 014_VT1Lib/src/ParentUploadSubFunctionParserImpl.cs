using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
    /// 親機アップロード用サブファンクションクラスパーサー実装クラス．<br/>
    /// </summary>
    /// <remarks>
    /// XML要素を解析して親機アップロード用サブファンクションクラスのインスタンスを生成する．<br/>
	/// </remarks>	
	public class ParentUploadSubFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		/// <summary>
		/// ドキュメント
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// ドキュメントをセットする
		/// </summary>
		/// <param name="doc">ドキュメント</param>
		public virtual void SetDocument(IDocument doc)
		{
            this.doc = doc;
            // SetDocument must be called before Parse, because Parse passes doc to the new
            // sub-function and to the utility.
            this.xmlRootPath = doc.XmlRootPath;
		}

		#region IParser メンバ

		/// <summary>
		/// パース結果の構成オブジェクトを返す．
		/// </summary>
		/// <returns>構成オブジェクト</returns>
		public override Object GetParseSynsesisObject()
		{
            return this.synthesisObject;
		}

		/// <summary>
		/// パースを行う
		/// </summary>
		/// <param name="element">親XmlElement</param>
		/// <returns>結果</returns>
		public override Boolean Parse(XmlElement element)
		{
			this.lastError = 0;

			// A new instance is made on each parse, so the children are always added to a fresh
			// object.
			this.synthesisObject = new ParentUploadSubFunctionImpl(doc);
            
			this.util = new ParserUtil(doc);

			// No required-logic check runs after parsing, because CheckSetLogic always returns
			// true for this type.
			return base.Parse(element);
		}
        #endregion
        /// <summary>
        /// ラストエラーをセットする
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #region private method
        /// <summary>
        /// ラストエラーを取得する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + (int)VT1Lib.ErrorKind.VT1_PARSER +
                                (int)VT1Lib.ErrorKind.PARENTUPLOAD_SUBFUNC;
        }
        #endregion
	}
}
