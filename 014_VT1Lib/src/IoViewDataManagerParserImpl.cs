/*
 * Creates a CmdViewDataManager over a named command data manager, publishes it in the document
 * under its key, and then parses the element's children into it. SetDocument must run first,
 * because Parse reads the document. Parse fills the inherited dataMan, vdataMan and util fields
 * before it calls the base parser. This order matters because the inherited bit-digital handlers
 * cast util to VT1ParserUtil and write into vdataMan and dataMan.
 */
using System;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class IoViewDataManagerParserImpl :
        IoMonitorTestViewDataManagerBaseParserImpl, MEXE02CommonLib.IDocumentSetter
    {
        /// <summary>
        /// ドキュメントオブジェクト
        /// </summary>
        protected MEXE02CommonLib.IDocument doc;

        /// <summary>
        /// 構築処理
        /// </summary>
        public IoViewDataManagerParserImpl()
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
        /// <remarks>
        /// XMLファイルを解析し、ViewDataManager関係のオブジェクトを作成し、ViewDataManagerに追加を行います。
        /// </remarks>
        public override bool Parse(System.Xml.XmlElement element)
        {
            //エラーをリセット
            lastError = 0;

            //ビューデータマネージャーのキーを取得
            string key = element.GetAttribute("keyname");

            //データマネージャーのキーを取得
            string dmidx = element.GetAttribute("dataman");

            //どちらかが無い場合はエラー
            if (key.Equals("") || dmidx.Equals(""))
            {
                // The result is 290 + 0x18000000 + 0x00BD0000 = 0x18BD0122.
                SetLastError(290);
                return false;
            }

            //ドキュメントプロパティからデータマネージャーのインスタンスを取得
            dataMan = (CmdDataManagerImpl)doc.GetProperty(dmidx);

            //インスタンスの作成
            vdataMan = new CmdViewDataManager(dataMan);

            //ビューデータマネージャーの追加
            bool result = doc.SetProperty(key, vdataMan);
            // The view manager is registered before any child is parsed, so it stays in the
            // document even when a later child fails.
            if (!result)
            {
                // This carries the document's own error code, not one from this class's range.
                lastError = doc.LastError;
                return result;
            }

            //解析ユーティリティの作成
            util = new VT1ParserUtil(doc);

            // Children such as bitdig and bitdigtest reach the handlers registered by the
            // inherited constructor, which use the util created just above.
            result = base.Parse(element);
            return result;
        }

        /// <summary>
        /// 述語関係のエラーを設定します。
        /// </summary>
        /// <param name="errorCode">ERROR固有コード</param>
        /// <returns>エラーコードを返す</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x00BD0000;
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
