/*
 * Builds an ExCmdViewDataManager2 with mode support, publishes it in the document and parses the
 * element tree into it. Setup mirrors the IO view parser, with two differences: util is a
 * VT1ParserRegexUtil, and the constructor adds handlers for modelogic, modedata, modedef and
 * bitdigex on top of the inherited ones. The modelogic and modedata handlers register a mode
 * number and then parse a separate XML file through the base parser, while modedef only switches
 * the current mode. ParseLoadLogic is overridden so that a loaded logic object can also be
 * registered as a resource-update logic. All handlers share util, vdataMan, dataMan and lastError,
 * which Parse sets up.
 */
using System;
using System.Xml;

namespace VT1Lib
{
    public class IoexMonitorViewDataManagerParserImpl :
        IoMonitorTestViewDataManagerBaseParserImpl, MEXE02CommonLib.IDocumentSetter
    {
        /// <summary>
        /// ドキュメントオブジェクト
        /// </summary>
        protected MEXE02CommonLib.IDocument doc;

        /// <summary>
        /// 構築処理
        /// </summary>
        public IoexMonitorViewDataManagerParserImpl()
        {
            parseElementTable.Add("modelogic", new MEXE02CommonLib.ParseElement(ParseModeLogic));
            parseElementTable.Add("modedata", new MEXE02CommonLib.ParseElement(ParseModeData));
            parseElementTable.Add("modedef", new MEXE02CommonLib.ParseElement(ParseModedef));

            // The bitdigex handler needs util to be a VT1ParserRegexUtil, which Parse assigns.
            parseElementTable.Add("bitdigex", new MEXE02CommonLib.ParseElement(ParseBitDigEx));
        }

        /// <summary>ド
        /// キュメントのセットを行います。このインスタンスを生成後、。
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
        public override bool Parse(XmlElement element)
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
                // The result is 290 + 0x18000000 + 0x014B0000 = 0x194B0122.
                SetLastError(290);
                return false;
            }

            //ドキュメントプロパティからデータマネージャーのインスタンスを取得
            dataMan = (CmdDataManagerImpl)doc.GetProperty(dmidx);

            //インスタンスの作成
            vdataMan = new ExCmdViewDataManager2(dataMan);

            //ビューデータマネージャーの追加
            bool result = doc.SetProperty(key, vdataMan);
            // The manager is registered before children are parsed, so it remains in the document
            // if a later child fails. A false result passes on the document's error code.
            if (!result)
            {
                lastError = doc.LastError;
                return result;
            }

            //解析ユーティリティの作成
            util = new VT1ParserRegexUtil(doc);

