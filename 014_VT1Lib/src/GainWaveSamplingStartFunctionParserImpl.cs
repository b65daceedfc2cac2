/*
 * Parses an XML element into a GainWaveSamplingStartFunctionImpl. Parse validates keyname and
 * dataname, looks up the GainTuningDataManagerImpl, creates the function, registers it with that
 * data manager, and runs the base parse. The constructor maps three child element names in the
 * inherited table: loadlogic builds a logic through a reflected nested parser, and the two
 * error-code elements set the function's headline codes. CheckSetLogic must pass after the base
 * parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /**
     * <summary>サンプリング開始機能のパーサ実装クラス。</summary>
     * <history>Rev0.1 2009/04/08</history>
     */
    public class GainWaveSamplingStartFunctionParserImpl : ParserImpl, IDocumentSetter
    {
    #region メンバ
        /// <summary>ドキュメントインターフェースを取得するメンバ変数</summary>
        protected IDocument doc;

        /// <summary>波形サンプリング機能クラスを保持するメンバ変数</summary>
        protected GainWaveSamplingStartFunctionImpl waveSamplingStFunc;

    #endregion
    #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GainWaveSamplingStartFunctionParserImpl()
            : base()
        {
            // Each entry maps a child element name to the handler that fills the function.
            this.parseElementTable.Add("loadlogic", new ParseElement(this.ParseLoadLogic));
            this.parseElementTable.Add("samplingerrorcode", new ParseElement(this.ParseSamplingErrorCode));
            this.parseElementTable.Add("wavestoperrorcode", new ParseElement(this.ParseWaveStopErrorCode));
        }
    #endregion

    #region 外部メソッド
        /// <summary>
        /// ドキュメントを設定する。
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc)
        {
            // Needed for the data manager lookup, the ParserUtil, and the nested parsers created
            // by reflection.
            this.doc = doc;
            // Copies the document's XML root path into the inherited xmlRootPath field.
            this.xmlRootPath = doc.XmlRootPath;
        }


        /// <summary>
        /// 解析処理のメイン。
        /// 波形サンプリング機能クラスの生成を行う。
        /// </summary>
        /// <param name="element">xmlデータ</param>
        /// <returns>成功 / 失敗</returns>
        public override bool Parse(XmlElement element)
        {
            // エラー情報を消しておく。
            this.lastError = 0;

            // キー名の取得
            string keyname = element.GetAttribute("keyname");

            // データマネージャ名の取得
            string dataname = element.GetAttribute("dataname");

            // キー、データ名属性が不正
            if (keyname.Equals("") || dataname.Equals(""))
            {
                // Both values are required; on failure no function is created.
                SetLastError(290);
                return false;
            }

            // The property must be a GainTuningDataManagerImpl, or the cast throws
            // InvalidCastException.
            GainTuningDataManagerImpl dataMan
                = (GainTuningDataManagerImpl)doc.GetProperty(dataname);

            // Created before the base parse so the child element handlers can fill it.
            this.waveSamplingStFunc = new GainWaveSamplingStartFunctionImpl(dataMan);

            // シェアードデータマネージャに機能を登録
            dataMan.AddFunction(keyname, this.waveSamplingStFunc);

            // ユーティリティクラスを作る。
            this.util = new ParserUtil(doc);

            // 親クラスのパース処理を呼び出し
            bool result = base.Parse(element);

            // Both the sampling logic and the upload logic must have been added by loadlogic
            // elements.
            if (result == true)
            {
                result = this.waveSamplingStFunc.CheckSetLogic();

                if (result == false)
                {
                    this.lastError = this.waveSamplingStFunc.LastError;
                }
            }

            return result;
        }

        /// <summary>
        /// 生成した機能(オブジェクト）を取得する。
        /// </summary>
        /// <returns>生成された機能(オブジェクト）</returns>
        public override object GetParseSynsesisObject()
        {
            // Returns the function from the latest successful creation, or null before any.
            return this.waveSamplingStFunc;
        }
        #endregion
        #region 内部メソッド

        /// <summary>
        /// 波形サンプリング機能ロジック情報を解析する。
        /// </summary>
        /// <param name="element">xmlデータ</param>
        /// <returns>true:OK / false:NG</returns>
        protected virtual bool ParseLoadLogic(XmlElement element)
        {
            // ロジック導入
            string assembly = element.GetAttribute("logicassembly");
            // Unlike the online parsers, all three attributes are required here.
            string kclass = element.GetAttribute("logicclass");
            string keyname = element.GetAttribute("keyname");

            // 機能アセンブリ名、機能クラス名
            if (assembly.Equals("") || kclass.Equals("") || keyname.Equals(""))
            {
                // Fails before any reflection takes place.
                SetLastError(290);
                return false;
            }
            // The created object must implement both IDocumentSetter and IParser; it receives the
            // document before its own Parse runs.
            object o = AssemblyManager.GetInstance().CreateInstance(assembly, kclass);

            ((IDocumentSetter)o).SetDocument(this.doc);

            IParser pg = (IParser)o;

            if (pg.Parse(element) == false)
            {
                // The nested parser's code is passed up without this class's offset.
                this.lastError = ((IParser)pg).LastError;
                return false;
            }

            object parseObject = pg.GetParseSynsesisObject();

            // Returns AddLogic's result directly; on failure the reason stays in the function's
            // LastError.
            return this.waveSamplingStFunc.AddLogic(keyname, parseObject);
        }

        /// <summary>
        /// サンプリング中断エラーコードを設定する。
        /// </summary>
        /// <param name="element">xmlデータ</param>
        /// <returns>true:OK / false:NG</returns>
        protected virtual bool ParseSamplingErrorCode(XmlElement element)
        {
            // The utility converts the element into a code; null means failure, with the reason in
            // util.LastError.
            object ret = util.ConvertEnumStrToCode(element);
            if (ret == null)
            {
                this.lastError = this.util.LastError;
                return false;
            }
            // The unboxing cast requires a boxed int.
            this.waveSamplingStFunc.SamplingErrorCode = (int)ret;

            return true;
        }

        /// <summary>
        /// 機能エラーのエラーコードを設定する。
        /// </summary>
        /// <param name="element">xmlデータ</param>
        /// <returns>true:OK / false:NG</returns>
        protected virtual bool ParseWaveStopErrorCode(XmlElement element)
        {
            object ret = util.ConvertEnumStrToCode(element);
            if (ret == null)
            {
                this.lastError = this.util.LastError;
                return false;
            }
            // Same conversion as above, stored as the function's cancel-error headline code.
            this.waveSamplingStFunc.WaveStopErrorCode = (int)ret;

            return true;
        }

        /// <summary>
        /// エラーコードを更新します。
        /// </summary>
        /// <param name="errorCode">現在のエラーコード</param>
        /// <returns>エラーコードをアプリ・モジュールの基準に戻した値</returns>
        private int GetLastError(int errorCode)
        {
            // For example, 290 becomes 290 + 402653184 + 38404096 = 441057570.
            return errorCode + 402653184 + 38404096;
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
