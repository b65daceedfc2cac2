/*
 * Parses an XML element into a GainTuningParameterOfflineFunctionImpl. SetDocument must be called
 * first, because Parse reads the data manager from the document. Parse reads the dataman
 * attribute, builds the function around that manager, checks keyname, creates a ParserUtil, and
 * then runs the base parse. The ParseLoadLogic override turns logic elements into objects and adds
 * them to the function. After a successful base parse, the function's CheckSetLogic must also
 * pass.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /*
     * <summary>モニタ開始機能のパーサ実装クラス。</summary>
     * <history>Rev0.1 2008/12/17</history>
     */
    public class GainTuningParameterOfflineFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
    #region メンバ

        /// <summary>ドキュメントインターフェースを取得するメンバ変数</summary>
        protected IDocument doc;

        /// <summary>ボタンのキーネーム</summary>
        protected string keyname;

        /// <summary>機能クラスを保持するメンバ変数</summary>
        protected IFunction func;

    #endregion

    #region コンストラクタ
        /*
         * <summary>コンストラクタ。</summary>
         */
        public GainTuningParameterOfflineFunctionParserImpl()
            : base()
        {
        }
    #endregion

    #region メソッド

        /*
         * <summary>ドキュメントを設定する。</summary>
         * <param name="doc">ドキュメント</param>
         */
        public void SetDocument(IDocument doc)
        {
            // The document is kept for property lookups in Parse and for the ParserUtil.
            this.doc = doc;
            // Copies the document's XML root path into the inherited xmlRootPath field.
            this.xmlRootPath = doc.XmlRootPath;
        }


        /*
         * <summary>解析処理のメイン。</summary>
         * <param name="element">xmlデータ</param>
         * <return>成功 / 失敗</return>
         * <link>MEXE02CommonLib.Parser2.Parse</link>
         */
        public override bool Parse(XmlElement element)
        {
            // エラー情報を消しておく。
            this.lastError = 0;

            // DataManではない、DataManの派生であること。
            string dataMan = element.GetAttribute("dataman");

            // Checked before the lookup; a missing attribute gives an empty string here.
            if (dataMan.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            
            // The cast requires a BasicDataManager or a subclass; another type throws
            // InvalidCastException.
            BasicDataManager dm = (BasicDataManager)doc.GetProperty(dataMan);
            // The function is created before keyname is checked, so after a keyname failure func
            // already refers to a new function that holds no logic.
            this.func = new GainTuningParameterOfflineFunctionImpl(dm);

            // キー名の取得
            keyname = element.GetAttribute("keyname");

            // キー名の属性が不正
            if (keyname.Equals(""))
            {
                // The keyname of the element itself is only validated; logic keys come from each
                // logic element.
                SetLastError(290);
                return false;
            }

            // ユーティリティを作る。
            this.util = new ParserUtil(doc);

            // 親クラスのパース処理を呼び出し
            bool result = base.Parse(element);

            // A successful base parse is not enough. Both required logics must be set, otherwise
            // the function's error code is reported.
            if (result == true)
            {
                result = func.CheckSetLogic();
                if (result == false)
                {
                    this.lastError = this.func.LastError;
                }
            }

            return result;
        }

        /*
         * <summary>生成した機能(オブジェクト）を取得する。</summary>
         * <return>生成された機能(オブジェクト）</return>
         * <link>MEXE02CommonLib.Parser2.GetParseSynsesisObject</link>
         */
        public override object GetParseSynsesisObject()
        {
            // Returns the function built by the latest Parse, or null before any Parse.
            return this.func;
        }

        /*
         * <summary>各ロジック情報を解析する。</summary>
         * <param name="element">xmlデータ</param>
         * <return>成功 / 失敗</return>
         */
        protected override bool ParseLoadLogic(XmlElement element)
        {
            // キー名の取得
            string keyname = element.GetAttribute("keyname");

            // キー名の属性が不正
            if (keyname.Equals(""))
            {
                // Each logic element needs its own keyname, which selects the setter inside the
                // function.
                SetLastError(290);
                return false;
            }

            // The utility builds the logic from the element; null means failure, with the reason
            // in util.LastError.
            object o = util.LoadLogic(element);
            if (o == null)
            {
                this.lastError = util.LastError;
                return false;
            }

            // The function accepts only the keys OnlineDataManageLogic and MonitorLogic; any other
            // key fails with the function's code.
            if (this.func.AddLogic(keyname, o) == false)
            {
                this.lastError = this.func.LastError;
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// エラーコードを更新します。
        /// </summary>
        /// <param name="errorCode">現在のエラーコード</param>
        /// <returns>エラーコードをGainTuningToolの基準に戻した値</returns>
        private int GetLastError(int errorCode)
        {
            // For example, 290 becomes 290 + 402653184 + 38141952 = 440795426.
            return errorCode + 402653184 + 38141952;
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">セットしたいエラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    #endregion
    }
}
