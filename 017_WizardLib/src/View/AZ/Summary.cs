using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WizardLib.View.AZ
{
    /// <summary>
    /// Last scene: lists what the other scenes decided (mechanism, display unit, minimum move,
    /// reducer, electronic gear). Captions come from the resources by control name; a mechanism's
    /// text is the resource named like its WizardType, "gear"/"pulley" name the reducer kinds and
    /// "nonvalue" stands for a value that does not apply.
    /// </summary>
    public class Summary : UserControl, IScene, IResourceData, ILastError
    {
        protected IDocument doc;
        protected AZWizardViewManager azWizardMan;
        protected Hashtable resourceTable = new Hashtable();
        protected bool IsFirstLoad = true;

        private readonly string[] captionNames = { "mechaTypeLbl", "dispUnitLbl", "minMoveLbl", "reducerLbl", "gearLbl" };
        private Label[] valueLabels;
        private string[] vmTexts;

        public Summary(IDocument doc)
        {
            Name = "Summary";
            Size = new Size(480, 300);
            valueLabels = new Label[captionNames.Length];
            vmTexts = new string[captionNames.Length];
            for (int i = 0; i < captionNames.Length; i++)
            {
                Controls.Add(new Label { Name = captionNames[i], Text = captionNames[i], Location = new Point(20, 20 + i * 30), Size = new Size(180, 20) });
                valueLabels[i] = new Label { Name = captionNames[i] + "Val", Location = new Point(210, 20 + i * 30), Size = new Size(250, 20) };
                Controls.Add(valueLabels[i]);
            }
            LastError = 0;
            this.doc = doc;
            azWizardMan = (AZWizardViewManager)doc.GetProperty("AZWizardViewManager");
        }

        public int LastError { get; protected set; }

        public bool IsDefaultVisible { get { return true; } }

        public bool IsDefaultEnable { get { return true; } }

        public bool IsSkip { get { return false; } }

        public bool SetDefault()
        {
            IsFirstLoad = true;
            SceneLoad(false);
            return true;
        }

        public bool SceneInitialize()
        {
            IsFirstLoad = true;
            return true;
        }

        public void SceneLoad(bool ReAllocResource = false)
        {
            if (IsFirstLoad || ReAllocResource)
            {
                ResourceUtil.ResourceSet(this, Controls.GetEnumerator(), resourceTable);
                IsFirstLoad = false;
            }
            UpdateViewModel();
            UpdateView(true);
        }

        /// <summary>
        /// Nothing is chosen here.
        /// </summary>
        public bool SceneDecision(bool isUpdateViewModel)
        {
            return true;
        }

        public bool UpdateView(bool isUpdateAll = true)
        {
            for (int i = 0; i < valueLabels.Length; i++)
            {
                valueLabels[i].Text = vmTexts[i];
            }
            return true;
        }

        /// <summary>
        /// Reads the decided values from the manager into the texts shown.
        /// </summary>
        public void UpdateViewModel()
        {
            string unit = azWizardMan.GetMechaType(azWizardMan.SelectDisplayUnitControlName, MEC_CALC.POS) ?? "";
            vmTexts[0] = GetText(azWizardMan.MechanicalType.ToString());
            vmTexts[1] = unit;
            vmTexts[2] = azWizardMan.MinMove.ToString(azWizardMan.GetDecimalPlacesFormat()) + " " + unit;
            vmTexts[3] = azWizardMan.EnableReduction && !azWizardMan.IsEnableEncoderGear
                ? GetText(azWizardMan.SelectGear ? "gear" : "pulley") + " 1:" + azWizardMan.ReductionRatio
                : GetText("nonvalue");
            decimal ga, gb;
            vmTexts[4] = azWizardMan.TryGetRatio(azWizardMan.MinMove, out ga, out gb)
                ? string.Format("A = {0}  B = {1}", ga, gb)
                : GetText("nonvalue");
        }

        private string GetText(string key)
        {
            object text = resourceTable[key];
            return text != null ? text.ToString() : key;
        }

        public bool AddResource(string controlName, object resource)
        {
            if (controlName == null || resource == null)
            {
                SetLastError(896);
                return false;
            }
            if (resourceTable.ContainsKey(controlName))
            {
                SetLastError(302);
                return false;
            }
            resourceTable.Add(controlName, resource);
            return true;
        }

        private void SetLastError(int errorCode)
        {
            LastError = errorCode + (int)LibraryCode.WIZARDLIB_DLL + (int)ClassCode.SUMMARY;
        }
    }
}
