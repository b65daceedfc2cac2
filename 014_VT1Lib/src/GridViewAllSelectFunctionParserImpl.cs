/*
 * Turns a function element in the XML into a GridViewAllSelectFunctionImpl and adds it to the
 * document with AddFunction under its keyname. SetDocument must run before Parse, because Parse
 * passes doc to the new function and registers the function in it. The viewman name is handed over
 * as plain text, so whether it names a usable view is found out only when the function runs.
 */
using System;

using MExC = MEXE02CommonLib;
using StdExc = System.Exception;

using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// グリッドビュー全選択ファンクションクラスに対応するパーサクラス
    /// </summary>
    public class GridViewAllSelectFunctionParserImpl : MExC.ParserImpl, MExC.IDocumentSetter
    {
        #region メンバ

        /// <summary>
        /// ドキュメントオブジェクト
        /// </summary>
        protected MExC.IDocument doc;

        /// <summary>
        /// パーサクラスの合成メソッド用
        /// </summary>
        protected GridViewAllSelectFunctionImpl synthesisObject;

        #endregion

        /// <summary>
        /// <para>機能　：　コンストラクタ</para>
        /// </summary>
        public GridViewAllSelectFunctionParserImpl()
        {
        }
        
        /// <summary>
        /// <para>機能　：　ドキュメントの設定</para>
        /// </summary>
        /// <param name="doc"></param>
        public void SetDocument(MExC.IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// <para>機能　：　ParserImplで生成したインスタンスを取得する</para>
        /// <para>説明　：　継承した場合はオーバーライドして使用する</para>
        /// </summary>
        /// <returns>成功 :インスタンス　　失敗 :null</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// <para>機能　：　XmlElementから必要な情報を取り出しGridViewAllSelectFunctionImplを生成してドキュメントに登録する</para>
        /// </summary>
        /// <param name="element">自分のタグに相当する部分のXML文書</param>
        /// <returns>処理の成否</returns>
        public override bool Parse(XmlElement element)
        {
            // 属性の取り出し
            string keyname = element.GetAttribute("keyname");
            // keyname and viewman are both required; an absent attribute reads as empty and fails
            // with code 290.
            string viewman = element.GetAttribute("viewman");
            // 必須項目のチェック
            if (keyname.Equals("") || viewman.Equals(""))
            {
                SetLastError(290); // XML構成不正
                return false;
            }

            // 合成クラスのインスタンスを生成
            this.synthesisObject = new GridViewAllSelectFunctionImpl(doc, viewman);
            // ドキュメントへ
            if (!doc.AddFunction(keyname, (MExC.IFunction)(this.synthesisObject)))
            {
                // ドキュメントクラスのエラー
                this.lastError = ((MExC.ILastError)doc).LastError;
                // On failure the document's own error code is passed on and the children are not
                // parsed, although synthesisObject already holds the new function.
                return false;
            }

            // ParserUtilの作成
            this.util = new MExC.ParserUtil(doc);

            // ParserUtil is created only after registration succeeds, just before the base class
            // parses the children.
            return base.Parse(element);
        }

        #region エラー処理
        /// <summary>
        /// エラーコードを取得する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>実際に使用されるエラーコードを返す。</returns>
        private int GetLastError(int errorCode)
        {
            // Each code is shifted into this class's range, e.g. 290 (0x122) becomes 0x1AA00122.
            return errorCode + 0x18000000 + 0x02a00000;
        }

        /// <summary>
        /// ラストエラーの設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
