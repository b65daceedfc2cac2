/*
 * Builds the mechanism-kind selection page from XML. Parse creates a SelectMechaType for the
 * document, stores it as the synthesis object and hands the element to the base parser. The tag
 * handlers registered in the constructor collect each sectitm name into mechaTypes and reject
 * duplicates. When a sectlst is handled, they check that every radio-button name the page reports
 * is listed, then pass the list to the page. Parse must run before any sectlst is handled, because
 * ParseSectLst uses the page that Parse creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

using VTCommonLib;

namespace WizardLib.View.AZ
{
    public class SelectMechaTypeParser : WizardBaseParser
    {
        protected SelectMechaType mTypeScene; // シーンインスタンス
        protected List<string> mechaTypes;

        /**************************/
        /*  public メンバ             */
        /**************************/
        //--------------------------------
        // SelectMechaTypeParser()
        //		コンストラクタ
        //	返却値	: なし
        //--------------------------------
        public SelectMechaTypeParser()
        {
            // パースに必要なデリゲート（メソッド）登録
            // 各タグ名に対して、どのメソッドにアクセスして処理するか(interface ParseElement参考)
            parseElementTable.Add("sectlst", new ParseElement(ParseSectLst));
            // Both handlers share mechaTypes: the sectlst handler resets it and the sectitm
            // handler appends to it.
            parseElementTable.Add("sectitm", new ParseElement(ParseSectItm));
        }

        //--------------------------------
        // ParseSectLst(XmlElement element)
        //		SecListタグを読み込む
        //	引数	: element Xmlエレメント
        //	返却値	: 正常：true 異常：false
        //--------------------------------
        protected virtual bool ParseSectLst(XmlElement element)
        {
            // The list is reset before the element is handed to the base parser, so each sectlst
            // starts empty. ParseSectItm's duplicate check therefore applies only within one list.
            mechaTypes = new List<string>(); //機構タイプ識別子リストを作成

            if (!base.Parse(element)) return false;

            // The check runs one way: every radio-button name on the page must be listed, but
            // extra names in the XML are accepted. For example, a list without beltRadioBtn stops
            // here with error 290.
            foreach (string itemIndex in mTypeScene.GetMechaTypes())
            {
                if (!mechaTypes.Contains(itemIndex)) { SetLastError(290); return false; }
            }

            // The page receives this same list object.
            mTypeScene.SetMechaTypesIndex(mechaTypes); // 機構タイプ識別子リストの共有

            return true;
        }

        //--------------------------------
        // ParseSectItm(XmlElement element)
        //		SelectItemタグを読み込む
        //	引数	: element Xmlエレメント
        //	返却値	: 正常：true 異常：false
        //--------------------------------
        protected virtual bool ParseSectItm(XmlElement element)
        {
            string TAG = (element.Name);
            Dictionary<string, string> xmlStr = new Dictionary<string, string>
            {
                { "name", "" }
            };

            if (!XmlTagAnalysis(
                TAG,
                element,
                false,
                null,
                xmlStr,
                (sb) =>
                {
                    // Names are compared exactly as read from the name attribute. A repeat writes
                    // a message into the builder and returns false, and XmlTagAnalysis reporting
                    // false then makes this handler return false.
                    if (mechaTypes.Contains(xmlStr["name"]))
                    {
                        sb.AppendLine("重複登録が検出されました。");
                        sb.AppendLine("・タグ[" + TAG + "] 属性[name = " + xmlStr["name"]);
                        return false;
                    }
                    else
                    {
                        mechaTypes.Add(xmlStr["name"]);
                        return true;
                    }
                }
                )) return false;

            return true;
        }

        //--------------------------------
        //  Parse(XmlElement element)
        //		個々のパーサの実装
        //	引数	: element XMLエレメント
        //	返却値	: 正常：true 異常：false
        //--------------------------------
        public override bool Parse(XmlElement element)
        {
            // Each Parse call creates a new page, and wizMngr and util are replaced as well, so
            // nothing from an earlier parse is reused.
            mTypeScene = new SelectMechaType(doc);
            synthesisObject = mTypeScene; // ビューインスタンスを渡す

            wizMngr = (WizardManager)doc.GetProperty("WizardManager");

            util = new ParserUtil(doc);

            return base.Parse(element); //親クラスのparse（decison～）に渡す
        }

        //--------------------------------
        //  GetParseSynsesisObject()
        //		パースオブジェクトを返す
        //	返却値	: パースして構築したシーンのインスタンス
        //--------------------------------
        public override Object GetParseSynsesisObject()
        {
            // パースオブジェクトを返す
            return synthesisObject;
        }


        //--------------------------------
        //  GetLastError(int errorCode)
        //		共通エラー値取得
        //	引数	: errorCode 共通エラー値に加算するエラーコード
        //	返却値	: 共通エラー値
        //--------------------------------
        static int GetLastError(int errorCode)
        {
            // Uses the same first offset as the page classes with a different second one, so 290
            // becomes 1209139490.
            return errorCode + 1207959552 + 1179648;
        }

        //--------------------------------
        //  void SetLastError(int errorCode)
        //		直近のエラーを保存
        //	引数	: errorCode ILastError.Constantsに定義されたエラーコード
        //	返却値	: なし
        //--------------------------------
        void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
