/*
 * A settings page where the user picks a minimum move value, from which gear values GA and GB,
 * motor-side and output-side resolutions and error marks are derived and shown. SceneLoad fills
 * the control texts from resourceTable once (or again on ReAllocResource), then UpdateViewModel
 * computes the vm fields through AZWizardViewManager and UpdateView paints them. Editing the
 * number box rounds the value, recomputes the vm fields and repaints only the value-dependent
 * parts. SceneDecision writes the value and gears back to the manager. UpdateView reads fixed keys
 * from resourceTable, so those entries must be added through AddResource before the scene is
 * loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WizardLib.View.AZ
{

    public partial class SetupMinMove : UserControl, IScene, IResourceData, ILastError
    {

        #region Property and Var

        protected IDocument doc;
        protected WizardManager wizardMan;
        protected AZWizardViewManager azWizMan;
        protected IMechaSpecManager mechaSpecMan;
        protected Hashtable resourceTable = new Hashtable();

        protected bool IsFirstLoad = true;

        /// <summary>
        /// Keyed by a check result: true (passed) gives black text and false gives red.
        /// </summary>
        private Dictionary<bool, Color> errorLblColor =
            new Dictionary<bool, Color>
            {
                    {true, Color.Black},
                    {false, Color.Red}
            };
        private Dictionary<bool, Color> errorBackColor =
            new Dictionary<bool, Color>
            {
                    {true, Color.White},
                    {false, Color.LightPink}
            };
        /// <summary>
        /// Indexed with !vmOccuError, so the measures box keeps the system control colour only when
        /// every check passed.
        /// </summary>
        private Dictionary<bool, Color> measureBackColor =
            new Dictionary<bool, Color>
            {
                    {true, SystemColors.Control },
                    {false, Color.LightPink}
            };
        /// <summary>
        /// View-model state computed by UpdateViewModel and read by UpdateView and SceneDecision.
        /// </summary>
        private decimal vmMinMoveValue;
        private decimal vmGA;
        private decimal vmGb;
        /// <summary>
        /// These three flags hold the manager's range-check results, so true means the value
        /// passed; vmOccuError is true when any of them failed.
        /// </summary>
        private bool vmGaError;
        private bool vmGbError;
        private bool vmGearError;
        private bool vmOccuError;

        #endregion

        #region Initialize

        /// <summary>
        /// The casts throw if a property holds another type; a missing property leaves the field
        /// null, and the scene methods will then fail on first use.
        /// </summary>
        public SetupMinMove(IDocument doc)
            : base()
        {

            InitializeComponent();

            this.LastError = WizardNoError;
            this.doc = doc;

            this.wizardMan = (WizardManager)this.doc.GetProperty(
                "WizardManager");
            this.azWizMan = (AZWizardViewManager)this.doc.GetProperty(
                "AZWizardViewManager");
            this.mechaSpecMan = (IMechaSpecManager)doc.GetProperty(
                "MechaSpecManager");
        }

        private void SetupMinMove_Load(object sender, EventArgs e)
        {

        }

        #endregion

        #region IScene Member

        public bool IsDefaultVisible
        {
            get { return true; }
        }

        public bool IsDefaultEnable
        {
            get { return true; }
        }

        /// <summary>
        /// Both properties always return true, so this always forces a resource reload and full
        /// repaint, and it always reports success.
        /// </summary>
        public bool SetDefault()
        {
            if (this.IsDefaultVisible && this.IsDefaultEnable)
            {
                this.IsFirstLoad = true;
                this.SceneLoad();
            }
            return true;
        }

        /// <summary>
        /// Setting IsFirstLoad here makes the next SceneLoad reapply resources before painting.
        /// </summary>
        public bool SceneInitialize()
        {
            this.IsFirstLoad = true;
            this.UpdateViewModel();
            return true;
        }

        public void SceneLoad(bool ReAllocResource = false)
        {
            if (this.IsFirstLoad || ReAllocResource)
            {
                ResourceUtil.ResourceSet(this,
                    this.Controls.GetEnumerator(), this.resourceTable);

                if (this.IsFirstLoad)
                {
                    this.IsFirstLoad = false;
                }
            }

            this.UpdateViewModel();
            this.UpdateView(true);
        }

        /// <summary>
        /// Only the values are committed here; the return value is false when any range check
        /// failed, even though the values were already written to the manager.
        /// </summary>
        public bool SceneDecision(bool isUpdateViewModel)
        {
            if (isUpdateViewModel)
            {
                this.UpdateViewModel();
            }
            this.azWizMan.MinMove = this.vmMinMoveValue;
            this.azWizMan.UsrGA = this.vmGA;
            this.azWizMan.UsrGB = this.vmGb;
            return !this.vmOccuError;
        }

        public bool IsSkip
        {
            get { return false; }
        }

        #endregion

        #region UpdateView

        /// <summary>
        /// Returns false when decimal places are unavailable or a resolution cannot be formatted,
        /// leaving later labels unpainted. With isUpdateAll false, the description, number box
        /// range, formula, lead, ratio and image are skipped, because those read only from the
        /// managers and not from the vm fields.
        /// </summary>
        public bool UpdateView(bool isUpdateAll = true)
        {

            // Gear View

            // 0:Motor Resolution
            decimal? motorResol = 
                this.azWizMan.GetMotorSideResol(this.vmGA, this.vmGb);
            // A null resolution from the manager is shown as the "nonvalue" text instead of a
            // number.
            if (motorResol != null )
            {
                string strVal = this.CheckDecimalExpress((decimal)motorResol);

                if (string.IsNullOrEmpty(strVal))
                {
                    return false;
                }
                this.motorResollbl.Text = strVal;
            }
            else
            {
                this.motorResollbl.Text = 
                    this.resourceTable["nonvalue"].ToString();
            }

            // 1:Output Resolution
            decimal? outResol = 
                this.azWizMan.GetOutSideResol(this.vmGA, this.vmGb);
            if (outResol != null)
            {
                string strVal = this.CheckDecimalExpress((decimal)outResol);

                if (string.IsNullOrEmpty(strVal))
                {
                    return false;
                }
                this.outResollbl.Text = strVal;
            }
            else
            {
                this.outResollbl.Text =
                    this.resourceTable["nonvalue"].ToString();
            }

            // 2:GAValue
            this.gearValAlbl.Text = Math.Truncate(this.vmGA).ToString();

            // 3:GBValue
            this.gearValBlbl.Text = Math.Truncate(this.vmGb).ToString();

            if (isUpdateAll)
            {

                // Minimum Move

                // Minimum Move 説明文
                string labelKey = this.minMoveDescriptLabel.Name +
                    this.azWizMan.GetMinMoveDescriptKey();
                this.minMoveDescriptLabel.Text =
                    this.resourceTable[labelKey].ToString();

                // Minimum Move NumUpDwn
                int? decimalPlaces = this.azWizMan.GetDecimalPlaces();
                if (decimalPlaces == null)
                {
                    return false;
                }
                this.minMoveNumUpDwn.DecimalPlaces = (int)decimalPlaces;
                // The spin step matches the shown precision: 2 decimal places give 10^-2 = 0.01.
                this.minMoveNumUpDwn.Increment =
                    (decimal)Math.Pow(10, -((double)decimalPlaces));
                // The handler is detached while the range changes, because NumericUpDown clamps
                // Value to a new range and would otherwise raise ValueChanged and re-enter this
                // method.
                this.minMoveNumUpDwn.ValueChanged -= minMoveNumUpDwn_ValueChanged;
                this.minMoveNumUpDwn.Minimum = this.azWizMan.GetMinimum();
                this.minMoveNumUpDwn.Maximum = this.azWizMan.GetMaximum();
                this.minMoveNumUpDwn.ValueChanged += minMoveNumUpDwn_ValueChanged;
                // This stays in range because UpdateViewModel resets an out-of-range manager value
                // to the minimum; if it changes Value, the attached handler runs a partial update.
                this.minMoveNumUpDwn.Value = this.vmMinMoveValue;

                // Equation Formula

                // Motor Side Resolution
                this.motorSideFormulalbl.Text =
                    this.mechaSpecMan.GetResolution().ToString() +
                    this.resourceTable["motorSideFormulalblBase"].ToString();
                // Lead
                this.leadVallbl.Text = this.azWizMan.EnableLead ?
                    this.azWizMan.Lead.ToString() :
                    this.resourceTable["nonvalue"].ToString();
                this.leadVallbl.Text +=
                    " " + this.resourceTable["leadunitstr"].ToString();

                // 回転運動に変換
                if (this.azWizMan.EnableReduction)
                {
                    this.ratioVallbl.Text =
                        this.azWizMan.ReductionRatio.ToString();
                }
                else
                {
                    this.ratioVallbl.Text =
                        this.resourceTable["nonvalue"].ToString();
                }

                // Set MinMoveImage
                this.picBox3.Image = this.azWizMan.GetMinMoveImage();

            }

            // Set Error Values

            // 1:GAValue
            this.gearValAlbl.ForeColor = this.errorLblColor[this.vmGaError];
            // The error text is passed only when the check failed; null clears the icon when GA is
            // in range.
            this.errorProvider1.SetError(this.gearAlbl, (this.vmGaError)?
                null : this.resourceTable["errorProviderGA"].ToString());

            // 2:GBValue
            this.gearValBlbl.ForeColor = this.errorLblColor[this.vmGbError];
            this.errorProvider2.SetError(this.gearBlbl, (this.vmGbError) ?
                null : this.resourceTable["errorProviderGB"].ToString());

            // 3:Gear Check
            // GAとGBの範囲チェック
            this.motorResollbl.ForeColor = this.errorLblColor[this.vmGearError];
            // Minimum Move
            this.minMoveNumUpDwn.BackColor =
                this.errorBackColor[!this.vmOccuError];
            this.errorProvider3.SetError(this.motorSidelbl, (this.vmGearError) ?
                null : this.resourceTable["errorProviderResol"].ToString());

            // Setting Comment
            this.ShowMeasures(
                (this.vmGearError) ? null : this.resourceTable["errorMeasureResol"].ToString(),
                (this.vmGaError) ? null : this.resourceTable["errorMeasureGA"].ToString(),
                (this.vmGbError) ? null : this.resourceTable["errorMeasureGB"].ToString()
            );

            return true;
        }

        /// <summary>
        /// Joins the non-null messages with a blank line between them, e.g. (null, "A", "B") gives
        /// "A", an empty line, then "B"; all null gives an empty box. The text is replaced only
        /// when it differs from the current content.
        /// </summary>
        private void ShowMeasures(params string[] errors)
        {
            string strVal = "";

            foreach (string tmpError in errors)
            {
                if (tmpError != null)
                {
                    if (strVal.Equals(""))
                    {
                        strVal = tmpError;
                    }
                    else
                    {
                        strVal = strVal + Environment.NewLine +
                            Environment.NewLine + tmpError;
                    }
                }
            }

            strVal = ConvertUtil.ConvertLineFeedCode(strVal);

            if (strVal != this.textBoxMeasures.Text)
            {
                this.textBoxMeasures.Text = strVal;
            }

            this.textBoxMeasures.BackColor =
                this.measureBackColor[!this.vmOccuError];
        }

        #endregion

        #region UpdateViewModel

        public void UpdateViewModel()
        {
            this.UpdateViewModel(null);
        }

        /// <summary>
        /// An explicit value comes from the change handler and is already rounded. Otherwise the
        /// manager's stored value is used: with minimum 0.01, maximum 100 and 2 decimal places, 150
        /// becomes 0.01 (the minimum, not the nearest bound) and 0.567 is truncated to 0.56.
        /// </summary>
        private void UpdateViewModel(decimal? minmove = null)
        {

            // MinimumMove
            if (minmove != null)
            {
                this.vmMinMoveValue = (decimal)minmove;
            }
            else
            {

                decimal digitMinmoveVal = this.azWizMan.MinMove;

                if (this.azWizMan.GetMinimum() > digitMinmoveVal ||
                    this.azWizMan.GetMaximum() < digitMinmoveVal)
                {
                    this.vmMinMoveValue = this.azWizMan.GetMinimum();
                }
                else
                {
                    decimal? ans = this.RoundMinMoveValue(digitMinmoveVal);
                    if (ans != null)
                    {
                        this.vmMinMoveValue = (decimal)ans;
                    }
                    else
                    {
                        // Rounding failed (no decimal places or overflow), so the minimum is used.
                        this.vmMinMoveValue = this.azWizMan.GetMinimum();
                    }
                }

            }

            // Gearbox GA GBValue
            this.azWizMan.TryGetRatio(
                this.vmMinMoveValue, out this.vmGA, out this.vmGb);

            // Check Gear Range
            // GA
            this.vmGaError = this.azWizMan.CheckGARange(this.vmGA);
            this.vmGbError = this.azWizMan.CheckGBRange(this.vmGb);
            this.vmGearError = this.azWizMan.CheckResolutionRange(
                this.vmGA, this.vmGb);
            // GAかGBが範囲外、もしくは精度が範囲外だったらError
            this.vmOccuError = !(this.vmGaError && this.vmGbError && this.vmGearError);

        }

        /// <summary>
        /// Truncates toward zero at the current decimal places: with 2 places the factor is 100, so
        /// 1.239 becomes 123.9, then 123, then 1.23. Any exception, such as a decimal overflow from
        /// the multiplication, yields null.
        /// </summary>
        private decimal? RoundMinMoveValue(decimal inpurdata)
        {
            try
            {
                int? dp = this.azWizMan.GetDecimalPlaces();
                if (dp != null)
                {
                    decimal ROUND_MIN_VALUE = (decimal)Math.Pow(10, (int)dp);

                    return Math.Truncate(
                    ROUND_MIN_VALUE * inpurdata) /
                        ROUND_MIN_VALUE;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region LeaveAndCheck

        private void minMoveNumUpDwn_Leave(object sender, EventArgs e)
        {
            this.minMoveNumUpDwn.Text = this.minMoveNumUpDwn.Value.ToString();
        }

        /// <summary>
        /// Rounds through WizardManager, writes the rounded value back with the handler detached so
        /// the write does not re-enter here, then recomputes the model and repaints only the
        /// value-dependent parts.
        /// </summary>
        private void minMoveNumUpDwn_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            decimal roundValue = 
                this.wizardMan.RoundDecimalValue(nud.Value, nud.DecimalPlaces);
            nud.ValueChanged -= minMoveNumUpDwn_ValueChanged;
            nud.Value = roundValue;
            nud.ValueChanged += minMoveNumUpDwn_ValueChanged;
            this.UpdateViewModel(roundValue);
            this.UpdateView(false);
        }

        #endregion

        #region Resource Method

        /// <summary>
        /// Fails with code 896 for a null name or resource and with 302 for a name already present,
        /// so the first resource added under a name is kept.
        /// </summary>
        public bool AddResource(string controlName, object resource)
        {
            if (controlName == null || resource == null)
            {
                this.SetLastError(896);
                return false;
            }
            if (this.resourceTable.ContainsKey(controlName))
            {
                this.SetLastError(302);
                return false;
            }
            this.resourceTable.Add(controlName, resource);
            return true;
        }

        #endregion

        #region String Method

        /// <summary>
        /// Formats with the manager's format string and appends the "infiniDecimal" marker when
        /// digits remain beyond one place past the shown precision. With 2 places the factor is
        /// 1000: 1.2345 gives 1234.5 - 1234 = 0.5, so the marker is added, while 1.234 gives 0 and
        /// the marker is not added. Returns null when decimal places are unavailable.
        /// </summary>
        private string CheckDecimalExpress(decimal val)
        {

            StringBuilder express = new StringBuilder();
            string strExp = this.azWizMan.GetDecimalPlacesFormat();
            int? roundOff = this.azWizMan.GetDecimalPlaces();
            if (roundOff == null)
            {
                return null;
            }
            decimal decimalPart = (decimal)Math.Pow(10, (int)roundOff + 1);
            decimal error = val * decimalPart -
                Math.Floor(val * decimalPart);
            express.Append(val.ToString(strExp));

            if (error != decimal.Zero)
            {
                express.Append(
                    this.resourceTable["infiniDecimal"].ToString());
            }

            return express.ToString();
        }

        #endregion

        #region IError Member

        public int LastError
        {
            get;
            protected set;
        }

        protected const int WizardNoError = 0;

        /// <summary>
        /// Shifts the local code by two fixed constants, e.g. 302 is stored as 302 + 1207959552 +
        /// 1376256.
        /// </summary>
        private static int GetLastError(int errorCode)
        {
            return errorCode + 1207959552 + 1376256;
        }

        private void SetLastError(int errorCode)
        {
            this.LastError = SetupMinMove.GetLastError(errorCode);
        }

        #endregion

    }
}
