/*
 * Converts values between physical (document) units and display units for the actuator's
 * mechanism, using parameters read from the data manager. Each conversion asks the unit-info
 * manager for a formula object, chosen by display unit, calculation kind and the current
 * unit-system parameter, and applies it with a MechaSpecViewParam or a decimal. Conversions return
 * null instead of throwing. The GID-based overloads first ask the GID associate manager for the
 * calculation kind and pass the value through unchanged when the GID has none. SetUnitInformation
 * sets SpecificUnit and DefaultUnit from the stored display unit or the wizard type, and GetModel
 * turns SpecificUnit into combo-box entries.
 */
using MEXE02CommonLib;
using System;
using System.Collections.Generic;
using System.Linq;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 機構計算実装クラス
    /// </summary>
    public class MechaSpecManager : IMechaSpecManager, ILastError, IMemoryRelease
    {
        /// <summary>
        /// 機構計算依存部：データマネージャ
        /// </summary>
        protected IDataManager DataMan;
        /// <summary>
        /// 機構計算依存部：アクチュエータ
        /// </summary>
        protected ActuatorItem ActuatorInfo;
        /// <summary>
        /// 機構計算依存部：ドキュメント
        /// </summary>
        protected IDocument Doc;
        /// <summary>
        /// 機構計算依存部：分解能
        /// </summary>
        protected MechaSpecResolutionInfo ResolInfo;
        /// <summary>
        /// 機構計算依存部：単位依存情報取得部
        /// </summary>
        protected MechaSpecUnitInfoManager UnitInfoMan;
        /// <summary>
        /// 機構計算依存部：機構計算に関連するGID関連付け用
        /// </summary>
        protected MechaSpecGidCalcAssosiateManager GidAssosiateMan;
        /// <summary>
        /// 機構計算依存部：マスタ取得部
        /// </summary>
        protected MechaSpecParameterItemManager ParamItemMan;
        /// <summary>
        /// 機構計算用保管リスト（優先：PRMACTTYPEのGID取得ができないため、現状のリスト登録で対応）
        /// </summary>
        protected List<int> HookGidList;
        /// <summary>
        /// ウィザードタイプ逆引きリスト
        /// </summary>
        protected Dictionary<int,MEC_TYPE> ConvertWizardTypeList;

        /// <summary>
        ///  コンパイル対応（機構単位GID名）
        /// </summary>
        protected const string AccUnitCmdName = "prmaccunit";

        /// <summary>
        ///  コンパイル対応（分解能A項GID名）
        /// </summary>
        protected const string UsrGA = "msprm_usga";
        /// <summary>
        ///  コンパイル対応（分解能B項GID名）
        /// </summary>
        protected const string UsrGB = "msprm_usgb";
        /// <summary>
        ///  コンパイル対応（リードGID名）
        /// </summary>
        protected const string UsrLead = "msprm_uslead";
        /// <summary>
        ///  コンパイル対応（ギヤ比GID名）
        /// </summary>
        protected const string UsrGear = "msprm_usgear";
        /// <summary>
        ///  コンパイル対応（機構タイプGID名）根本（活用されていないため、使用しない）
        /// </summary>
        protected const string UsrMechaType = "msprm_ustype";
        /// <summary>
        /// コンパイル対応（GID名）機構情報入力方式
        /// </summary>
		protected const string MechaSpecSelect = "prmselect";
        /// <summary>
        /// コンパイル対応（GID名）表示単位（バージョン３対応）
        /// </summary>
        protected const string DisplayUnit = "msprm_dispuni";
        /// <summary>
        /// コンパイル対応（GID名）ウィザード入力リニア・回転
        /// </summary>
        protected const string WizardType = "msprm_wizmech";

		/// <summary>
		/// コンパイル対応（GID名）ステップと単位系のマスク機能追加対応
		/// </summary>
		protected const string FunctionNameStep = "MechaSpecFunctionStep";
		/// <summary>
		/// コンパイル対応（GID名）ステップと単位系のマスク機能追加対応
		/// </summary>
        protected const string FunctionNameMm = "MechaSpecFunctionMm";
		/// <summary>
		/// コンパイル対応（GID名）ステップと単位系のマスク機能追加対応
		/// </summary>
        protected const string FunctionNameDeg = "MechaSpecFunctionDeg";

        /// <summary>
        /// コンパイル対応（GID名）有効小数点桁数
        /// </summary>
        protected const string UsrDecimalPlace = "msprm_deciplc";

        /// <summary>
        /// 機構単位切り替え情報
        /// </summary>
        protected Dictionary<MEC_TYPE, List<MEC_TYPE>> changeEnableUnitList = new Dictionary<MEC_TYPE, List<MEC_TYPE>>()
        {
            {MEC_TYPE.STEP ,new List<MEC_TYPE>(){MEC_TYPE.STEP,MEC_TYPE.MILLIMETERS,MEC_TYPE.DEGREES}},
            {MEC_TYPE.INCHES ,new List<MEC_TYPE>(){MEC_TYPE.STEP}},
            {MEC_TYPE.MILLIMETERS,new List<MEC_TYPE>(){MEC_TYPE.STEP,MEC_TYPE.MILLIMETERS}},
            {MEC_TYPE.DEGREES ,new List<MEC_TYPE>(){MEC_TYPE.STEP,MEC_TYPE.DEGREES}}
        };

        /// <summary>
        /// ステップと単位系毎の単位取得情報
        /// </summary>
        protected Dictionary<int, string> funcList = new Dictionary<int, string>()
		{
			{0, FunctionNameStep},
            {2, FunctionNameMm},
            {3, FunctionNameDeg}
		};

        /// <summary>
        /// ドライバで利用する機構単位（単位系）
        /// </summary>
        public MEC_TYPE DefaultUnit { get; protected set; }
        /// <summary>
        /// ソフトで特別に利用する機構単位（単位系）
        /// </summary>
        protected MEC_TYPE SpecificUnit;

        /// <summary>
        /// conructor 
        /// </summary>
        /// <param name="doc">親ドキュメント</param>
        /// <param name="resInfo">分解能情報</param>
        /// <param name="unitInfoMan">機構単位情報取得マネージャ</param>
        /// <param name="gidAssosiateMan">GIDと機構単位関連付けマネージャ</param>
        /// <param name="paramItemMan">メンテナンスデータ（マスタ）マネージャ</param>
        /// <param name="hookgids">リンク対象GIDリスト</param>
        /// <param name="convertlist">ウィザードタイプリスト</param>
        public MechaSpecManager(IDocument doc, MechaSpecResolutionInfo resInfo, MechaSpecUnitInfoManager unitInfoMan,
                                    MechaSpecGidCalcAssosiateManager gidAssosiateMan,
                                    MechaSpecParameterItemManager paramItemMan,
                                    List<int> hookgids,
                                    Dictionary<int, MEC_TYPE> convertlist)
        {
            ClearError();
            Doc = doc;
            // The "as" cast yields null if the property is missing or is not an IDataManager. A
            // null data manager only shows up later, as failed reads.
            DataMan = doc.GetProperty("DataManager") as IDataManager;
            // A system that is not a SystemItem2 becomes null here and leads to the exception
            // below.
            SystemItem2 system = Doc.GetSystem() as SystemItem2;
            if( system != null )
            {
                ActuatorInfo = system.GetActuator();
            }
            // Construction fails with a plain Exception when there is no system or no actuator, so
            // every constructed manager has an ActuatorInfo.
            if (system == null || ActuatorInfo == null)
            {
                throw new Exception();
            }
            // The remaining dependencies are stored as given, without null checks.
            ResolInfo = resInfo;
            UnitInfoMan = unitInfoMan;
            GidAssosiateMan = gidAssosiateMan;
            ParamItemMan = paramItemMan;
            HookGidList = hookgids;
            ConvertWizardTypeList = convertlist;
        }

        /// <summary>
        /// 画面単位系を取得する（現状）
        /// </summary>
        protected int UsrPrmAccUnit
        {
            get 
            { 
                // Read fresh on every access, so each conversion follows the unit-system parameter
                // as it stands at that moment. The raw stored integer is used here, with no
                // divisor applied.
                try 
                { 
                    int? gid = ParamItemMan.GetGid(AccUnitCmdName); 
                    return DataMan.GetData((int)gid).GetValue(); 
                } 
                catch (Exception e) 
                { 
                    // Any failure, including a null GID whose (int) cast throws, is rethrown as
                    // InvalidOperationException with the original as inner exception.
                    throw new InvalidOperationException(e.Message, e); 
                } 
            }
        }

        /// <summary>
        /// 指定文字列キーの現在設定値取得（このクラス独自。当初、stcConvV3クラスで実装されていたdoc2View2doc系で必要になる）
        /// </summary>
        /// <param name="key">必須キー名: msprm_usga,msprm_usgb,msprm_uslead,msprm_usgear</param>
        /// <returns>対応する設定値</returns>
        protected virtual decimal GetDataManValue(string key)
        {
            // Casting a null GID to int throws InvalidOperationException. Callers that must not
            // fail catch this.
            int? gid = ParamItemMan.GetGid(key);
            // The stored integer is scaled by the parameter's divisor; for example, a raw 1250
            // with divisor 100 gives 12.5.
            return (decimal)DataMan.GetData((int)gid).GetValue() / ParamItemMan.GetDivisor((int)gid);
        }
        /// <summary>
        /// 指定文字列キーへ設置（このクラス独自。当初、stcConvV3クラスで実装されていたdoc2View2doc系で必要になる）
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        protected virtual void SetDataManValue(string key, int val)
        {
            // Skips the write when the value already matches. The comparison uses the divided
            // value from GetDataManValue, and val is written below as the item's raw Val.
            if (GetDataManValue(key) == val)
            {
                return;
            }

            int? gid = ParamItemMan.GetGid(key);
            // The data manager takes a list of DataItem entries. Here it holds the single
            // GID/value pair, with no error option.
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            list.Add(new DataItem() { Gid = (int)gid, Val = val });
            System.String errOpt = null;
            DataMan.SetValue(list, errOpt);
        }

        /// <summary>
        /// メンテナンスコードより、表示単位情報を保存する
        /// </summary>
        /// <param name="displayunit">パラメータに保存したい表示単位情報</param>
        public virtual void SaveDiaplayUnitParameter(MEC_TYPE displayunit)
        {
            // Stores the enum's integer value in the display-unit parameter.
            SetDataManValue(DisplayUnit, (int)displayunit);
        }
        /// <summary>
        /// メンテナンスコードより、表示単位情報を取得する
        /// </summary>
        /// <param name="paramchktype">false:単位系優先、true：単位チェック優先。（非正規データにより、assertした場合の例外処理が不定。リンクにより不正データが混入したときのみ対応。ミューテックスチェックなし）</param>
        /// <returns>表示単位</returns>
        public virtual MEC_TYPE GetDiaplayUnit(bool paramchktype)
        {
            // 0 is the result whenever no valid unit can be returned, including every caught
            // failure.
            MEC_TYPE define = 0;
            try
            {
                // The scaled value is truncated to an int before the enum check.
                int dispunit = (int)GetDataManValue(DisplayUnit);
                if (!Enum.IsDefined(typeof(MEC_TYPE), dispunit))
                {
                    // Leaving through the exception makes an undefined stored value return 0
                    // through the empty catch below.
                    throw new Exception();
                }
                else
                {
                    define = (MEC_TYPE)dispunit;
                }

                if (paramchktype)
                {
                    // In check mode, only STEP, DEGREES and MILLIMETERS are kept; any other
                    // defined value, such as INCHES, becomes 0.
                    if ((define != MEC_TYPE.STEP) && (define != MEC_TYPE.DEGREES) && (define != MEC_TYPE.MILLIMETERS))
                    {
                        define = 0;
                    }
                }
                else if ((define != 0) && (define != SpecificUnit))
                {
                    // In unit-system mode, only 0 or the current SpecificUnit is kept. For
                    // example, with SpecificUnit MILLIMETERS a stored DEGREES gives 0. Before
                    // SetUnitInformation has run, SpecificUnit holds the enum's default value.
                    define = 0;
                }
            }
            catch { }
            return define;
        }

        /// <summary>
        /// 機構計算情報取得
        /// </summary>
        /// <param name="unit">機構情報取得対象</param>
        /// <returns></returns>
        public virtual decimal? GetEnableMechaParameter(MEC_TYPE unit)
        {
            // null means no mechanism value could be produced.
            decimal? ret = null;
            try
            {
                decimal localval = default(decimal);
                // The user-entered parameters are used when the input-method parameter equals 1 or
                // the actuator's MechaForm is 0. Otherwise the actuator's series data is used.
                if (GetDataManValue(MechaSpecSelect) == 1 || ActuatorInfo.MechaForm == 0)
                {
                    if (TryGetDispUnitParamUsr(unit, ref localval))
                    {
                        ret = localval;
                    }
                }
                else
                {
                    if (TryGetDispUnitParamSeries(ref localval))
                    {
                        ret = localval;
                    }
                }
            }
            catch { }
            // Any exception, including one from the input-method read, ends as null.
            return ret;
        }

        /// <summary>
        /// 規定単位系へ変換する（回転は、機構情報の取得単位がユーザー設定化。リニアはアクチュエータ定義情報が規定）
        /// </summary>
        /// <param name="val">変換対象パラメータ</param>
        /// <returns>true:変換成功、false:変換失敗</returns>
        protected virtual bool TryGetDispUnitParamSeries(ref decimal val)
        {
            try
            {
                // The gear parameter is read before the actuator value, so a failed read here
                // makes the method return false.
                var gear = GetDataManValue(UsrGear);
                var mov = ActuatorInfo.MinMovement;

                // The result is the actuator's MinMovement as stored, with no change of unit.
                val = mov;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 規定単位系へ変換する（回転は、機構情報の取得単位がユーザー設定化。リニアはアクチュエータ定義情報が規定）
        /// </summary>
        /// <param name="unit">変換を希望する単位</param>
        /// <param name="val">変換対象パラメータ</param>
        /// <returns>true:変換成功、false:変換失敗</returns>
        protected virtual bool TryGetDispUnitParamUsr(MEC_TYPE unit,ref decimal val)
        {
            try
            {
                // All five user parameters are read scaled by their divisors. A failed read ends
                // in the catch and returns false.
                decimal deciplc = GetDataManValue(UsrDecimalPlace);
                decimal ga = GetDataManValue(UsrGA);
                decimal gb = GetDataManValue(UsrGB);
                decimal lead = GetDataManValue(UsrLead);
                decimal gear = GetDataManValue(UsrGear);

                // The lead is shifted by the decimal-place parameter; for example, lead 500 with
                // deciplc 2 becomes 5.
                lead /= (decimal)(Math.Pow(10, (double)deciplc));
                // A zero gear parameter means none was entered, so the actuator's own gear ratio
                // is used instead.
                if (gear == 0m)
                {
                    gear = ActuatorInfo.Gear;
                }
                MechaSpecViewParam inval = new MechaSpecViewParam(ga, gb, lead, gear, ResolInfo.Basic);
                // Converting the value 1 with the STEP calculation gives the display amount for
                // one step in the requested unit.
                decimal? outval = Doc2View(1,MEC_CALC.STEP,unit ,inval);
                // A null conversion result makes this attempt fail instead of storing a value.
                if (outval.HasValue)
                {
                    val = outval.Value;
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 物理値 → 画面表示値変換（ユーザー設定引数付き）
        /// </summary>
        /// <param name="val">　変換物理値</param>
        /// <param name="calc">　機構計算実メソッド群格納型</param>
        /// <param name="mtype">変換したい表示単位系</param>
        /// <returns>変換結果（null:失敗）</returns>
        public virtual decimal? Doc2View(decimal val, MEC_CALC calc, MEC_TYPE mtype)
        {
            // Builds parameters from the resolution and the stored GA, GB and lead values. Unlike
            // TryGetDispUnitParamUsr, the lead is not shifted by the decimal-place parameter and
            // no gear is passed.
            decimal? ret = null;
            try
            {
                IMechaSpecCalc calcfunc = UnitInfoMan.GetFormula(mtype, calc, UsrPrmAccUnit);

                MechaSpecViewParam calcpara = new MechaSpecViewParam(ResolInfo.Basic,
                                                                     GetDataManValue(UsrGA),
                                                                     GetDataManValue(UsrGB),
                                                                     GetDataManValue(UsrLead));
                ret = calcfunc.Doc2View(val, calcpara);
            }
            catch (Exception) { }
            // null when the formula lookup, a parameter read or the calculation throws.
            return ret;
        }

        /// <summary>
        /// 物理値 → 画面表示値変換（ユーザー設定単位引数付き、機構計算パラメータ任意指定、小数点桁数1桁固定）
        /// </summary>
        /// <param name="val">変換物理値</param>
        /// <param name="calc">機構計算実メソッド群格納型</param>
        /// <param name="mtype">変換したい表示単位系</param>
        /// <param name="calcPara">単位変換の計算用パラメータ（変換したい機構計算に応じて変更される）</param>
        /// <returns>変換結果（null:失敗）</returns>
        public virtual decimal? Doc2View(decimal val, MEC_CALC calc, MEC_TYPE mtype,MechaSpecViewParam calcPara)
        {
            // Uses the parameters supplied by the caller as they are; only the formula lookup
            // reads stored data.
            decimal? ret = null;
            try
            {
                IMechaSpecCalc calcfunc = UnitInfoMan.GetFormula(mtype, calc, UsrPrmAccUnit);
                ret = calcfunc.Doc2View(val, calcPara);
            }
            catch (Exception) { }
            return ret;
        }

        /// <summary>
        /// 物理値 → 画面表示値変換（ユーザー設定単位引数付き、機構計算パラメータ任意指定、小数点桁数1桁固定）
        /// </summary>
        /// <param name="val">変換物理値</param>
        /// <param name="calc">機構計算実メソッド群格納型</param>
        /// <param name="mtype">変換したい表示単位系</param>
        /// <param name="calcPara">単位変換の計算用パラメータ（変換したい機構計算に応じて変更される）</param>
        /// <returns>変換結果（null:失敗）</returns>
        public virtual decimal? Doc2View(decimal val, MEC_CALC calc, MEC_TYPE mtype, decimal calcPara)
        {
            // Passes a single decimal to the formula object's decimal overload instead of a
            // MechaSpecViewParam.
            decimal? ret = null;
            try
            {
                IMechaSpecCalc calcfunc = UnitInfoMan.GetFormula(mtype, calc, UsrPrmAccUnit);
                ret = calcfunc.Doc2View(val, calcPara);
            }
            catch (Exception) { }
            return ret;
        }

        /// <summary>
        /// 物理値 → 画面表示値変換（ユーザー設定引数付き）
        /// </summary>
        /// <param name="val">　変換物理値</param>
        /// <param name="gid">　機構計算実メソッド群格納型</param>
        /// <param name="mtype">　変換したい表示単位系</param>
        /// <returns>　変換結果（null:失敗）</returns>
        public virtual decimal? Doc2View(decimal val, int gid, MEC_TYPE mtype)
        {
            // GIDs without a registered calculation kind are returned unchanged, not as null.
            // Registered GIDs can still give null from the calculation overload.
            decimal? ret = null;
            try
            {
                MEC_CALC? calctype = GidAssosiateMan.GetCalc(gid);
                ret = calctype.HasValue ? Doc2View(val, calctype.Value, mtype) : val;
            }
            catch (Exception) { }
            return ret;
        }

        /// <summary>
        /// 物理値 → 画面表示値変換（ユーザー設定単位引数付き、機構計算パラメータ任意指定、小数点桁数可変）
        /// </summary>
        /// <param name="val">変換物理値</param>
        /// <param name="gid">機構計算実メソッド群格納型</param>
        /// <param name="mtype">変換したい表示単位系</param>
        /// <param name="minpos">桁数</param>
        /// <returns>変換結果（null:失敗）</returns>
        public virtual decimal? Doc2View(decimal val, int gid, MEC_TYPE mtype, decimal minpos)
        {
            // The calculation kind comes from the GID; minpos goes straight to the formula object
            // as its decimal parameter.
            decimal? ret = null;
            try
            {
                MEC_CALC? calctype = GidAssosiateMan.GetCalc(gid);
                if (calctype.HasValue)
                {
                    IMechaSpecCalc calcfunc = UnitInfoMan.GetFormula(mtype, calctype.Value, UsrPrmAccUnit);
                    ret = calcfunc.Doc2View(val, minpos);
                }
                else
                {
                    // An unregistered GID needs no conversion, so the input is passed through.
                    ret = val;
                }
            }
            catch (Exception) { }
            return ret;
        }

        /// <summary>
        /// 画面表示値 → 物理値変換（ユーザー設定引数付き、機構計算パラメータ任意指定、小数点桁数1桁固定）
        /// </summary>
        /// <param name="val">変換対象表示値</param>
        /// <param name="calc">機構計算実メソッド群格納型</param>
        /// <param name="mtype">変換したい表示単位系</param>
        /// <returns>変換結果（null:失敗）</returns>
        public virtual decimal? View2Doc(decimal val, MEC_CALC calc, MEC_TYPE mtype)
        {
            decimal? ret = null;
            try
            {
                // Inverse of the matching Doc2View: it uses the same formula lookup and the same
                // parameter set built from stored values, but calls View2Doc on the formula
                // object.
                IMechaSpecCalc calcfunc = UnitInfoMan.GetFormula(mtype, calc, UsrPrmAccUnit);

                // The argument order matches the Doc2View overload that builds its own parameters,
                // so both directions use the same inputs.
                MechaSpecViewParam calcpara = new MechaSpecViewParam(ResolInfo.Basic,
                                                                     GetDataManValue(UsrGA),
                                                                     GetDataManValue(UsrGB),
                                                                     GetDataManValue(UsrLead));
                ret = calcfunc.View2Doc(val, calcpara);
            }
            catch (Exception) { }
            return ret;
        }

        /// <summary>
        /// 画面表示値 → 物理値変換（ユーザー設定単位引数付き）
        /// </summary>
        /// <param name="val">　変換対象表示値</param>
        /// <param name="gid">　機構計算実メソッド群格納型</param>
        /// <param name="mtype">　変換したい表示単位系</param>
        /// <returns>　変換結果（null:失敗）</returns>
        public virtual decimal? View2Doc(decimal val, int gid, MEC_TYPE mtype)
        {
            decimal? ret = null;
            try
            {
                MEC_CALC? calctype = GidAssosiateMan.GetCalc(gid);
                // As in the GID-based Doc2View, an unregistered GID leaves the value unchanged.
                ret = calctype.HasValue ? View2Doc(val, calctype.Value, mtype) : val;
            }
            catch (Exception) { }
            return ret;
        }

        /// <summary>
        /// 画面表示値 → 物理値変換（ユーザー設定単位引数付き、機構計算パラメータ任意指定、小数点桁数可変）
        /// </summary>
        /// <param name="val">変換対象表示値</param>
        /// <param name="gid">機構計算実メソッド群格納型</param>
        /// <param name="mtype">変換したい表示単位系</param>
        /// <param name="minpos">桁数</param>
        /// <returns>変換結果（null:失敗）</returns>
        public virtual decimal? View2Doc(decimal val, int gid, MEC_TYPE mtype, decimal minpos)
        {
            decimal? ret = null;
            try
            {
                // Gives null only if the lookup or the calculation throws, or the formula object
                // returns null.
                MEC_CALC? calctype = GidAssosiateMan.GetCalc(gid);
                if (calctype.HasValue)
                {
                    IMechaSpecCalc calcfunc = UnitInfoMan.GetFormula(mtype, calctype.Value, UsrPrmAccUnit);
                    ret = calcfunc.View2Doc(val, minpos);
                }
                else
                {
                    ret = val;
                }
            }
            catch (Exception) { }
            return ret;
        }

        /// <summary>
        /// 画面表示値 → 物理値変換（ユーザー設定単位引数付き、機構計算パラメータ任意指定、小数点桁数可変）
        /// </summary>
        /// <param name="val">変換対象表示値</param>
        /// <param name="calc">機構計算実メソッド群格納型</param>
        /// <param name="mtype">変換したい表示単位系</param>
        /// <param name="minpos">桁数</param>
        /// <returns>変換結果（null:失敗）</returns>
        public virtual decimal? View2Doc(decimal val, MEC_CALC calc, MEC_TYPE mtype, decimal minpos)
        {
            decimal? ret = null;
            try
            {
                IMechaSpecCalc calcfunc = UnitInfoMan.GetFormula(mtype, calc, UsrPrmAccUnit);
                // Same as the GID overload, but the caller gives the calculation kind directly.
                ret = calcfunc.View2Doc(val, minpos);
            }
            catch (Exception) { }
            return ret;
        }

        /// <summary>
        /// 機構単位毎の現在小数点桁数取得
        /// </summary>
        /// <param name="mType">機構単位</param>
        /// <param name="mCalc">機構計算コード族</param>
        /// <returns>有効小数点桁数</returns>
        public virtual int? GetMaxDecimalDigit(MEC_TYPE mType, MEC_CALC mCalc)
        {
            // Unlike the conversions, this does not catch: an InvalidOperationException from
            // UsrPrmAccUnit reaches the caller.
            return UnitInfoMan.GetDigit(mType, mCalc, UsrPrmAccUnit);
        }

        /// <summary>
        /// GID（数値データ）毎の現在小数点桁数取得
        /// </summary>
        /// <param name="mType">機構単位</param>
        /// <param name="gid">機構情報を保持しているGID</param>
        /// <returns>有効小数点桁数</returns>
        public virtual int? GetMaxDecimalDigit(MEC_TYPE mType,int gid)
        {
            // null for a GID with no registered calculation kind.
            MEC_CALC? calc = GidAssosiateMan.GetCalc(gid);
            if (calc.HasValue)
            {
                return GetMaxDecimalDigit(mType,calc.Value);
            }
            return null;
        }

        /// <summary>
        /// 機構単位文字列で、定義型を返却する
        /// </summary>
        /// <param name="unitname">機構単位文字列</param>
        /// <returns>機構単位定義型</returns>
        public virtual MEC_TYPE? FindMechaType(string unitname)
        {
            // Returns the unit-info manager's result as is, null when the name is not found.
            MEC_TYPE? ret = UnitInfoMan.SerchMechaType(unitname);
            if (ret.HasValue)
            {
                return (MEC_TYPE?)ret.Value;
            }
            return null;
        }

        /// <summary>
        /// ドライバ用分解能一致判定（Gidリスト判定）
        /// </summary>
        /// <param name="resol">校正対象分解能</param>
        /// <returns>true:分解能が一致する、false:分解能が一致しない</returns>
        public virtual bool CheckResolutionRange(decimal resol)
        {
            // Tests the resolution against the set held by the resolution info.
            return ResolInfo.Contains(resol);
        }

        /// <summary>
        /// 機構単位、機構計算を指定して、アプリ共通画面で利用される単位系を返却する
        /// </summary>
        /// <param name="mType">機構単位</param>
        /// <param name="mCalc">機構計算</param>
        /// <param name="accUnit">単位系</param>
        /// <returns>機構単位系</returns>
        public virtual string GetUnit(MEC_TYPE mType, MEC_CALC mCalc,int accUnit)
        {
            string ret = null;
            try
            {
                // Unlike the overload below, the unit-system value comes from the caller.
                ret = UnitInfoMan.FindUnit(mType, mCalc, accUnit);
            }
            catch { }
            return ret;
        }

        /// <summary>
        /// 機構単位、機構計算を指定して、アプリ共通画面で利用される単位系を返却する
        /// </summary>
        /// <param name="mType">機構単位</param>
        /// <param name="mCalc">機構計算</param>
        /// <returns>機構単位系</returns>
        public virtual string GetUnit(MEC_TYPE mType, MEC_CALC mCalc)
        {
            string ret = null;
            try
            {
                // A failed UsrPrmAccUnit read is caught here and gives null.
                ret = GetUnit(mType, mCalc, UsrPrmAccUnit);
            }
            catch { }
            return ret;
        }

        /// <summary>
        /// 機構単位、機構計算を指定して、所属する単位系がチェック可能な表示単位系を列挙する
        /// </summary>
        /// <param name="mType">機構単位</param>
        /// <param name="mCalc">機構計算</param>
        /// <returns>設定可能な機構単位系、列挙（IEnumerable&lt;string&gt;）</returns>
        public virtual IEnumerable<string> GeAlltUnit(MEC_TYPE mType, MEC_CALC mCalc)
        {
            try
            {
                // Failures give null instead of an empty sequence.
                return UnitInfoMan.FindAllUnit(mType, mCalc);
            }
            catch {}
            return null;
        }

        /// <summary>
        /// 校正対象分解能を取得する
        /// </summary>
        /// <returns>分解能</returns>
        public virtual int GetResolution()
        {
            // Returns the basic resolution, the same value that the conversions put into
            // MechaSpecViewParam.
            return ResolInfo.Basic;
        }

        /// <summary>
        /// 機構計算対象GIDかを絞り込む
        /// </summary>
        /// <param name="gids">現在編集値のGID</param>
        /// <returns>bool：true:機構計算対象GID、false:機構計算対象以外GID</returns>
        public virtual bool IsExistGid(List<int> gids)
        {
            // A null list counts as "no mechanism GID", and so does an empty one.
            if (gids == null)
            {
                return false;
            }
            foreach (int gid in gids)
            {
                // One matching GID is enough; the remaining GIDs are not checked.
                if (HookGidList.Contains(gid))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 機構単位情報取得初期化
        /// </summary>
        /// <param name="isSave">機構単位情報保存を利用するか</param>
        /// <param name="specificUnit">強制機構情報を利用する場合に、機構単位情報を登録する</param>
        public virtual void SetUnitInformation(bool isSave,MEC_TYPE? specificUnit = null)
        {
            // An explicit unit wins. Otherwise the stored display unit is read in unit-system
            // mode, which compares it with the SpecificUnit left by the previous call.
            MEC_TYPE localdispunit = specificUnit == null ? GetDiaplayUnit(false) : specificUnit.Value;
            // The wizard type is read even when a unit is given. This read is not caught, so a
            // missing parameter makes the whole method throw.
            MEC_TYPE wizard = WizardType2MechaType((int)GetDataManValue(WizardType));

            // 0:入力無し。の場合、ウィザード対応情報設定
            localdispunit = localdispunit == 0 ? wizard : localdispunit;

            // マスク情報
            Tuple<MEC_TYPE, MEC_TYPE> mask = UnitInfoMask(localdispunit);
            // For example, a stored display unit of 0 with a wizard type mapping to MILLIMETERS
            // gives the mask (MILLIMETERS, MILLIMETERS). A stored STEP gives (DEGREES, STEP).
            SpecificUnit = mask.Item1;
            DefaultUnit = mask.Item2;

            if (isSave)
            {
                // The unit saved is DefaultUnit from the mask, not the input unit; for example, an
                // input of INCHES saves STEP.
                SaveDiaplayUnitParameter(DefaultUnit);
            }
        }

        /// <summary>
        /// ウィザードタイプを、機構単位に逆引きする
        /// </summary>
        /// <param name="wizardtype">ウィザードタイプ</param>
        /// <returns>機構単位</returns>
        protected virtual MEC_TYPE WizardType2MechaType(int wizardtype)
        {
            // Wizard types missing from the list map to 0, the same value that stands for "no
            // unit" in GetDiaplayUnit.
            MEC_TYPE ret;
            if (ConvertWizardTypeList.ContainsKey(wizardtype))
            {
                ret = ConvertWizardTypeList[wizardtype];
            }
            else
            {
                ret = 0;
            }
            return ret;
        }
        
        /// <summary>
        /// ウィザードタイプ上書き確認要求
        /// </summary>
        /// <returns>true:実施した、false:実施していない</returns>
        public virtual bool RequestOverWriteWizType()
        {
            bool ret = false;
            // Looks up the system and actuator again instead of using ActuatorInfo, and returns
            // false if either is missing.
            SystemItem2 system = Doc.GetSystem() as SystemItem2;
            ActuatorItem act = system != null ? system.GetActuator() : null;
            int? gid = ParamItemMan.GetGid(WizardType);
            if (system == null ||act == null || gid == null)
            {
                return false;
            }

            // Only actuators with a nonzero MechaForm carry an initial wizard type that is applied
            // here.
            if (act.MechaForm != 0)
            {

                // The current wizard type is truncated to an int so it can be compared with the
                // integer initial values.
                int curwiztype = (int)GetDataManValue(WizardType);
                // InitializeParameter pairs hold a GID in Item1 and its initial value in Item2;
                // only pairs for the wizard-type GID are used.
                foreach (Tuple<int, int> item in act.InitializeParameter)
                {
                    if (gid.Value == item.Item1)
                    {
                        // A matching pair that already equals the current value is skipped, and
                        // the scan goes on to later pairs.
                        if (curwiztype != item.Item2)
                        {
                            SetDataManValue(WizardType, item.Item2);
                            // The value is written in both cases, but true is returned only when
                            // the previous wizard type was 0. Replacing a nonzero type returns
                            // false.
                            if (curwiztype != 0)
                            {
                                break;
                            }
                            ret = true;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 画面の単位情報を初期化する
        /// </summary>
        /// <param name="specificUnit">強制する機構情報を指定する</param>
        /// <returns>Item1:特定機構単位、Item2:ディフォルト機構単位</returns>
        protected virtual Tuple<MEC_TYPE, MEC_TYPE> UnitInfoMask(MEC_TYPE specificUnit)
        {
            // Item1 becomes SpecificUnit and Item2 becomes DefaultUnit.
            Tuple<MEC_TYPE, MEC_TYPE> ret;
            switch (specificUnit)
            {
                case MEC_TYPE.STEP:
                    // STEP, INCHES and every unlisted value give (DEGREES, STEP), so degrees stay
                    // selectable while the driver works in steps.
                    ret = new Tuple<MEC_TYPE, MEC_TYPE>(MEC_TYPE.DEGREES, MEC_TYPE.STEP);
                    break;
                case MEC_TYPE.INCHES:
                    ret = new Tuple<MEC_TYPE, MEC_TYPE>(MEC_TYPE.DEGREES, MEC_TYPE.STEP);
                    break;
                case MEC_TYPE.MILLIMETERS:
                    // MILLIMETERS and DEGREES map to themselves in both items.
                    ret = new Tuple<MEC_TYPE, MEC_TYPE>(MEC_TYPE.MILLIMETERS, MEC_TYPE.MILLIMETERS);
                    break;
                case MEC_TYPE.DEGREES:
                    ret = new Tuple<MEC_TYPE, MEC_TYPE>(MEC_TYPE.DEGREES, MEC_TYPE.DEGREES);
                    break;
                default:
                    ret = new Tuple<MEC_TYPE, MEC_TYPE>(MEC_TYPE.DEGREES, MEC_TYPE.STEP);
                    break;
            }
            return ret;
        }

		/// <summary>
		/// 単位系マスク情報から、画面に表示されるコンボボックス項目を取得する
		/// </summary>
		/// <param name="anyunit">単位系マスクマスク情報</param>
		/// <returns>設定すべき機構単位一覧、Item1：機構単位を示す値、Item2:機構単位の文字列、Item3:選択すべきか</returns>
        public virtual List<Tuple<int, string, bool>> GetModel(MEC_TYPE anyunit)
        {
            // For example, anyunit STEP gives the mask (DEGREES, STEP), so the list has step true,
            // millimeters false and degrees true.
            Tuple<MEC_TYPE, MEC_TYPE> mask = UnitInfoMask(anyunit);

            // The step entry is always selectable. Only one of millimeters or degrees is enabled,
            // chosen by the mask's first item. The ids 0, 2 and 3 are the same keys used in
            // funcList.
            return new List<Tuple<int, string, bool>>()
            {
                new Tuple<int, string, bool>(0, FunctionNameStep, true),
                new Tuple<int, string, bool>(2, FunctionNameMm, mask.Item1 == MEC_TYPE.MILLIMETERS),
                new Tuple<int, string, bool>(3, FunctionNameDeg, mask.Item1 == MEC_TYPE.DEGREES),
            };
        }


        /// <summary>
        /// 単位系マスク情報から、画面に表示されるコンボボックス項目を取得する
        /// </summary>
        /// <returns>設定すべき機構単位一覧、Item1：機構単位を示す値、Item2:機構単位の文字列、Item3:選択すべきか</returns>
        public virtual List<Tuple<int, string, bool>> GetModel()
        {
            // Uses the SpecificUnit set by the last SetUnitInformation call.
            return GetModel(SpecificUnit);
        }

		#region エラー（ILastError）
        /// <summary>
        /// 最終エラー情報
        /// </summary>
        public int LastError { get; protected set; }
        /// <summary>
        /// エラー情報をクリアする
        /// </summary>
        virtual public void ClearError()
        {
            LastError = (int)SatError.ERR_NONE;
        }
        /// <summary>
        /// エラーコードを見て、所属クラスの番地をオフセットします
        /// </summary>
        /// <param name="errorCode">設定するエラーコードを指定します。</param>
        /// <returns>オブジェクトのエラーコード番地の開始</returns>
        private int GetLastError(int errorCode)
        {
            // Adds the raw code to two fixed constants to move it into this class's error code
            // range.
            return (errorCode + 402653184 + 44695552);
        }

        /// <summary>
        /// 指定されたエラーコードを確認して、オブジェクトのエラーコード番地に指定して、オブジェクトのLastErrorプロパティを変更します。
        /// </summary>
        /// <param name="errorCode">設定するエラーコードを指定します。</param>
        private void SetLastError(int errorCode)
        {
            LastError = GetLastError(errorCode);
        }
        #endregion

        /// <summary>
        /// メモリ解放
        /// </summary>
        public virtual void MemoryRelease()
        {
            MEXE02CommonLib.MemoryRelease release = new MEXE02CommonLib.MemoryRelease();
            // Passes this instance to the common library's MemRelease.
            release.MemRelease(this);
        }

	}
}
