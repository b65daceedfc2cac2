/*
 * Builds an IoTestStopFunctionImpl bound to a data manager named in the XML, and rejects it unless
 * its required logic was supplied. SetDocument must be called before Parse. Parse reads the data
 * manager from the document, creates the function as synthesisObject and lets the base parser
 * process the element. After a successful base parse, Parse asks the function to validate its own
 * logic. As a result, a stop function that never received an IoTestModeLogic through AddLogic
 * fails at parse time instead of later.
 */
using System;
using System.Xml;

namespace VT1Lib
{
    public class IoTestStopFunctionParserImpl : MEXE02CommonLib.Parser2Impl, MEXE02CommonLib.IDocumentSetter
    {
        /// <summary>
        /// ドキュメントオブジェクト
        /// </summary>
        protected MEXE02CommonLib.IDocument doc;

        /// <summary>
        /// 構築処理
        /// </summary>
        public IoTestStopFunctionParserImpl()
        {
        }

        /// <summary>
        /// ドキュメントのセットを行います。このインスタンスを生成後、。
        /// 他の公開インターフェースを使う前に必ず呼び出して下さい。
        /// </summary>
        /// <param name="doc">ドキュメントオブジェクト</param>
        /// <remarks>
        /// このメソッドが不要なパーサーの場合、本メソッドの実態は実装されません。
        /// </remarks>
        public void SetDocument(MEXE02CommonLib.IDocument doc)
        {
            //ドキュメントの保持
            this.doc = doc;
            //拡張子やファイル構成の変更をした場合のために、
            //XMLファイルの存在するルートパスを保持しておく。
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// 解析を行います。
        /// </summary>
        /// <param name="element">解析を行うXMLエレメント</param>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功。
        /// </returns>
        public override bool Parse(XmlElement element)
        {
            //エラーのクリア
            lastError = 0;

            //キー名の取得
            string keyName = element.GetAttribute("keyname");

            //データマネージャー名の取得
            string dmidx = element.GetAttribute("dataman");

            // Both keyname and dataman are required; keyname is only checked, not stored.
            if (keyName.Equals("") || dmidx.Equals(""))
            {
                // The result is 290 + 0x18000000 + 0x00BC0000 = 0x18BC0122.
                SetLastError(290);
                return false;
            }

            //データマネージャーのインスタンスを取得
            MEXE02CommonLib.BasicDataManager dataMan =
                (MEXE02CommonLib.BasicDataManager)doc.GetProperty(dmidx);

            //インスタンスの作成
            synthesisObject = new IoTestStopFunctionImpl(dataMan);

            //解析ユーティリティインスタンスの作成
            util = new MEXE02CommonLib.ParserUtil(doc);

            //結果を取得(ここで基底クラスのParse()メソッドをコール)
            bool result = base.Parse(element);
            // The logic check runs only when the base parse succeeded, so an earlier parse error
            // is not overwritten.
            if (result)
            {
                // For IoTestStopFunctionImpl, this check fails with code 800 when no
                // IoTestModeLogic was added. That gives 800 + 0x18000000 + 0x00BB0000 =
                // 0x18BB0320.
                result = ((MEXE02CommonLib.IFunction)synthesisObject).CheckSetLogic();
                if (!result)
                {
                    // The function's error code replaces this parser's, so the reported code is in
                    // the 0x18BB range, not 0x18BC.
                    lastError = ((MEXE02CommonLib.IFunction)synthesisObject).LastError;
                }
            }

            return result;
        }

        /// <summary>
        /// 生成されたオブジェクトを返します。
        /// </summary>
        /// <returns>構文解析要素によって生成されたオブジェクト</returns>
        /// <remarks>
        /// このメソッドは処理が成功でも何も生成されていない場合などがあるので、
        /// 必ず動作処理の結果を確認した後に使用して下さい。
        /// </remarks>
        public override object GetParseSynsesisObject()
        {
            // Returns the function created by Parse, even when the logic check failed.
            return synthesisObject;
        }

        /// <summary>
        /// 述語関係のエラーを設定します。
        /// </summary>
        /// <param name="errorCode">ERROR固有コード</param>
        /// <returns>エラーコードを返す</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x00BC0000;
        }

        /// <summary>
        /// 述語関係のエラーを設定します。
        /// </summary>
        /// <param name="errorCode">ERROR固有コード</param>
        /// <returns>エラーコードを返す</returns>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