            result = base.Parse(element);
            return result;
        }

        /// <summary>
        /// LoadLogic要素の解析を行います。
        /// </summary>
        /// <param name="element">LoadLogic要素</param>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功
        /// </returns>
        protected override bool ParseLoadLogic(XmlElement element)
        {
            //キーを取得
            string key = element.GetAttribute("keyname");

            // A missing or empty keyname fails with 0x194B0122 before any logic is loaded.
            if (key.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            //オブジェクトを生成
            object obj = util.LoadLogic(element);
            // A null object means the util could not create the logic, and the util's error code
            // is kept.
            if (obj == null)
            {
                lastError = util.LastError;
                return false;
            }

            //IUpdateLogicサポート処理
            if (obj is MEXE02CommonLib.IUpdateLogic)
            {
                // These checks are independent, so an object that implements several of the
                // interfaces is registered under the same key in each matching role.
                vdataMan.AddUpdateLogic(key, (MEXE02CommonLib.IUpdateLogic)obj);
            }
            //IInitializeLogicサポート処理
            if (obj is MEXE02CommonLib.IInitializeLogic)
            {
                vdataMan.AddInitializeLogic(key, (MEXE02CommonLib.IInitializeLogic)obj);
            }
            //IUpdateResourceLogicサポート処理
            if (obj is MEXE02CommonLib.IUpdateResourceLogic)
            {
                ((ExCmdViewDataManager2)vdataMan).AddUpdateResourceLogic(key, (MEXE02CommonLib.IUpdateResourceLogic)obj);
            }

            // An object that implements none of the three interfaces is still accepted, but it is
            // not registered anywhere.
            return true;
        }

        /// <summary>
        /// モードロジック要素の解析を行います。
        /// </summary>
        /// <param name="element">モードデータ要素</param>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功
        /// </returns>
        protected virtual bool ParseModeLogic(XmlElement element)
        {
            //モードを取得
            int mode = util.GetAttrAsInt(element, "mode");
            // The handler stops here only if util.LastError is non-zero after reading the mode
            // attribute; in that case the mode is not added.
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }

            //モードの追加
            ((ExCmdViewDataManager2)vdataMan).AddMode(mode);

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
                // A missing file or malformed XML gives 288 + 0x194B0000 = 0x194B0120. By this
                // point, the mode has already been added to the view manager.
                SetLastError(288);
                return false;
            }
            // Unlike ParseModeData, this method does not check the root name.
            XmlElement elementSub = doc.DocumentElement;

            // The whole file root goes to the base parser, so each element in it is handled like
            // an element in the original tree.
            return base.Parse(elementSub);
        }

        /// <summary>
        /// モードデータ要素の解析を行います。
        /// </summary>
        /// <param name="element">モードデータ要素</param>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功
        /// </returns>
        protected virtual bool ParseModeData(XmlElement element)
        {
            //モードを取得
            int mode = util.GetAttrAsInt(element, "mode");
            // As in ParseModeLogic, a non-zero util error stops the handler before AddMode is
            // called.
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }

            //モードの追加
            ((ExCmdViewDataManager)vdataMan).AddMode(mode);

            //解析対象のオブジェクトを取得
            string filename = xmlRootPath + "\\" + element.GetAttribute("file");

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
                // Load failure gives 0x194B0120, after the mode has already been added.
                SetLastError(288);
                return false;
            }
            XmlElement elementSub = doc.DocumentElement;

            //XMLのルートがチェック
            if (elementSub.LocalName != "data")
            {
                // LocalName ignores any prefix, so a root written as x:data passes just as data
                // does. Any other root gives 289 + 0x194B0000 = 0x194B0121.
                SetLastError(289);
                return false;
            }

            // Only a root named data reaches the base parser, which then handles its children.
            return base.Parse(elementSub);
        }

        /// <summary>
        /// モード定義要素の解析を行います。
        /// </summary>
        /// <param name="element">モードデータ要素</param>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功
        /// </returns>
        protected virtual bool ParseModedef(XmlElement element)
        {
            //モードを取得
            string strmode = element.GetAttribute("mode");
            // The attribute is read as a string here, not through util.GetAttrAsInt, so an empty
            // mode gets this class's code 290 (0x194B0122).
            if (strmode.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            //モードを変更するだけ
            try
            {
                // Convert.ToInt32 throws FormatException for text such as "abc" and
                // OverflowException for values beyond Int32, such as 3000000000. Both exceptions
                // land in the catch below.
                int mode = Convert.ToInt32(strmode);

                // If ChangeMode returns false, the view manager's error code is kept. If
                // ChangeMode throws an exception, it is also caught below and reported as 864.
                bool result = ((ExCmdViewDataManager)vdataMan).ChangeMode(mode);
                if (!result)
                {
                    lastError = vdataMan.LastError;
                }

                return result;
            }
            catch
            {
                // The result is 864 (0x360) + 0x18000000 + 0x014B0000 = 0x194B0360.
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// ビットデジタルモニタ要素の解析を行います。
        /// </summary>
        /// <param name="element">ビットデジタルモニタ要素</param>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功
        /// </returns>
        protected virtual bool ParseBitDigEx(XmlElement element)
        {
            // The cast needs the VT1ParserRegexUtil that Parse created. On failure, the util's
            // error code is kept.
            if (!((VT1ParserRegexUtil)util).ParseBitDigEx(element, vdataMan, dataMan))
            {
                lastError = util.LastError;
                return false;
            }
            // As with the inherited bit-digital handlers, the util's synthesis object is kept, and
            // the element goes to the base parser afterwards.
            synthesisObject = ((VT1ParserRegexUtil)util).SynthesisObject;

            return base.Parse(element);
        }

        /// <summary>
        /// 述語関係のエラーを設定します。
        /// </summary>
        /// <param name="errorCode">ERROR固有コード</param>
        /// <returns>エラーコードを返す</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x014B0000;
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
