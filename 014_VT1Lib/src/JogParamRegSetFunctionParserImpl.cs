using System;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// Parser that builds a JogParamRegSetFunctionImpl bound to the view manager named in the
    /// "viewman" attribute.
    /// </summary>
    public class JogParamRegSetFunctionParserImpl : MEXE02CommonLib.ParserImpl, MEXE02CommonLib.IDocumentSetter
    {
        /// <summary>
        /// ドキュメントオブジェクト
        /// </summary>
        protected MEXE02CommonLib.IDocument doc;

        /// <summary>
        /// Despite its name, this field holds the jog parameter set function that Parse creates.
        /// </summary>
        protected JogParamRegSetFunctionImpl getIdDataFunc;

        /// <summary>
        /// 構築処理
        /// </summary>
        public JogParamRegSetFunctionParserImpl()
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
            //エラーをリセット
            lastError = 0;

            //ビュードキュメントのキーを取得
            string viewManKey = element.GetAttribute("viewman");

            //無い場合はエラー
            if (viewManKey.Equals(""))
            {
                // A missing "viewman" attribute gives error 290, which becomes 0x18D80122.
                SetLastError(290);
                return false;
            }

            //セットファンクションロジックの生成（ビューはこの関数のデータマネージャより後に作られるため、実行時に取得する）
            getIdDataFunc = new JogParamRegSetFunctionImpl(doc, viewManKey);

            //解析ユーティリティインスタンスの作成
            util = new MEXE02CommonLib.ParserUtil(doc);

            // The function object is created before the child elements are parsed. It is returned
            // by GetParseSynsesisObject even if this call fails.
            return base.Parse(element);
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
            // This is null until Parse has got past the "viewman" check.
            return getIdDataFunc;
        }

        /// <summary>
        /// 述語関係のエラーを設定します。
        /// </summary>
        /// <param name="errorCode">ERROR固有コード</param>
        /// <returns>エラーコードを返す</returns>
        private int GetLastError(int errorCode)
        {
            // Example: 290 becomes 0x18D80122.
            return errorCode + 0x18000000 + 0x00D80000;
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
