/*
 * Turns one XML element into a system search logic held by the application and points it at a
 * series' axes. SetApplication must run before Parse, because Parse does every lookup and
 * registration through app. Parse either reuses the logic already registered under keyname, or
 * builds, registers and configures a new one from the element's children through the base parser.
 * Either path then ends by giving the logic the axis item list of the series named by seriesname.
 * Failures leave a code from this class's range in lastError and return false.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class AppSystemSearchLogicParserImpl : SystemSearchLogicParserImpl,
        IApplicationSetter
    {
        protected IApplication app;

        public AppSystemSearchLogicParserImpl(){}

        public void SetApplication(IApplication app)
        {
            this.app = app;
            xmlRootPath = app.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // 属性keynameチェック
            string keyName = element.GetAttribute("keyname");

            // 属性protmanチェック
            string prtMan = element.GetAttribute("protman");

            // 属性seriesnameチェック
            string serName = element.GetAttribute("seriesname");

            // 属性keyname,protman,seriesname値存在チェック
            if (keyName.Equals("") || prtMan.Equals("") || serName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // システム検索ロジック作成
            synthesisObject = (SystemSearchLogicImpl)app.GetSystemSearchLogic(keyName);

            // A logic already registered under keyname is reused as it is: its protocol manager
            // and children are not parsed again, and only its axis list is replaced below.
            if (synthesisObject == null)
            {
                // プロトコル管理クラス・インスタンスの生成
                protMan = app.GetProtocolManager(prtMan);
                if (protMan == null)
                {
                    SetLastError(290);
                    return false;
                }

                // Registration happens before the children are parsed, so a later child failure
                // still leaves this logic registered under keyname.
                synthesisObject =
                    new SystemSearchLogicImpl(prtMan, protMan);

                // 属性keynameでシステム検索ロジックのインスタンスを登録
                if (!app.AddSystemSearchLogic(keyName, (ISystemSearchLogic)synthesisObject))
                {
                    // プロジェクトに登録できなかった場合
                    SetLastError(290);
                    return false;
                }

                // XMLパーサ補助クラスを生成する
                util = new VT1ParserUtil(app);

                // システム検索ロジックの設定処理
                if (!base.Parse(element))
                {
                    return false;
                }
            }

            // 軸リストの設定処理
            ISeries iSynObj3 = app.GetSeries(serName);
            // This runs for both new and reused logic; a missing series fails with 290 even after
            // a new logic was already registered.
            if (iSynObj3 == null)
            {
                this.SetLastError(290);
                return false;
            }
            ((ISystemSearchLogic)synthesisObject).SetSearchAxisList(iSynObj3.GetAxisItemList());

            return true;
        }

        //*************************************************************************
        //    機　能： ドキュメント固有のエラーコードを返す
        //    引　数： int        errorCode   ：エラーコード
        //    戻り値： エラーコード
        //*************************************************************************
        private int GetLastError(int errorCode)
        {
            // Adds a fixed base and this class's offset to the local code, e.g. 290 becomes 290 +
            // 402653184 + 393216 = 403046690.
            return errorCode + 402653184 + 393216;
        }
        //*************************************************************************
        //    機　能： 最終エラーへの設定
        //    引　数： int        errorCode   ：エラーコード
        //    戻り値： 無し
        //*************************************************************************
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
