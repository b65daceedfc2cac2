using System.Windows.Forms;
using MEXE02CommonLib;
using MEXE02CommonLib.STD;
using MEXE02CommonLib.Util;
using MEXE02CommonLib.OBS;
using WizardLib.Function;
using Wizard = WizardLib;
using WizardLib.View.AZ;
using WizardLib.Properties;

namespace WizardLib.View.AZ
{
    /// <summary>
    /// Values are implicit, 0 to 3 in declaration order, so inserting or reordering members
    /// renumbers them.
    /// </summary>
    public enum WizardType
    {
        /// モータ単軸
        MotorOnly,
        /// リニアボールねじ軸
        Linear,
        /// ベルト軸
        Belt,
        /// テーブル軸
        Table,
    }

    /// <summary>
    /// Each LabeledEnum label must match a bitmap name in Resources, e.g. mmove_BallGear shows
    /// linearGear_300_250. Values are explicit and run 0 to 17 without gaps. Several names share
    /// one image kind across groups, e.g. lead_Linear uses ballscrew_230_180 while mecha_BallScrew
    /// uses gearPulley_350_170.
    /// </summary>
    internal enum MechaImage
    {
        /// リニアボールねじ軸
        [LabeledEnum("ballscrew_230_180")]
        lead_Linear = 0,

        /// ベルト駆動軸
        [LabeledEnum("belt_230_180")]
        lead_Belt = 1,

        /// モータ単軸
        [LabeledEnum("motorOnly_350_170")]
        mecha_MotorOnly = 2,

        /// リニアボールねじ軸
        [LabeledEnum("gearPulley_350_170")]
        mecha_BallScrew = 3,

        /// ベルト駆動軸
        [LabeledEnum("belt_350_170")]
        mecha_Belt = 4,

        /// テーブル軸
        [LabeledEnum("table_350_170")]
        mecha_Table = 5,

        /// 減速機 - ギア
        [LabeledEnum("gear_170_170")]
        reduce_Gear = 6,

        /// 減速機 - プーリ
        [LabeledEnum("pulley_170_170")]
        reduce_Pulley = 7,

        /// モータ単軸
        [LabeledEnum("motor_300_250")]
        mmove_MotorOnly = 8,

        /// リニアボールねじ軸 - モータ直結
        [LabeledEnum("linearMotor_300_250")]
        mmove_BallMotor = 9,

        /// リニアボールねじ軸 - ギア駆動
        [LabeledEnum("linearGear_300_250")]
        mmove_BallGear = 10,

        /// リニアボールねじ軸 - プーリ駆動
        [LabeledEnum("linearPulley_300_250")]
        mmove_BallPulley = 11,

        /// ベルト軸 - ベルト直接取り出し
        [LabeledEnum("beltMotor_300_250")]
        mmove_BeltOnly = 12,

        /// ベルト軸 - ギア駆動
        [LabeledEnum("beltGear_300_250")]
        mmove_BeltGear = 13,

        /// ベルト軸 - プーリ駆動
        [LabeledEnum("beltPulley_300_250")]
        mmove_BeltPulley = 14,

        /// テーブル軸 - ベルト直接取り出し
        [LabeledEnum("tableMotor_300_250")]
        mmove_TableOnly = 15,

        /// テーブル軸 - ギア駆動
        [LabeledEnum("tableGear_300_250")]
        mmove_TableGear = 16,

        /// テーブル軸 - プーリ駆動
        [LabeledEnum("tablePulley_300_250")]
        mmove_TablePulley = 17,
    }
}
