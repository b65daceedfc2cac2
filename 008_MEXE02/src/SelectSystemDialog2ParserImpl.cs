/*
 * Parses a selectsystemdialog XML element into a SelectSystemDialog2 logic object, registers it
 * with an application function under a key, and applies per-tab colors read from tabclr child
 * elements. SetApplication must be called before Parse, because Parse builds the dialog and looks
 * up the function through app. ParseTabColor is registered in the inherited parseElementTable
 * under "tabclr". It fills tabColorList, which Parse hands to the dialog after base.Parse returns.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Xml;
using System.Drawing;

using MEXE02CommonLib;

namespace MEXE02 {
    #region ◆IParserインターフェース 追加
    /// ***************************************************************************************
    /// <summary>
    /// SelectSystemDialog2ParserImplパーサクラスインターフェース
    /// </summary>
    /// ***************************************************************************************
    #endregion ◆IParserインターフェース 追加
    public class SelectSystemDialog2ParserImpl : Parser3Impl, IApplicationSetter {
        protected IApplication app = null;
        /// <summary>
        /// Maps a tab page key name to its color. A later tabclr with the same keyname overwrites
        /// an earlier one.
        /// </summary>
        private Dictionary<string, Color> tabColorList = new Dictionary<string, Color>();

        #region ◆コンストラクタ
        /// ***************************************************************************************
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// ***************************************************************************************
        #endregion ◆コンストラクタ
        public SelectSystemDialog2ParserImpl() {
            // Registers the handler under the element name "tabclr" in the table inherited from
            // Parser3Impl.
            parseElementTable.Add("tabclr", new ParseElement(ParseTabColor));
        }
        #region ◆パーサー実行に必要な情報を初期設定 SetApplication(app)
        /// ***************************************************************************************
        /// <summary>
        /// パーサー実行に必要な情報を初期設定 
        /// </summary>
        /// <param name="app">IApplicationオブジェクト</param>
        /// ***************************************************************************************
        #endregion ◆パーサー実行に必要な情報を初期設定 SetApplication(app)
        public void SetApplication(IApplication app) {
            this.app = app;
            // Copies the root path into the inherited field so that base parsing can use it
            // without going through app.
            this.xmlRootPath = app.XmlRootPath;
        }
        #region ◆Xmlノードを分析し、パース結果を返す(XmlElement element)
        /// ***************************************************************************************
        /// <summary>
        /// Xmlノードを分析し、パース結果を返す
        /// </summary>
        /// <param name="element">Parse対象ノード</param>
        /// ***************************************************************************************
        #endregion ◆Xmlノードを分析し、パース結果を返す(XmlElement element)
        public override bool Parse(XmlElement element) {
            // Clears any error left from a previous call, so a successful parse reports 0.
            this.lastError = 0;
            if (element.Name != "selectsystemdialog") {
                SetLastError(289);
                return false;
            }
            //属性
            string funcname = element.GetAttribute("funcname");
            string keyname = element.GetAttribute("keyname");
            string dataman = element.GetAttribute("dataman");//ﾃﾞｰﾀﾏﾈｰｼﾞｬの登録ﾃﾞｰﾀ名
            // All three attributes are required. A missing attribute reads as "" and fails with
            // the same code as a wrong element name.
            if ((funcname.Equals("")) || (keyname.Equals("")) || (dataman.Equals(""))) {
                SetLastError(289);
                return false;
            }
            //---パース開始---
            //ロジック生成
            this.synthesisObject = new SelectSystemDialog2(dataman, app);
            //機能の追加
            IFunction func = app.GetFunction(funcname);
            // If registration fails, the function's own error value is reported as is, not passed
            // through GetLastError.
            if (func.AddLogic(keyname, this.synthesisObject) == false) {
                //エラー処理
                this.lastError = func.LastError;
                return false;
            }
            //Parse ユーティリティの構築
            util = new ParserUtil(app);
            //結果取得
            var parseResult = base.Parse(element);
            // Runs even when base.Parse failed, so colors gathered before the failure are still
            // applied. A failure here sets error 289, replacing any error set by the base, and
            // returns false.
            if (((SelectSystemDialog2)this.synthesisObject).SetTabPageColors(this.tabColorList) == false) {
                SetLastError(289);
                parseResult = false;
            }
            return parseResult;
        }
        #region ◆個々のParse処理
        #region ◆XmlTag[tabclr] 読込処理 ParseTabColor(XmlElement element)
        /// ***************************************************************************************
        /// <summary>
        /// XmlTag[tabclr] 読込処理 
        /// </summary>
        /// <param name="element">parse対象ノード</param>
        /// ***************************************************************************************
        #endregion ◆XmlTag[tabclr] 読込処理 ParseTabColor(XmlElement element)
        protected virtual bool ParseTabColor(XmlElement element) {
            string TAG = element.Name;
            // ValidateTabColor reads the keyname and color values from this same dictionary, so
            // these keys must match the names it uses.
            Dictionary<string, string> xmlStr = new Dictionary<string, string> {
                {"keyname", "" },
                {"color", "" }
            };
            if (XmlTagAnalysis(TAG, element, true, (Dictionary<string, int?>)null, xmlStr, ValidateTabColor) == false) {
                return false;
            }
            return true;

            // Keynames that ContainTabPage does not find are skipped and still return true. Only a
            // known tab page with a bad color name fails.
            bool ValidateTabColor(StringBuilder sb) {
                bool result = true;
                if (((SelectSystemDialog2)synthesisObject).ContainTabPage(xmlStr["keyname"])) {
                    // Color.FromName does not fail on an unknown name. It returns a color whose
                    // IsKnownColor is false, for example "Red" passes and "Redd" is rejected.
                    Color color = Color.FromName(xmlStr["color"]);
                    if ((color.IsKnownColor == false) && (color.IsSystemColor == false)) {
                        // The message text is collected in sb rather than thrown.
                        sb.AppendLine("・XMLタグ[" + TAG + "],の属性[color]の値が不正です。Color or SystemColor構造体で規定されているカラー名を記述してください。");
                        result = false;
                    } else {
                        tabColorList[xmlStr["keyname"]] = color;
                    }
                }
                return result;
            }
        }
        #endregion ◆個々のParse処理
        #region ◆最終ｴﾗｰ情報生成
        /// ***************************************************************************************
        /// <summary>
        /// 最終ｴﾗｰ情報生成
        /// </summary>
        /// <param name="errorCode">機能別の個別エラー番号</param>
        /// <returns>最終エラー値</returns>
        /// ***************************************************************************************
        #endregion ◆最終ｴﾗｰ情報生成
        private int GetLastError(int errorCode) {
            // Turns a per-function code into the final error value by adding a fixed offset. For
            // example, 289 + 67108864 + 1638400 = 68747553.
            return errorCode + 67108864 + 1638400;
        }
        #region ◆最終ｴﾗｰ情報をセットする
        /// ***************************************************************************************
        /// <summary>
        /// 最終ｴﾗｰ情報をセットする
        /// </summary>
        /// <param name="errorCode">機能別の個別エラー番号</param>
        /// ***************************************************************************************
        #endregion ◆最終ｴﾗｰ情報をセットする
        private void SetLastError(int errorCode) {
            // Every error set through this class goes through this path, except the function error
            // copied directly in Parse.
            this.lastError = GetLastError(errorCode);
        }
    }
}
