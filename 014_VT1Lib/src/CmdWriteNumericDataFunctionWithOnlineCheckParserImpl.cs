/*
 * Builds a CmdWriteNumericDataFunctionWithOnlineCheckImpl from a configuration element. Parse
 * requires the dataman and onlinemodeman attributes and looks up the online mode manager in the
 * document. It passes that manager, the document and the data manager name to the new function
 * object. The base parser then processes the element, and the result stands only if the object's
 * CheckSetLogic passes. SetDocument must run first, since Parse reads properties from the stored
 * document.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// オンライン状態にある場合のみ、数値データを書き込む処理情報の設定情報を解析するクラスです。
    /// </summary>
    public class CmdWriteNumericDataFunctionWithOnlineCheckParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CmdWriteNumericDataFunctionWithOnlineCheckParserImpl()
        {
        }
        #endregion

        #region IDocumentSetter メンバ
        /// <summary>
        /// ドキュメントを登録します。
        /// </summary>
        /// <param name="doc">ドキュメントエンティティ</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }
        #endregion

        #region Parse メソッド
        /// <summary>
        /// 設定情報を解析します。
        /// </summary>
        /// <param name="element">解析対象エレメント</param>
        /// <returns>解析に成功したらTrueを返します。</returns>
        public override bool Parse(XmlElement element)
        {
            string dataMan = element.GetAttribute("dataman");
            string modeManName = element.GetAttribute("onlinemodeman");
            // Both names are required. A missing attribute reads as an empty string and fails with
            // 290.
            if (dataMan.Equals("") || modeManName.Equals(""))
            {
                this.SetLastError(290);
                return false;
            }
            this.lastError = 0;
            object sqlMan = doc.GetProperty(modeManName);
            // An absent property is null and also fails the is test, so both cases give 393.
            if (sqlMan is IOnlineModeManager == false)
            {
                this.SetLastError(393);
                return false;
            }

            // The is check above guarantees that this cast succeeds.
            this.synthesisObject = new CmdWriteNumericDataFunctionWithOnlineCheckImpl((IOnlineModeManager)sqlMan, this.doc, dataMan);
            this.util = new ParserUtil(this.doc);
            // A failed base parse skips CheckSetLogic and keeps the base's error.
            bool sts = base.Parse(element);
            if (sts == true)
            {
                sts = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (sts == false)
                {
                    this.lastError = ((ILastError)(IFunction)synthesisObject).LastError;
                }
            }
            return sts;
        }
        #endregion

        #region GetParseSynsesisObject メソッド
        /// <summary>
        /// 設定したObjectを返します。
        /// </summary>
        /// <returns>成功した場合はシンセシスオブジェクト 失敗した場合は NULL</returns>
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }
        #endregion

        #region エラー処理
        /// <summary>
        /// エラーコードに、自クラスのID情報を付加したエラーコードを算出します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>自クラスのID情報を付加したエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Example: 806 << 16 is 0x03260000, so code 393 becomes 0x1B260189.
            return errorCode + 0x18000000 + (806 << 16);
        }
        /// <summary>
        /// エラーを設定します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
        #endregion
    }
}
