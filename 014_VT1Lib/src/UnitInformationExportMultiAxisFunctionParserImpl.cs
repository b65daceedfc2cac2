/*
 * Parses the multi-axis form of the unit-information export function and registers the result with
 * the document under its keyname. Compared with the single-axis parser, it also registers a
 * handler for "cmdlogickeyorder" content. That handler reads a logic-key list and an index and
 * hands them to the function through AddCmdWriteLogicKey. SetDocument must come first, and Parse
 * assigns synthesisObject and util before base.Parse, which the handler relies on. After all
 * content is parsed, CheckSetLogic gives the final verdict.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// 単位情報エクスポート機能（多軸対応）パーサ実装クラス
    /// </summary>
    public class UnitInformationExportMultiAxisFunctionParserImpl : Parser2Impl, IDocumentSetter 
    {
        #region フィールド

        /// <summary>
        /// ドキュメント・インスタンス
        /// </summary>
        protected IDocument doc = null;

        #endregion フィールド
        #region コンストラクタ

        /// <summary>
        /// 指定された環境を使用して、UnitInformationExportMultiAxisFunctionParserImplクラスの新しいインスタンスを初期化します。
        /// </summary>
        public UnitInformationExportMultiAxisFunctionParserImpl()
            : base()
        {
            // Adds the handler to the parse table inherited from Parser2Impl under the key
            // "cmdlogickeyorder", alongside whatever entries the base constructor created.
            parseElementTable.Add("cmdlogickeyorder", new ParseElement(ParseCmdLogicKeyOrder));
        }

        #endregion コンストラクタ
        #region Public メソッド

        /// <summary>
        /// ドキュメントの設定を行います。
        /// </summary>
        /// <param name="doc">ドキュメント・インスタンス</param>
        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// 解析して取得されたオブジェクトを取得します。
        /// </summary>
        /// <returns>解析結果のオブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// XML要素を解析し、物理パラメータを機能クラスに登録を行います。
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>true：成功　　false：失敗</returns>
        public override bool Parse(XmlElement element)
        {
            string keyName = element.GetAttribute("keyname");
            // Only keyname is required here. An empty value, or a missing attribute (GetAttribute
            // returns an empty string), fails with code 290.
            if (keyName.Equals(""))		//要素有無チェック
            {
                SetLastError(290);	// ERR_XML_ELEMENT_NOT_SPECIFIED     
                return false;
            }
            // The dataman value is passed on as read, so a missing attribute reaches the function
            // as an empty string.
            string dataManName = element.GetAttribute("dataman");
            synthesisObject = new UnitInformationExportMultiAxisFunctionImpl(doc, dataManName);
            if (doc.AddFunction(keyName, (IFunction)synthesisObject) == false)
            {
                lastError = ((ILastError)doc).LastError;
                return false;
            }
            // Must be created before base.Parse, because ParseLogicKeyOrder calls util while child
            // content is handled.
            util = new ParserUtil(doc);

            // A failure here returns false without touching lastError, leaving whatever code the
            // base parse recorded.
            if (base.Parse(element) == false)
            {
                return false;
            }

            // The logic check runs last so it sees every key added by ParseCmdLogicKeyOrder. On
            // failure, the function's own error code is copied.
            if (((IAddLogic)synthesisObject).CheckSetLogic() == false)
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指令決定順序指定文字列を解析し、読込み指令キーを生成します。
        /// </summary>
        /// <param name="element">必要アドレスキー名XML要素</param>
        /// <returns>true：成功　　false：失敗</returns>
        protected virtual bool ParseCmdLogicKeyOrder(XmlElement element)
        {
            // A null result means ParseLogicKeyOrder has already set lastError, so this returns
            // false without setting it again.
            Tuple<int, string[]> result = ParseLogicKeyOrder(element);
            if (result == null)
            {
                return false;
            }

            // The cast assumes Parse has already assigned a
            // UnitInformationExportMultiAxisFunctionImpl to synthesisObject. A rejected index or
            // key list surfaces as that function's LastError.
            if (((UnitInformationExportMultiAxisFunctionImpl)synthesisObject).AddCmdWriteLogicKey(result.Item1, result.Item2) == false)
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }


            return true;
        }

        /// <summary>
        /// 文字列を解析し、読込み指令キーを生成します。
        /// </summary>
        /// <param name="element">必要アドレスキー名XML要素</param>
        /// <returns>成功時：論理演算キーの順番　　失敗時：null</returns>
        protected virtual Tuple<int, string[]> ParseLogicKeyOrder(XmlElement element)
        {
            // The keys come from the "logickeys" attribute, split by ParserUtil. A null array
            // means splitting failed, and util's own error code is kept.
            string[] strArry = util.MakeSeparatorArryAsString(element, "logickeys");
            if (strArry == null)
            {
                lastError = util.LastError;
                return null;
            }

            int indexNo = 0;
            // The "index" attribute must parse as an int. A missing, empty or non-numeric value
            // gives code 290, so no tuple is built with an index of 0.
            if ((int.TryParse(element.GetAttribute("index"), out indexNo) == false))
            {
                SetLastError(290);  // ERR_XML_ELEMENT_NOT_SPECIFIED
                return null;
            }  

            // For example, index="2" with two keys in logickeys yields (2, [first key, second
            // key]).
            return Tuple.Create(indexNo, strArry);
        }

        #endregion Public メソッド
        #region Private メソッド

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode)
        {
            // Shifts the local code by fixed constants. For example, 290 becomes 290 + 402653184 +
            // 63176704 = 465830178.
            return (errorCode + 402653184 + 63176704);
        }

        #endregion Private メソッド
    }
}
