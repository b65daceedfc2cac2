/*
 * Parses an XML element into the shut-down online gain-tuning function. The flow matches the
 * online parser: validate keyname, offviewmans and onviewman, create the function, give it the
 * view manager names, run the base parse (loadlogic children go to ParseLoadLogic), and then
 * require CheckSetLogic to pass. The function is created through the virtual CreateFunction, so a
 * subclass can supply a different function type.
 */
using System;
using System.Collections;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /*
     * <summary>オンライン編集画面(オンライン編集エリア用)内の機能のパーサ実装クラス。</summary>
     * <history>Rev0.1 2009/01/30</history>
     */
    public class GainTuningParameterOnlineShutDownFunctionParserImpl : ParserImpl, IDocumentSetter
    {
    #region メンバ

        /// <summary>ドキュメントインターフェースを取得するメンバ変数</summary>
        protected IDocument doc;

        /// <summary>オンライン編集機能クラスを保持するメンバ変数</summary>
        protected IFunction func;

    #endregion

    #region コンストラクタ
        /*
         * <summary>コンストラクタ。</summary>
         */
        public GainTuningParameterOnlineShutDownFunctionParserImpl()
            : base()
        {
            // Maps the loadlogic element name to ParseLoadLogic in the inherited element table.
            this.parseElementTable.Add("loadlogic", new ParseElement(ParseLoadLogic));
        }
    #endregion

    #region 外部メソッド

        /*
         * <summary>ドキュメントを設定する。</summary>
         * <param name="doc">ドキュメント</param>
         */
        public void SetDocument(IDocument doc)
        {
            // Needed by Parse for the ParserUtil and by the created function for its lookups.
            this.doc = doc;
            // Copies the document's XML root path into the inherited xmlRootPath field.
            this.xmlRootPath = doc.XmlRootPath;
        }


        /*
         * <summary>解析処理のメイン。</summary>
         * <param name="element">xmlデータ</param>
         * <return>成功 / 失敗</return>
         * <link>MEXE02CommonLib.ParserImpl.Parse</link>
         */
        public override bool Parse(XmlElement element)
        {
            // エラー情報を消しておく。
            this.lastError = 0;


            // キー名の取得
            string keyname = element.GetAttribute("keyname");

            // ユーティリティクラスを作る。
            this.util = new ParserUtil(doc);

            // オフライン編集エリアのビューマネージャ名を取得する。
            ArrayList offViewManNameList = util.MakeSeparatorArryAsArrayList(element, "offviewmans");

            // A single view manager name, unlike offviewmans, which the utility splits into a
            // list.
            string onViewManName = element.GetAttribute("onviewman");

            // キー名、オフライン、オンラインのビューマネージャ名が取得できたか調べる。
            if (keyname.Equals("") || offViewManNameList == null || onViewManName.Equals(""))
            {
                // All three values are checked before a function is created; on failure func is
                // left unchanged.
                SetLastError(290);
                return false;
            }

            // オンライン機能クラスを作る。
            this.func = CreateFunction();
            ((GainTuningParameterOnlineFunctionImpl)this.func).SetViewManager(offViewManNameList, onViewManName);

            // 親クラスのパース処理を呼び出し
            bool result = base.Parse(element);

            // The base parse must add OnlineDataManageLogic, DriverWriteSuperLogic,
            // DriverReadSuperLogic and PortLogic for this check to pass.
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
         * <summary>生成した機能(オンライン編集機能クラス）を取得する。</summary>
         * <return>生成されたオンライン編集機能(オンライン編集機能クラス）
         * </return>
         * <link>MEXE02CommonLib.ParserImpl.GetParseSynsesisObject</link>
         */
        public override object GetParseSynsesisObject()
        {
            // Returns the function from the latest creation, or null before any.
            return this.func;
        }

        // The shut-down function of this series (NXLib has its own).
        protected virtual IFunction CreateFunction()
        {
            // An override must return a GainTuningParameterOnlineFunctionImpl or a subclass,
            // because Parse casts the result to call SetViewManager.
            return new GainTuningParameterOnlineShutDownFunctionImpl(this.doc);
        }
#endregion

#region プロセス
        /*
         * <summary>各ロジック情報を解析する。</summary>
         * <param name="element">xmlデータ</param>
         * <return>成功 / 失敗</return>
         */
        protected virtual bool ParseLoadLogic(XmlElement element)
        {
            // The key must be one of the five the function registers.
            string keyname = element.GetAttribute("keyname");

            // キー名が不正
            if (keyname.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // Null means the logic could not be built; the reason is taken from util.LastError.
            object o = util.LoadLogic(element);
            if (o == null)
            {
                this.lastError = util.LastError;
                return false;
            }

            // A rejected key reports the function's own error code.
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
            // For example, 290 becomes 290 + 402653184 + 40239104 = 442892578.
            return errorCode + 402653184 + 40239104;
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
