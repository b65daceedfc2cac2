using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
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

namespace WizardLib.View.AZ
{
    /// <summary>
    /// The AZ wizard's choices as typed properties over the WizardManager's shared variables of
    /// the same names (MechanicalType, SelectDisplayUnitControlName, MinMove, UsrGA, UsrGB, Lead,
    /// SelectGear, ManualGearParamValue, DefaultEnableEncoderGear), and the electronic gear
    /// arithmetic the scenes show: motor side resolution = basic resolution x GB / GA, minimum
    /// move = distance per output turn / (motor side resolution x reduction ratio).
    /// </summary>
    public class AZWizardViewManager
    {
        private IDocument doc;
        private readonly System.Resources.ResourceManager rm = new System.Resources.ResourceManager("WizardLib.Properties.Resources", typeof(AZWizardViewManager).Assembly);
        // Electronic gear A and B are each 1 to 65535.
        private const decimal GearMin = 1;
        private const decimal GearMax = 65535;

        /// <summary>
        /// The mechanism unit of each WizardType, indexed by (int)WizardType.
        /// </summary>
        public readonly MEC_TYPE[] WizardMechaType = { MEC_TYPE.REV, MEC_TYPE.MM, MEC_TYPE.MM, MEC_TYPE.DEG };

        public AZWizardViewManager(IDocument doc)
        {
            this.doc = doc;
        }

        private WizardManager WizMan { get { return (WizardManager)doc.GetProperty("WizardManager"); } }

        private IMechaSpecManager SpecMan { get { return (IMechaSpecManager)doc.GetProperty("MechaSpecManager"); } }

        #region shared variables

        public WizardType MechanicalType
        {
            get { return WizMan.GetPublicValue<WizardType>("MechanicalType"); }
            set { WizMan.SetPublicValue("MechanicalType", value); }
        }

        /// <summary>
        /// The display unit as a MEC_TYPE code (0 step, 2 mm, 3 degree).
        /// </summary>
        public int SelectDisplayUnitControlName
        {
            get { return WizMan.GetPublicValue<int>("SelectDisplayUnitControlName"); }
            set { WizMan.SetPublicValue("SelectDisplayUnitControlName", value); }
        }

        public decimal MinMove
        {
            get { return WizMan.GetPublicValue<decimal>("MinMove"); }
            set { WizMan.SetPublicValue("MinMove", value); }
        }

        public decimal UsrGA
        {
            set { WizMan.SetPublicValue("UsrGA", value); }
        }

        public decimal UsrGB
        {
            set { WizMan.SetPublicValue("UsrGB", value); }
        }

        public decimal Lead
        {
            get { return WizMan.GetPublicValue<decimal>("Lead"); }
        }

        /// <summary>
        /// True for a gear reducer, false for a pulley.
        /// </summary>
        public bool SelectGear
        {
            get { return WizMan.GetPublicValue<bool>("SelectGear"); }
            set { WizMan.SetPublicValue("SelectGear", value); }
        }

        public decimal ManualGearParamValue
        {
            get { return WizMan.GetPublicValue<decimal>("ManualGearParamValue"); }
            set { WizMan.SetPublicValue("ManualGearParamValue", value); }
        }

        /// <summary>
        /// The ratio that stands for "no reducer" (the encoder's own gear).
        /// </summary>
        public decimal DefaultEnableEncoderGear
        {
            get { return WizMan.GetPublicValue<decimal>("DefaultEnableEncoderGear"); }
        }

        #endregion

        #region derived state

        public bool IsEnableEncoderGear { get { return ManualGearParamValue == DefaultEnableEncoderGear; } }

        /// <summary>
        /// Every mechanism but the motor alone may have a reducer stage.
        /// </summary>
        public bool EnableReduction { get { return MechanicalType != WizardType.MotorOnly; } }

        public decimal ReductionRatio { get { return ManualGearParamValue; } }

        /// <summary>
        /// A lead applies to the linear mechanisms (ball screw, belt).
        /// </summary>
        public bool EnableLead { get { return MechanicalType == WizardType.Linear || MechanicalType == WizardType.Belt; } }

        private MEC_TYPE DisplayUnit { get { return (MEC_TYPE)SelectDisplayUnitControlName; } }

        private decimal Ratio { get { return EnableReduction && ReductionRatio > 0 ? ReductionRatio : 1; } }

        /// <summary>
        /// Distance of one output turn in the display unit; null for steps.
        /// </summary>
        private decimal? DistancePerTurn
        {
            get
            {
                switch (DisplayUnit)
                {
                    case MEC_TYPE.MM:
                        return Lead;
                    case MEC_TYPE.DEG:
                        return 360;
                    default:
                        return null;
                }
            }
        }

        #endregion

        public void EnumerationControls(Control.ControlCollection controls, Action<Control> action)
        {
            foreach (Control ctr in controls)
            {
                action(ctr);
                EnumerationControls(ctr.Controls, action);
            }
        }

        /// <summary>
        /// The unit text of the display unit code for a position or speed.
        /// </summary>
        public string GetMechaType(int code, MEC_CALC calc)
        {
            return SpecMan.GetUnit((MEC_TYPE)code, calc);
        }

        public string GetMinMoveDescriptKey()
        {
            return DisplayUnit.ToString();
        }

