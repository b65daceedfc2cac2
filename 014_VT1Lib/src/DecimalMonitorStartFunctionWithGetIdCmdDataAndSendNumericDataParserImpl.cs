/*
 * Parses the element that configures
 * DecimalMonitorStartFunctionWithGetIdCmdDataAndSendNumericDataImpl. SetDocument must be called
 * first: it stores the document and its XML root path. Parse then uses that document to resolve
 * the dataman attribute to a BasicDataManager and to build the ParserUtil. The base parse hands
 * the child logics to the new function, and a successful parse is confirmed by the function's
 * CheckSetLogic, whose error is copied on failure.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 小数点表示コマンド取得処理＋IDコマンド発行＋cmdコマンド発行処理＋数値入力コマンド発行＋モニター開始パーサ実装クラス
    /// </summary>
    public class DecimalMonitorStartFunctionWithGetIdCmdDataAndSendNumericDataParserImpl :
        Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        //--------------------------------------------------
        // コンストラクタ
        //--------------------------------------------------
        public DecimalMonitorStartFunctionWithGetIdCmdDataAndSendNumericDataParserImpl()
            : base()
        {
        }

        //--------------------------------------------------
        // IDocumentSetter(SetDocumet)の実装
        //--------------------------------------------------
        public void SetDocument(IDocument doc)
        {
            // The root path is copied into the base parser's xmlRootPath in the same call, so the
            // document and the path always come from one source.
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        //--------------------------------------------------
        // IParser2I(IParser2)の実装
        //--------------------------------------------------

        /// <summary>
        /// 解析用メソッド
        /// </summary>
        /// <param name="element">解析対象ノード</param>
        /// <returns>成功時 true</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // 属性名の取得
            string dataMan = element.GetAttribute(Xml.dataman);

            // 属性が存在しない場合
            if (dataMan.Equals(""))
            {
                SetLastError((int)ErrorCode.NOT_SET_ESSENTIAL_XMLINFORMATION);
                return false;
            }

            // The cast throws InvalidCastException if the property is of another type. The
            // function's constructor reads ViewManager from this manager.
            BasicDataManager man = (BasicDataManager)doc.GetProperty(dataMan);
            //IFunction取得
            synthesisObject = new DecimalMonitorStartFunctionWithGetIdCmdDataAndSendNumericDataImpl(man);
            //文字列処理補助クラスにドキュメントを設定
            util = new ParserUtil(doc);

            // タグの解析を開始する
            bool bRet = base.Parse(element);
            if (bRet)
            {
                // ファンクション設定チェック
                bRet = ((IFunction)synthesisObject).CheckSetLogic();
                if (!bRet)
                {
                    lastError = ((IFunction)synthesisObject).LastError;
                }
            }
            return bRet;
        }

        //--------------------------------------------------
        // Parser2Implの実装
        //--------------------------------------------------
        /// <summary>
        /// パースで生成した合成オブジェクトの取得
        /// </summary>
        /// <returns>合成オブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// Adds the raw code to the library unit value and a fixed offset that differs from the
        /// function class's offset.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode
                + (int)StructUnit.Unit.VT1LIB
                + 0x33E0000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

    }
}
