/*
 * Parser for the resource-switching start function. Unlike the other parsers here, it resolves the
 * data manager through an IDocument set by SetDocument rather than gm, so SetDocument has to be
 * called before Parse. After base parsing succeeds, CheckSetLogic enforces that a
 * CmdReadMultiLogic was added.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib 
{
    /// <summary>
    /// リソース切替監視モード開始処理パースクラス(1プロトコル＋1資源切替)
    /// </summary>
    /// <seealso cref="MonitorStartFunctionChangingResourceWithDataReadingImpl"/>
    public class MonitorStartFunctionChangingResourceWithDataReadingParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// ドキュメントのインスタンスのメンバー
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MonitorStartFunctionChangingResourceWithDataReadingParserImpl()
        {
        }

        /// <summary>
        /// ドキュメントのインスタンスを設定メソッド
        /// </summary>
        /// <param name="doc">ドキュメントのインスタンス</param>
        public void SetDocument(MEXE02CommonLib.IDocument doc)
        {
            // Kept for the dataman lookup in Parse and for the utility.
            this.doc = doc;
            // Copies the document's XML root path into the inherited field the base parser uses.
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// パースメソッド
        /// </summary>
        /// <param name="element">パースエレメント</param>
        /// <returns>true：成功、false：失敗</returns>
        public override bool Parse(XmlElement element)
        {
            // 最終エラー情報を初期化
            lastError = 0;

            // dataman属性を参照
            String dataManKey = element.GetAttribute("dataman");
            // 属性チェック
            if (dataManKey.Equals(""))
            {
                // datamanがないかカラのとき、最終エラーを設定しエラーを返す
                SetLastError(290);
                // Missing or empty dataman fails with 290, and no object is created.
                return false;
            }

            // dataman属性をドキュメントから取得
            BasicDataManager dataMan = (BasicDataManager)doc.GetProperty(dataManKey);

            // Created before base.Parse so the child handlers can reach it.
            synthesisObject = new MonitorStartFunctionChangingResourceWithDataReadingImpl(dataMan);                       // 合成オブジェクト生成
            // The utility is built from the document instead of gm.
            util = new ParserUtil(doc);                                                          // パーサユーティリティオブジェクト生成

            // パース登録実行
            bool ret = base.Parse(element);
            // 戻り値の判定
            if (ret == true)
            {
                // 引継条件のチェック
                ret = ((IAddLogic)synthesisObject).CheckSetLogic();
                // For example, 0x1B430320 is copied here when no CmdReadMultiLogic was added.
                if (ret == false)
                {
                    // 失敗した時、エラー情報をパースクラスにコピー
                    lastError = ((ILastError)((IAddLogic)synthesisObject)).LastError;
                }
            }
            // 戻り値を返して終了
            return ret;
        }

        /// <summary>
        /// 合成オブジェクト取得メソッド
        /// </summary>
        /// <returns>クラスのインスタンスを返す</returns>
        public override object GetParseSynsesisObject()
        {
            // null until Parse has created the object.
            return synthesisObject;
        }

        // 最終エラーコードレベル取得メソッド
        private int GetLastError(int errorCode)
        {
            // The prefix is 0x1B440000; 290 becomes 0x1B440122.
            return errorCode + 0x18000000 + 0x03440000;
        }

        // 最終エラーコードレベルのセットメソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
