/*
 * Builds the ListView selection-change handler object from a parsed element, then confirms that
 * every logic it needs has been registered. SetDocument must run first: Parse hands doc to
 * ParserUtil, and SetDocument also copies the document's XmlRootPath for the base parser. Each
 * Parse call replaces synthesisObject with a fresh ListViewChangeSelectedItemFunctionImpl and lets
 * base.Parse fill it from the child elements. Only if that succeeds does it ask the object whether
 * its logic set is complete. GetParseSynsesisObject then returns that same object.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// パーサが解析したエレメントからListViewItemSelectionChangedイベントハンドラを実装した
    /// オブジェクトを構築するクラスです。
    /// </summary>
    public class ListViewChangeSelectedItemFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// 各MfcListCtrl共通を記述したxmlファイルへのパスを含んだハンドラ
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// ListViewChangeSelectedItemFunctionParserImplを初期化します
        /// </summary>
        public ListViewChangeSelectedItemFunctionParserImpl()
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
        /// 物理的な振舞いを行うオブジェクトを構築し、
        /// 論理の登録漏れが無いかをチェックします。
        /// </summary>
        /// <param name="element">
        /// Parserが解析する各MfcList共通のデータを扱う
        /// XMLドキュメント
        /// </param>
        /// <returns>
        /// 解析に失敗した場合はfalseを、成功した場合trueを返却します
        /// </returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            synthesisObject = new ListViewChangeSelectedItemFunctionImpl();
            util = new ParserUtil(doc);
            bool bRtn = base.Parse(element);
            // CheckSetLogic runs only after a successful base.Parse, so a parse failure is
            // returned unchanged without any registration check.
            if (bRtn)
            {
                // 論理登録のチェックを行う
                bRtn = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (!bRtn)
                {
                    // The casts require the built object to implement IAddLogic and ILastError.
                    // Copying its code passes the object's own failure reason up to whoever called
                    // Parse.
                    lastError = ((ILastError)synthesisObject).LastError;
                    return false;
                }
                
            }
            return bRtn;
        }

        /// <summary>
        /// 物理的な振舞いを行うオブジェクトを構築するメソッド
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
            return errorCode + 402653184 + 49741824;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }

    
}
