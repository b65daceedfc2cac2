/*
 * Parses a positioning function definition. Parse requires a keyname attribute, creates a
 * PositioningDriveFunctionImpl around the document's ProtocolManager, and lets base.Parse fill it
 * in. It then has the function check its own logic setup. SetDocument must run first, because
 * Parse reads the document and its XML root path.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 位置決め画面の機能パーサー実装クラスです。
    /// </summary>
    public class PositioningDriveFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// ドキュメントオブジェクトです。
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// 各種コンストラクタです。
        /// </summary>
        public PositioningDriveFunctionParserImpl() : base()
        {
        }

        /// <summary>
        /// ドキュメントオブジェクトをセットします。
        /// </summary>
        /// <param name="doc">ドキュメントオブジェクトです。</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// パース処理を実行します。
        /// </summary>
        /// <param name="element">起動関数のドキュメントエレメントです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            if (element.GetAttribute("keyname").Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // The protocol manager is looked up by a fixed property name and cast. The new
            // function becomes synthesisObject, which GetParseSynsesisObject returns.
            IProtocolManager            pMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
            this.synthesisObject = new PositioningDriveFunctionImpl(pMan);
            util = new ParserUtil(doc);

            bool b = base.Parse(element);
            
            if (b)
            {
                // Even after a successful base.Parse, the result is false unless CheckSetLogic
                // accepts the logic attached during parsing. In that case the function's error
                // code replaces lastError.
                b = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
                if (! b)
                {
                    this.lastError = ((ILastError)(IFunction)synthesisObject).LastError;
                }
            }
            return b;
        }

        /// <summary>
        /// パース処理を実行した際に生成された合成をした返します。
        /// </summary>
        /// <returns>生成されたインスタンスです。</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// 引数で指定されたエラー番号をエラーテーブルで定義された10進数のエラー検出値に変換します。
        /// </summary>
        /// <param name="errorCode">エラー番号です。</param>
        /// <returns>10進数のエラー検出値です。</returns>
        private int GetLastError(int errorCode)
        {
            // For example, 290 becomes 290 + 402653184 + 14483456 = 417136930.
            return errorCode + 402653184 + 14483456;
        }

        /// <summary>
        /// 引数で指定されたエラー番号をエラーテーブルで定義された10進数のエラー検出値に変換して格納します。
        /// </summary>
        /// <param name="errorCode">エラー番号です。</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
