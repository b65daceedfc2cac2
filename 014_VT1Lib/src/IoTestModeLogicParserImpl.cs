/*
 * Builds an IoTestModeLogic from XML and ties it to the document's protocol manager. SetDocument
 * must run first: it caches the document, reads the ProtocolManager property and records the XML
 * root path, and Parse and its handlers use all three. Parse checks the element, creates a fresh
 * logic object and a VT1ParserUtil, and then lets the base class handle the children: a data
 * element goes to ParseData and a generalcommand element goes to ParseGeneralCommand. ParseData
 * loads a separate file and feeds that file's root back through the base parser, so general
 * commands may also come from that file. Errors end up in lastError, either from this class's
 * range or copied from the util.
 */
using System;
using System.Xml;

namespace VT1Lib
{
    public class IoTestModeLogicParserImpl :
        MEXE02CommonLib.ParserImpl, MEXE02CommonLib.IDocumentSetter
    {
        /// <summary>
        /// ドキュメントオブジェクト
        /// </summary>
        protected MEXE02CommonLib.IDocument doc;

        /// <summary>
        /// プロトコルマネージャーオブジェクト
        /// </summary>
        protected MEXE02CommonLib.IProtocolManager protMan;

        /// <summary>
        /// IOテストモードロジック
        /// </summary>
        protected IoTestModeLogic ioTestModeLgc;

        /// <summary>
        /// 解析ユーティリティ
        /// </summary>
        protected VT1ParserUtil vt1Util;

        /// <summary>
        /// 構築処理
        /// </summary>
        public IoTestModeLogicParserImpl()
        {
             //XMLファイルの解析メソッドエントリを宣言する
            parseElementTable.Add("data", new MEXE02CommonLib.ParseElement(ParseData));
            parseElementTable.Add("generalcommand", new MEXE02CommonLib.ParseElement(ParseGeneralCommand));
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
            //プロトコルマネージャーの保持
            protMan = (MEXE02CommonLib.IProtocolManager)doc.GetProperty("ProtocolManager");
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

            // Only the presence of keyname is checked; its value is not stored or used here.
            // GetAttribute returns an empty string for a missing attribute, so a missing keyname
            // fails the same way as keyname="".
            if (element.GetAttribute("keyname").Equals(""))
            {
                // The result is 290 + 0x18000000 + 0x00BA0000 = 0x18BA0122.
                SetLastError(290);
                return false;
            }

            //IOテストモードロジックの生成
            ioTestModeLgc = new IoTestModeLogic(protMan);

            //解析ユーティリティインスタンスの作成
            vt1Util = new VT1ParserUtil(doc);
            // One instance is held twice: util serves the base parser, and vt1Util keeps the VT1
            // type that ParseGeneralCommand needs.
            util = (MEXE02CommonLib.ParserUtil)vt1Util;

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
            // Returns the object created by the last Parse that passed the keyname check, even
            // when later child parsing failed. Before any such Parse, it is null.
            return ioTestModeLgc;
        }

        /// <summary>
        /// Data要素の解析を行います。
        /// </summary>
        /// <param name="element">Data要素</param>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功
        /// </returns>
        protected virtual bool ParseData(XmlElement element)
        {
            //解析対象のオブジェクトを取得
            string filename = xmlRootPath + "\\" + element.GetAttribute("file");

            // This local XmlDocument hides the doc field for the rest of the method.
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities that the file
            // refers to.
            doc.XmlResolver = null;
            try
            {
                doc.Load(filename);
            }
            catch
            {
                // A missing file or malformed XML gives 288 + 0x18BA0000 = 0x18BA0120. A missing
                // file attribute leaves only the root path with a trailing backslash, which also
                // fails here.
                SetLastError(288);
                return false;
            }

            //XMLのルートがチェック
            if (doc.DocumentElement.Name != "iotestmodelgcdata")
            {
                // Name includes any namespace prefix and is compared case-sensitively, so only an
                // unprefixed iotestmodelgcdata root passes. Any other root gives 0x18BA0121.
                SetLastError(289);
                return false;
            }

            // The loaded root goes through the base parser, so its children are handled through
            // the same handler table as the original element.
            return base.Parse(doc.DocumentElement);
        }

        /// <summary>
        /// GeneralCommand要素の解析を行います。
        /// </summary>
        /// <param name="element">GeneralCommand要素</param>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功
        /// </returns>
        protected virtual bool ParseGeneralCommand(XmlElement element)
        {
            try
            {
                bool ret = vt1Util.ParseGeneralCommand(element, protMan);
                if (!ret)
                {
                    // A false result keeps the util's own error code, not one from this class's
                    // range.
                    lastError = vt1Util.LastError;
                }

                return ret;
            }
            catch
            {
                // Any exception from the util ends here with 0x18BA0122, the same code that a
                // missing keyname produces in Parse.
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// 述語関係のエラーを設定します。
        /// </summary>
        /// <param name="errorCode">ERROR固有コード</param>
        /// <returns>エラーコードを返す</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x00BA0000;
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
