/*
 * Handles an "mscalc" XML element by checking its keyname attribute, creating a
 * MechaSpecCalcMillimeterReciprocal object, registering it in the document under that key and then
 * passing the element to the base parser. SetDocument must run before Parse, because Parse
 * registers the object through the stored document. Failures are reported through lastError,
 * either as a code offset for this class or as the document's own LastError.
 */
using MEXE02CommonLib;
using System;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// 設置即値：ミリメートル逆数変換式の生成・格納クラス
    /// </summary>
    public class MechaSpecCalcMillimeterReciprocalParser : Parser3Impl, IDocumentSetter
    {
        /// <summary>
        /// ドキュメント
        /// </summary>
        protected IDocument doc = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MechaSpecCalcMillimeterReciprocalParser()
        {
            // Starts with no error recorded.
            ClearError();
        }

        /// <summary>
        /// ドキュメント設定
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // The root path is copied once here, so a later change to the document's path is not
            // seen.
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="element">属性名</param>
        /// <returns>true:対応属性 false:非対応属性</returns>
        public override bool Parse(XmlElement element)
        {
            // Resets the error on every call, so an element this parser does not handle leaves
            // ERR_NONE.
            lastError = (int)SatError.ERR_NONE;

            // 属性名取得
            if (element.Name != "mscalc")
            {
                // false here means "not this parser's element", not a failure.
                return false;
            }

            // キー取得
            String keyname = element.GetAttribute("keyname");
            if (keyname.Equals(String.Empty))
            {
                // A missing or empty keyname is reported as code 290, shifted into this class's
                // range by GetLastError.
                SetLastError(290);
                return false;
            }

            // システムデータ生成
            synthesisObject = new MechaSpecCalcMillimeterReciprocal();
            
            // オブジェクト登録
            Boolean result = doc.SetProperty(keyname,synthesisObject);
            if (result == false)
            {
                // A refused registration reports the document's own error code rather than a code
                // from this class.
                lastError = doc.LastError;
                return result;
            }
            
            // 解析ユーティリティ
            util = new ParserUtil(doc);

            result = base.Parse(element);

            return result;
        }

        /// <summary>
        /// エラー情報をクリアする
        /// </summary>
        public virtual void ClearError()
        {
            lastError = (int)SatError.ERR_NONE;
        }


        /// <summary>
        /// エラーコードを見て、所属クラスの番地をオフセットします
        /// </summary>
        /// <param name="errorCode">設定するエラーコードを指定します。</param>
        /// <returns>オブジェクトのエラーコード番地の開始</returns>
        private int GetLastError(int errorCode)
        {
            // The raw code is added to two fixed constants; the second constant differs from the
            // one used by the other classes shown, which gives each class its own code range.
            return (errorCode + 402653184 + 45678592);
        }

        /// <summary>
        /// 指定されたエラーコードを確認して、オブジェクトのエラーコード番地に指定して、オブジェクトのLastErrorプロパティを変更します。
        /// </summary>
        /// <param name="errorCode">設定するエラーコードを指定します。</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }

}