        public int? GetDecimalPlaces()
        {
            return SpecMan.GetMaxDecimalDigit(DisplayUnit, MEC_CALC.POS);
        }

        public string GetDecimalPlacesFormat()
        {
            return "F" + (GetDecimalPlaces() ?? 0);
        }

        /// <summary>
        /// The finest step the display unit shows; one step when the unit is steps.
        /// </summary>
        public decimal GetMinimum()
        {
            return (decimal)Math.Pow(10, -(GetDecimalPlaces() ?? 0));
        }

        /// <summary>
        /// One output turn per motor step at most; one step when the unit is steps.
        /// </summary>
        public decimal GetMaximum()
        {
            decimal? distance = DistancePerTurn;
            return distance.HasValue ? Math.Max(GetMinimum(), distance.Value / Ratio) : GetMinimum();
        }

        public decimal? GetMotorSideResol(decimal ga, decimal gb)
        {
            if (ga == 0)
            {
                return null;
            }
            return SpecMan.GetResolution() * gb / ga;
        }

        public decimal? GetOutSideResol(decimal ga, decimal gb)
        {
            decimal? motor = GetMotorSideResol(ga, gb);
            return motor.HasValue ? motor * Ratio : null;
        }

        /// <summary>
        /// The smallest A and B with B / A = distance / (minimum move x ratio x basic resolution).
        /// Steps keep the basic resolution (A = B = 1).
        /// </summary>
        public bool TryGetRatio(decimal minMove, out decimal ga, out decimal gb)
        {
            ga = 1;
            gb = 1;
            decimal? distance = DistancePerTurn;
            if (!distance.HasValue)
            {
                return true;
            }
            decimal num = distance.Value;
            decimal den = minMove * Ratio * SpecMan.GetResolution();
            if (num <= 0 || den <= 0)
            {
                return false;
            }
            // Both sides become whole numbers before reducing.
            while (decimal.Truncate(num) != num || decimal.Truncate(den) != den)
            {
                num *= 10;
                den *= 10;
            }
            decimal gcd = Gcd(num, den);
            gb = num / gcd;
            ga = den / gcd;
            return true;
        }

        private static decimal Gcd(decimal a, decimal b)
        {
            while (b != 0)
            {
                decimal t = a % b;
                a = b;
                b = t;
            }
            return a;
        }

        public bool CheckGARange(decimal ga)
        {
            return ga >= GearMin && ga <= GearMax && decimal.Truncate(ga) == ga;
        }

        public bool CheckGBRange(decimal gb)
        {
            return gb >= GearMin && gb <= GearMax && decimal.Truncate(gb) == gb;
        }

        public bool CheckResolutionRange(decimal ga, decimal gb)
        {
            decimal? resol = GetMotorSideResol(ga, gb);
            return resol.HasValue && SpecMan.CheckResolutionRange(resol.Value);
        }

        /// <summary>
        /// The picture of the chosen mechanism and drive.
        /// </summary>
        public Image GetMinMoveImage()
        {
            MechaImage image;
            bool direct = IsEnableEncoderGear;
            switch (MechanicalType)
            {
                case WizardType.Linear:
                    image = direct ? MechaImage.mmove_BallMotor : SelectGear ? MechaImage.mmove_BallGear : MechaImage.mmove_BallPulley;
                    break;
                case WizardType.Belt:
                    image = direct ? MechaImage.mmove_BeltOnly : SelectGear ? MechaImage.mmove_BeltGear : MechaImage.mmove_BeltPulley;
                    break;
                case WizardType.Table:
                    image = direct ? MechaImage.mmove_TableOnly : SelectGear ? MechaImage.mmove_TableGear : MechaImage.mmove_TablePulley;
                    break;
                default:
                    image = MechaImage.mmove_MotorOnly;
                    break;
            }
            return (Image)rm.GetObject(LabeledEnumAttribute.GetLabel(image));
        }

        /// <summary>
        /// The gear or pulley picture, grey when the manual ratio is not in use.
        /// </summary>
        public Image GetReducerImage(bool gear, bool enabled)
        {
            Image img = (Image)rm.GetObject(LabeledEnumAttribute.GetLabel(gear ? MechaImage.reduce_Gear : MechaImage.reduce_Pulley));
            if (img == null || enabled)
            {
                return img;
            }
            return WizardManager.CreateGrayscaleImage(img);
        }
    }

    public class AZWizardViewManagerParser : Parser3Impl, IDocumentSetter
    {
        protected IDocument doc;

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// Registers the manager on the document under keyname (the scenes ask for
        /// "AZWizardViewManager").
        /// </summary>
        public override bool Parse(XmlElement element)
        {
            string keyname = element.GetAttribute("keyname");
            if (string.IsNullOrEmpty(keyname))
            {
                SetLastError(290);
                return false;
            }
            synthesisObject = new AZWizardViewManager(doc);
            if (!doc.SetProperty(keyname, synthesisObject))
            {
                lastError = ((ILastError)doc).LastError;
                return false;
            }
            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        private void SetLastError(int errorCode)
        {
            lastError = errorCode + (int)LibraryCode.WIZARDLIB_DLL + (int)ClassCode.AZWIZARDVIEWMANAGERPARSER;
        }
    }
}
