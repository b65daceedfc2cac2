using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 敷居値データを保持するインターフェイス
    /// </summary>
    public interface IMechaSpecManager
    {
        /// <summary>
        /// ギアレシオの入力分解能誤差チェックメソッド
        /// </summary>
        /// <param name="resol">分解能</param>
        /// <returns>入力分解能誤差範囲内の場合TRUE</returns>
        bool CheckResolutionRange(Decimal resol);

        /// <summary>
        /// 機械スペックデータをもとに、ギア比、リード、機種区分から単位を取得する
        /// </summary>
        /// <param name="mType">機種区分</param>
        /// <param name="mCalc">演算区分</param>
        /// <param name="accUnit">加速時間単位制御(MEC_CALC.ACCのときのみ)</param>
        /// <returns>
        /// mType,mCalc,accUnitから取得した単位<br />
        /// ※なにも取得できない場合は"-"
        /// </returns>
        string GetUnit(MEC_TYPE mType, MEC_CALC mCalc, int accUnit);

        /// <summary>
        /// 機械スペックデータをもとに、ギア比、リード、機種区分から単位を取得する
        /// </summary>
        /// <param name="mType">機種区分</param>
        /// <param name="mCalc">演算区分</param>
        /// <returns>
        /// mType,mCalcから取得した単位<br />
        /// ※なにも取得できない場合は"-"
        /// </returns>
        string GetUnit(MEC_TYPE mType, MEC_CALC mCalc);

        /// <summary>
        /// 機械スペックデータをもとに、ギア比、リード、機種区分から単位を取得する
        /// </summary>
        /// <param name="mType">機種区分</param>
        /// <param name="mCalc">演算区分</param>
        /// <returns>
        /// mType,mCalcから取得した単位演算配列<br />
        /// ※なにも取得できない場合は空配列
        /// </returns>
        IEnumerable<string> GeAlltUnit(MEC_TYPE mType, MEC_CALC mCalc);

        /// <summary>
        /// 表示用分解能取得機能
        /// </summary>
        int GetResolution();

        /// <summary>
        /// 機械スペックデータをもとに、小数点有効桁数を取得する
        /// </summary>
        /// <param name="mType">機種区分</param>
        /// <param name="mCalc">演算区分</param>
        /// <returns>
        /// mType,mCalcから取得した小数点以下有効桁数<br />
        /// ※機械スペックデータから取得できない場合は<br />
        /// 　小数点以下有効桁数を表示画面領域から取得するの最大値を返す。
        /// </returns>
        int? GetMaxDecimalDigit(MEC_TYPE mType, MEC_CALC mCalc);

        ////////////////////////////////////////////
        //  以下、Doc to View / View to Doc 関連  //
        ////////////////////////////////////////////

        /// <summary>
        /// Doc2View時変換係数
        /// </summary>
        decimal? Doc2View(decimal val, MEC_CALC calc, MEC_TYPE mtype, MechaSpecViewParam calcPara);
        /// <summary>
        /// Doc2View時変換係数
        /// </summary>
        decimal? Doc2View(decimal val, MEC_CALC calc, MEC_TYPE mtype);

        //////////////////////
        // 機種情報変更関連 //
        //////////////////////

        /// <summary>
        /// MulだけでPulseとLevelとPulse2が対応する機種を取得する
        /// </summary>
        /// <returns>一致した機種Index,機種名Pair群</returns>
        List<Tuple<int, string, bool>> GetModel(MEC_TYPE anyunit);

        /// <summary>
        /// MulだけでPulseとLevelとPulse2が対応する機種を取得する
        /// </summary>
        /// <returns>一致した機種Index,機種名Pair群</returns>
        List<Tuple<int, string, bool>> GetModel();

        /// <summary>
        /// 演算対象とする情報の保持先を切り替える
        /// </summary>
        /// <param name="isSave">新たにデータリストを保存するか</param>
        /// <param name="specificUnit">明示的に指定する際に取得先</param>
        /// <remarks>
        /// 機種情報が変更される前にデータを保持するスイッチ
        /// </remarks>
        void SetUnitInformation(bool isSave, MEC_TYPE? specificUnit = null);

        /// <summary>
        /// 設置するXmlの形式を知らせる
        /// </summary>
        bool RequestOverWriteWizType();
    }
    /// <summary>
    /// 敷居値を表示用に変換するインターフェイス
    /// </summary>
    public interface IMechaSpecViewManager
    {
        /// <summary>
        /// 表示可能領域の表示状態
        /// </summary>
        bool IsViewUpdate
        {
            // Read-only: callers can ask whether the display area is in an updatable state, but
            // cannot force it through this interface.
            get;
        }

        /// <summary>
        /// パラメータや表示の検索用の文字列を型式に変換する
        /// </summary>
        /// <param name="mecha">検索用の文字列</param>
        /// <returns>型式</returns>
        MEC_TYPE? ConvertMechaType(String mecha);

        /// <summary>
        /// 表示用単位を更新する
        /// </summary>
        /// <param name="mtype">機種区分</param>
        /// <param name="ischeckoverflow">データが範囲外でも表示を滅却するか</param>
        /// <returns>ErrorのときFALSE</returns>
        bool SetDisplayUnit(MEC_TYPE mtype, bool ischeckoverflow = false);
        /// <summary>
        /// 以下のアイテムを更新する<br/>
        /// ・解像度+表示小数点::<br/>
        /// ・コンボボックスの選択ボックスの表示項目::必要な場所でのみ<br/>
        /// ・コンボボックスのデータリスト実体::必要な場所でのみ<br/>
        /// </summary>
        bool SetDisplayResource(bool dispunitfilter, decimal minpos, MEC_TYPE mtype);
        /// <summary>
        /// 以下のアイテムを更新する。<br/>
        /// ・コンボボックスの選択ボックスの表示項目::必要な場所でのみ<br/>
        /// ・コンボボックスのデータリスト実体::必要な場所でのみ<br/>
        /// </summary>
        bool SetDisplayResource(bool dispunitfilter, decimal minpos);
        /// <summary>
        /// 以下のアイテムを更新する。<br/>
        /// ・コンボボックスの選択ボックスの表示項目::必要な場所でのみ<br/>
        /// ・コンボボックスのデータリスト実体::必要な場所でのみ<br/>
        /// </summary>
        bool SetDisplayResource(bool dispunitfilter);
        /// <summary>
        /// 指定したGIDを含んでいるか
        /// </summary>
        /// <param name="gids">更新したいGIDのリスト</param>
        bool CheckUpdateGID(List<int> gids);
        /// <summary>
        /// 指定したGIDを取得する<br />
        /// 参照するモードは最終更新時のものを使用する。
        /// </summary>
        /// <param name="val">変換対象</param>
        /// <param name="gid">GID</param>
        /// <returns>変換後の値、失敗時はnull</returns>
        Decimal? Doc2View(decimal val, Int32 gid);
        /// <summary>
        /// 指定したGIDを取得する
        /// </summary>
        /// <param name="val">変換対象</param>
        /// <param name="calc">演算区分</param>
        /// <returns>変換後の値、失敗時はnull</returns>
        Decimal? Doc2View(decimal val, MEC_CALC calc);

        /// <summary>
        /// 指定したGIDを含んでいるかの処理
        /// </summary>
        /// <param name="val">更新する値</param>
        /// <param name="gid">GID</param>
        /// <returns>変換後の値、失敗時はnull</returns>
        Decimal? View2Doc(decimal val, Int32 gid);
        /// <summary>
        /// 指定したGIDを取得する<br/>
        /// 参照するモードは最終更新時のものを使用する。
        /// </summary>
        /// <param name="val">変換対象</param>
        /// <param name="calc">演算区分</param>
        /// <returns>変換後の値、失敗時はnull</returns>
        Decimal? View2Doc(decimal val, MEC_CALC calc);
        /// <summary>
        /// view用の小数点有効桁数に合わせて、文字列に変換する
        /// </summary>
        string StringFormat(decimal val, String format = null);

        /// <summary>
        /// 文字列比較に使用する正規表現を作成
        /// </summary>
        /// <param name="word">変換対象の文字列</param>
        /// <returns>入力した文字列を正規表現に変換したもの</returns>
        string ReplaceWordRegex(string word);

        /// <summary>
        /// 有効桁数を取得する
        /// </summary>
        /// <param name="val">小数点部分を持つ数値</param>
        /// <returns>小数点以下の桁数数</returns>
        int CountDecimal(decimal val);

        /// <summary>
        /// 指定したGIDの表示有効細数点以下桁数を取得する
        /// </summary>
        /// <param name="gid">GID</param>
        /// <returns>現在の表示で使用される小数点以下桁数</returns>
        int ValidDecimalPlace(int gid);

        /// <summary>
        /// すべての表示を更新する
        /// </summary>
        /// <returns>処理に成功したらtrue</returns>
        bool UpdateAllView();

        /// <summary>
        /// ツールバーを更新する
        /// </summary>
        /// <returns>処理に成功したらtrue</returns>
        bool UpdateToolBar();

        /// <summary>
        /// 表示を更新する
        /// </summary>
        /// <returns>処理に成功したらtrue</returns>
        bool UpdateView();

        /// <summary>
        /// リソースの変換情報を更新する
        /// </summary>
        void UpdateResourceConverter();

        /// <summary>
        /// 指定単位までの機種を取得する
        /// </summary>
        /// <param name="unit">機種インデックス</param>
        /// <returns>機種インデックス</returns>
        IEnumerable<int> GetConfigurableUnits(MEC_TYPE unit);
    }

    /// <summary>
    /// 機械スペックのユーザデータを表すクラスです。
    /// </summary>
    public enum MEC_TYPE
    {
        /// <summary>
        /// No member means "unspecified". That case is expressed as null on MEC_TYPE?, as in
        /// SetUnitInformation and ConvertMechaType, not by a value here. The numbers are set
        /// explicitly, and GetConfigurableUnits takes a MEC_TYPE but returns plain ints, so code
        /// converting between the two depends on these numbers not shifting.
        /// </summary>
        STEP = 0,   //!< ステップの機構
        REV  = 1,   //!< 回転の機構
        MM   = 2,   //!< リニアの機構
        DEG  = 3,   //!< 角度の機構
        // The names the mechanism-spec manager of VT1Lib uses for the same numbers.
        INCHES      = REV,
        MILLIMETERS = MM,
        DEGREES     = DEG,
    }

    /// <summary>
    /// 機械スペックのデータ計算項目を表すクラスです。
    /// </summary>
    public enum MEC_ITEM
    {
        /// <summary>
        /// GA is the denominator side of the gear ratio. A ratio can only be formed from GA and GB
        /// when GA is non-zero.
        /// </summary>
        GA   = 0,   //!< ギア比DEN側
        /// <summary>
        /// GB is kept as a separate item from GA, so each side of the ratio is read and written on
        /// its own.
        /// </summary>
        GB   = 1,   //!< ギア比MUL側
        TYPE = 2,   //!< 機種区分
        LEAD = 3,   //!< リード
    }

    /// <summary>
    /// 機械スペックの演算区分を表すクラスです。
    /// </summary>
    public enum MEC_CALC
    {
        /// <summary>
        /// GetUnit, GetMaxDecimalDigit and Doc2View are keyed by the pair (MEC_TYPE, MEC_CALC).
        /// Every member added here multiplies the cases an implementation must handle: today that
        /// is 4 types × 3 calculations = 12.
        /// </summary>
        POS   = 0,  //!< 位置データの演算
        VEL   = 1,  //!< 速度データの演算
        /// <summary>
        /// Only this value makes GetUnit's accUnit argument take effect. For POS and VEL, that
        /// argument is documented as not applying.
        /// </summary>
        ACC   = 2,  //!< 加速データの演算
        SPD     = VEL,  //!< 速度データの演算 (VT1Lib's name)
        STEP    = 3,  //!< 1ステップ当たりの表示値の演算
        REVERSE = 4,  //!< 逆数（表示単位1当たり）の演算
    }

}
