/*
 * Builds the ListView re-select logic object from a parsed element. Parse insists on a non-empty
 * keyname attribute and on doc already exposing a system object. It then creates a fresh
 * ListViewReSelectedItemLogicImpl and leaves the child elements to base.Parse;
 * GetParseSynsesisObject returns the object built by the last call. SetDocument has to run first,
 * because Parse calls doc.GetSystem and builds its ParserUtil from doc.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// パーサが解析したエレメントから再選択処理を実装したオブジェクトを構築するクラスです。
    /// </summary>
    public class ListViewReSelectedItemLogicParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// 各MfcListView共通を記述したxmlファイルへのパスを含んだ
        /// 定義情報
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// ListViewReSelectedItemLogicParserImplを初期化します
        /// </summary>
        public ListViewReSelectedItemLogicParserImpl()
        {
        }

        /// <summary>
        /// パラメータとして与えられたdocumentのインスタンスを
        /// メンバー変数にセットします
        /// </summary>
        /// <param name="doc">
        /// ParserでParse()を行う際にそのコンテキスト情報となるドキュメント
        /// </param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// WinMEXEの文書記述言語(xmlファイル)を解析し、
        /// 物理的な振舞いを行うオブジェクトを構築するメソッド
        /// </summary>
        /// <param name="element">
        /// Parserが解析する各MfcListView共通のデータを扱う
        /// XMLドキュメント
        /// </param>
        /// <returns>
        /// 解析に失敗した場合はfalseを、成功した場合trueを返却します
        /// </returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            // GetAttribute returns an empty string for a missing attribute, so an absent keyname
            // fails here just like an empty one. The attribute is only checked, not stored.
            if (element.GetAttribute("keyname").Equals(""))
            {
                // Stored through GetLastError as 290 + 402653184 + 51838976 = 454492450.
                this.SetLastError(290);
                return false;
            }
            synthesisObject = new ListViewReSelectedItemLogicImpl();
            if (doc.GetSystem() == null)
            {
                return false;
            }

            util = new ParserUtil(doc); 
            return base.Parse(element);
        }

        /// <summary>
        /// 物理的な振舞いを行う振舞いを行うオブジェクトを構築するメソッド
        /// </summary>
        /// <returns>
        /// 物理的な振舞いを行うオブジェクトへの参照
        /// </returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 51838976;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
