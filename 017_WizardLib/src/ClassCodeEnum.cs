namespace WizardLib
{
    /// DLLごとのコード
    internal enum LibraryCode
    {
        /// ウィザードライブラリ
        WIZARDLIB_DLL = unchecked((int)0x48000000),
    }

    /// クラスごとのコード
    internal enum ClassCode
    {
        /// ウィザード管理子
        WIZARDMANAGER = 0x000000,

        /// ウィザード管理子パーサ
        WIZARDMANAGERPARSER = 0x010000,

        /// シナリオクラス
        SCENARIO = 0x020000,

        /// シーンクラス
        SCENE = 0x030000,

        /// ウィザード画面
        WIZARDVIEW = 0x040000,

        /// ウィザード画面パーサ
        WIZARDVIEWPARSER = 0x050000,

        /// ウィザードベースパーサ
        WIZARDBASEPARSER = 0x060000,

        /// ウィザード操作
        WIZARDFUNCTION = 0x070000,

        /// ウィザード操作パーサ
        WIZARDFUNCTIONPARSER = 0x080000,

        /// ウィザード画面管理
        AZWIZARDVIEWMANAGER = 0x090000,

        /// ウィザード画面管理パーサ
        AZWIZARDVIEWMANAGERPARSER = 0x0A0000,

        /// アクチュエータ型式選択
        ACCSETUPUNIT = 0x0B0000,

        /// アクチュエータ型式選択パーサ
        ACCSETUPUNITPARSER = 0x0C0000,

        /// 機構条件入力
        MECHAINFO = 0x0D0000,

        /// 機構条件入力パーサ
        MECHAINFOPARSER = 0x0E0000,

        /// 分解能設定
        RESOLUTIONSETUP = 0x0F0000,

        /// 分解能設定パーサ
        RESOLUTIONSETUPPARSER = 0x100000,

        /// 機構種別選択
        SELECTMECHATYPE = 0x110000,

        /// 機構種別選択パーサ
        SELECTMECHATYPEPARSER = 0x120000,

        /// 表示単位設定
        SETUPDISPLAYUNIT = 0x130000,

        /// 表示単位設定パーサ
        SETUPDISPLAYUNITPARSER = 0x140000,

        /// 最小移動量、送り量設定
        SETUPMINMOVE = 0x150000,

        /// 最小移動量、送り量設定パーサ
        SETUPMINMOVEPARSER = 0x160000,

        /// 入力結果表示
        SUMMARY = 0x170000,

        /// 入力結果表示パーサ
        SUMMARYPARSER = 0x180000,
    }
}
