/*
 * Reads a firmware-update element from the XML configuration and builds a
 * FirmwareUpdateFunctionImpl from it. The element gives the function key and the name of an online
 * mode manager, which is looked up in the document. The new function is registered with the
 * document under that key. base.Parse then handles the element, and "exeargs" and "beforeargs"
 * entries are routed to handlers that push argument strings into the function. SetDocument must
 * run before Parse, and a successful parse ends with CheckSetLogic, so the function is known to
 * have all its logic objects.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace ToolsLib
{
    /// <summary>
    /// ファームウェアUpdateパーサ実装
    /// </summary>
    public class FirmwareUpdateFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// ドキュメント
        /// </summary>
        private IDocument doc;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FirmwareUpdateFunctionParserImpl()
        {
            //パース要素テーブルにメソッドを追加する
            parseElementTable.Add("exeargs", new ParseElement(this.ParseArguments));
            // "exeargs" supplies the write-time arguments, and "beforeargs" supplies the pre-check
            // arguments used to read versions.
            parseElementTable.Add("beforeargs", new ParseElement(this.ParseBeforeArguments));
        }

        #region IDocumentSetter メンバ
        /// <summary>
        /// ドキュメント設定メソッド
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc)
        {
            // Parse uses this document without a null check, so this call must come first.
            this.doc = doc;
            // The document's XML root path is copied into the base parser state.
            this.xmlRootPath = doc.XmlRootPath;
        }
        #endregion
        /// <summary>
        /// 解析メソッド
        /// </summary>
        /// <param name="element">拡張情報ノード</param>
        /// <returns>
        /// 正常終了時はtrue 異常終了時はfalse。
        /// 異常終了時、エラーコード取得プロパティから理由を取得できます。
        /// </returns>
        public override bool Parse(XmlElement element)
        {
            // Reset so that a successful parse reports 0.
            lastError = 0;

            // キー名取得                    
            string keyname = element.GetAttribute("keyname");

            // オンラインモードマネージャ名取得
            string omMan = element.GetAttribute("onlinemodemanname");

            // パラメータ確認
            if (keyname.Equals("") || omMan.Equals(""))
            {
                // GetAttribute returns "" for an absent attribute, so a missing keyname or
                // onlinemodemanname fails here with local code 290.
                SetLastError(290);
                return false;
            }

            // オンラインモードマネージャ取得
            IOnlineModeManager om = doc.GetProperty(omMan) as IOnlineModeManager;
            // The "as" cast yields null both for an unknown property name and for an object of
            // another type.
            if (om == null)
            {
                // Local code 396 covers both cases.
                SetLastError(396);
                return false;
            }

            // オプション機能動作クラスを作成する
            synthesisObject = new FirmwareUpdateFunctionImpl(doc, om);

            // デバイスファンクションをドキュメントに追加
            bool ret = doc.AddFunction(keyname, (IFunction)synthesisObject);
            // If registration fails, the function object is still created and kept in
            // synthesisObject.
            if (!ret)
            {
                // The document's own error code is stored without this class's offset.
                lastError = ((ILastError)doc).LastError;
                return false;
            }
            util = new ParserUtil(doc);

            // The argument handlers run during this call and need synthesisObject to exist, so the
            // function is created before it.
            ret = base.Parse(element);
            if (ret)
            {
                //動作クラスのロジックセットチェックを実行してロジックを固めておく
                ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
                // CheckSetLogic runs only after base.Parse succeeds, so the logic objects can be
                // supplied during the base parse.
                if (!ret)
                {
                    // The function's error already carries its own class offset.
                    lastError = ((ILastError)(IFunction)synthesisObject).LastError;
                }
            }
            return ret;
        }
        /// <summary>
        /// 仕様機能パラメータパース処理
        /// </summary>
        /// <param name="element">adjustfunc要素のXMLノード</param>
        /// <returns>
        /// 正常終了時はtrue 異常終了時はfalse。
        /// 異常終了時、エラーコード取得プロパティから理由を取得できます。
        /// </returns>
        protected virtual bool ParseArguments(XmlElement element)
        {
            // 通信用引数
            string comText = element.GetAttribute("comargs");
            // その他の引数
            string otherText = element.GetAttribute("otherargs");

            // Only both attributes missing is an error. Either one alone is accepted, and an empty
            // communication argument makes the tool receive only the other arguments.
            if (comText.Equals("") && otherText.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // 通信用引数
            ((FirmwareUpdateFunctionImpl)synthesisObject).AddComArgument(comText);
            // その他の引数
            ((FirmwareUpdateFunctionImpl)synthesisObject).AddOtherArgument(otherText);

            // Both values overwrite whatever an earlier exeargs entry set.
            return true;
        }

        /// <summary>
        /// 拡張公機能パラメータパース処理
        /// </summary>
        /// <param name="element">adjustfunc要素のXMLノード</param>
        /// <returns>
        /// 正常終了時はtrue 異常終了時はfalse。
        /// 異常終了時、エラーコード取得プロパティから理由を取得できます。
        /// </returns>
        protected virtual bool ParseBeforeArguments(XmlElement element)
        {
            // ファームUp前チェック用パラメータ
            string argsText = element.GetAttribute("args");

            // The pre-check command line must not be empty; an absent "args" attribute also fails
            // with local code 290.
            if (argsText.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // ファームUp前チェック用パラメータ
            ((FirmwareUpdateFunctionImpl)synthesisObject).BeforeCheckArgumentText(argsText);

            // The value replaces any earlier one.
            return true;
        }
        /// <summary>
        /// 最終エラーコード取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>オフセットを追加したエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // This class's base is 0x10000. For example, local code 290 (0x122) becomes
            // 0x4C010122.
            return errorCode
                + (int)ToolsLib.LibraryCode.TOOLSLIB_DLL
                + (int)ToolsLib.ClassCode.FIRMWAREUPDATEFUNCTIONPARSERIMPL;
        }
        /// <summary>
        /// 最終エラー設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            // Only the locally detected failures go through here. Errors copied from the document
            // or the function are stored unchanged.
            lastError = GetLastError(errorCode);
        }
    }
}
