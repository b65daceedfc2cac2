/*
 * Applies localized resource values from a Hashtable to a Windows Forms control tree, and attaches
 * tooltips, image lists and button images from related tables. ResourceSet walks the controls
 * recursively and looks each one up by Name. A string entry becomes the control's Text. A nested
 * Hashtable supplies Text, Tag, per-type items or ranges and common layout properties, and is also
 * applied to that control's children. SetImageList and SetImage read their sub-tables under the
 * "ImageList" and "Image" keys and fetch images from the shared BitmapManager, while
 * TextNumberCheck screens numeric strings before they are parsed or passed on.
 */
namespace MEXE02CommonLib
{
    using BitmapResourceLib;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;

    public class ResourceUtil : ILastError
    {
        /// <summary>
        /// Holds the code composed by SetLastError and is exposed through LastError.
        /// </summary>
        protected int lastError;
        /// <summary>
        /// Shared by every caller. When it is non-null, ConvrtText runs Text, Tag and NumericUpDown
        /// strings through it before they reach a control; the item strings of lists and columns
        /// are not passed through it.
        /// </summary>
        public static Func<string, string> TextConversionFunc;

        public ResourceUtil()
        {
        }

        public int LastError
        {
            get
            {
                return this.lastError;
            }
        }

        /// <summary>
        /// With no hook set, the input comes back unchanged, so a null input stays null and the
        /// caller skips that property.
        /// </summary>
        public static string ConvrtText(string inputStr)
        {
            string str = inputStr;
            if (TextConversionFunc != null)
            {
                str = TextConversionFunc(str);
            }
            return str;
        }

        /// <summary>
        /// Moves the local code into this class's range by adding 0x350000, e.g. code 1 becomes
        /// 0x350001, apart from the 0x380000, 0xba0000 and 0xc40000 ranges used by the other
        /// classes here.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x350000);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// Applies resourceTable to parent_ctl and to every control that enumCtl yields, and
        /// recurses into each child's own Controls. parent_ctl may be null; then only the
        /// enumerated controls are handled and no layout is suspended. A control whose Name has no
        /// entry keeps its properties, but its children are still visited.
        /// </summary>
        public static void ResourceSet(Control parent_ctl, IEnumerator enumCtl, Hashtable resourceTable)
        {
            if (parent_ctl != null)
            {
                // Layout is suspended while the properties change and resumed with a layout pass
                // at the end, so the parent is laid out once instead of after every change.
                parent_ctl.SuspendLayout();
                // Only a string entry changes the parent's Text here; a Hashtable entry for the
                // parent is ignored at this level.
                object obj2 = resourceTable[parent_ctl.Name];
                if (obj2 is string)
                {
                    parent_ctl.Text = ConvrtText((string)obj2);
                }
            }
            while (enumCtl.MoveNext())
            {
                Control current = (Control)enumCtl.Current;
                object obj3 = resourceTable[current.Name];
                if (obj3 != null)
                {
                    if (obj3 is string)
                    {
                        current.Text = ConvrtText((string)obj3);
                    }
                    else if (obj3 is Hashtable)
                    {
                        // A nested table holds named property values and, for list-like controls,
                        // items whose keys are their indexes written as strings.
                        Hashtable table = (Hashtable)obj3;
                        // Text and Tag are optional: with no conversion hook, a missing key gives
                        // null and the property is left as it was.
                        string text2 = ConvrtText((string)table["Text"]);
                        if (text2 != null)
                        {
                            current.Text = text2;
                        }
                        string str2 = ConvrtText((string)table["Tag"]);
                        if (str2 != null)
                        {
                            current.Tag = str2;
                        }
                        if (current is ComboBox)
                        {
                            ComboBox combo = (ComboBox)current;
                            // The current selection is remembered so it can be restored after the
                            // item list is rebuilt.
                            int selectedIndex = -1;
                            if (combo.Items.Count != -1)
                            {
                                selectedIndex = combo.SelectedIndex;
                            }
                            // Items are read from the keys "0", "1" and so on, up to one less than
                            // the table's total entry count, and that count includes non-index
                            // keys. For example, a table with Text, "0" and "1" has a count of 3,
                            // so "0" to "2" are tried and the missing "2" is skipped.
                            combo.Items.Clear();
                            for (int num = 0; num < table.Count; num++)
                            {
                                string str3 = (string)table[num.ToString()];
                                if (str3 != null)
                                {
                                    combo.Items.Add(str3);
                                }
                            }
                            // The old index is restored only if it still fits the new list. Index
                            // 4 with three new items leaves the combo with no selection after
                            // Clear.
                            if (selectedIndex != -1 && selectedIndex < combo.Items.Count)
                            {
                                combo.SelectedIndex = selectedIndex;
                            }
                        }
                        else if (current is DomainUpDown)
                        {
                            DomainUpDown domain = (DomainUpDown)current;
                            // Uses the same index-key scheme as the ComboBox items, but the
                            // selection is not kept.
                            domain.Items.Clear();
                            for (int num = 0; num < table.Count; num++)
                            {
                                string str4 = (string)table[num.ToString()];
                                if (str4 != null)
                                {
                                    domain.Items.Add(str4);
                                }
                            }
                        }
                        else if (current is NumericUpDown)
                        {
                            NumericUpDown numeric = (NumericUpDown)current;
                            string str6 = ConvrtText((string)table["Maximum"]);
                            // A bad or missing Maximum or Minimum skips the remaining range
                            // settings of this control only; the common properties below and
                            // later siblings are still processed. TextNumberCheck throws on a
                            // null string, so a missing key is tested first.
                            if (str6 == null || !TextNumberCheck(str6))
                            {
                                goto CommonProperties;
                            }
                            string str7 = ConvrtText((string)table["Minimum"]);
                            if (str7 == null || !TextNumberCheck(str7))
                            {
                                goto CommonProperties;
                            }
                            decimal num2 = decimal.Parse(str6);
                            decimal num3 = decimal.Parse(str7);
                            // Maximum must be strictly greater than Minimum, otherwise the range
                            // settings of this control are skipped as well.
                            if (num2 <= num3)
                            {
                                goto CommonProperties;
                            }
                            // Maximum is set before Minimum. The check above guarantees Maximum >
                            // Minimum, and the Maximum setter lowers Minimum when needed, so a new
                            // range lying wholly below the old Minimum still ends as requested;
                            // for example, -50..-10 over 0..100 ends as -50..-10.
                            numeric.Maximum = num2;
                            numeric.Minimum = num3;
                            // DecimalPlaces, Increment and the displayed Text are applied only
                            // after a valid range has been set, and each only if its string passes
                            // TextNumberCheck; otherwise that one property keeps its value.
                            if (table["DecimalPlaces"] != null)
                            {
                                string str8 = ConvrtText((string)table["DecimalPlaces"]);
                                if (TextNumberCheck(str8))
                                {
                                    numeric.DecimalPlaces = int.Parse(str8);
                                }
                            }
                            if (table["Increment"] != null)
                            {
                                string str9 = ConvrtText((string)table["Increment"]);
                                if (TextNumberCheck(str9))
                                {
                                    numeric.Increment = decimal.Parse(str9);
                                }
                            }
                            if (table["Text"] != null)
                            {
                                string text7 = ConvrtText((string)table["Text"]);
                                if (TextNumberCheck(text7))
                                {
                                    current.Text = text7;
                                }
                            }
                            // Hexadecimal is read without conversion, and a value that bool.Parse
                            // rejects is swallowed, leaving the setting unchanged.
                            if (table["Hexadecimal"] != null)
                            {
                                try
                                {
                                    numeric.Hexadecimal = bool.Parse((string)table["Hexadecimal"]);
                                }
                                catch
                                {
                                }
                            }
                        }
                        else if (current is RadioButton)
                        {
                            if (table["Checked"] != null)
                            {
                                try
                                {
                                    ((RadioButton)current).Checked = bool.Parse((string)table["Checked"]);
                                }
                                catch
                                {
                                }
                            }
                        }
                        else if (current is CheckBox)
                        {
                            // AutoSize is read only when the table has no Checked key.
                            if (table["Checked"] != null)
                            {
                                try
                                {
                                    ((CheckBox)current).Checked = bool.Parse((string)table["Checked"]);
                                }
                                catch
                                {
                                }
                            }
                            else if (table["AutoSize"] != null)
                            {
                                try
                                {
                                    ((CheckBox)current).AutoSize = bool.Parse((string)table["AutoSize"]);
                                }
                                catch
                                {
                                }
                            }
                        }
                        else if (current is ListView)
                        {
                            ListView listView = (ListView)current;
                            // Columns are rebuilt from the index keys; each column is keyed by its
                            // index and captioned with the entry's string.
                            listView.Columns.Clear();
                            for (int num = 0; num < table.Count; num++)
                            {
                                string str10 = (string)table[num.ToString()];
                                if (str10 != null)
                                {
                                    listView.Columns.Add(num.ToString(), str10);
                                }
                            }
                        }
                        // Every nested table reaches this point, including the NumericUpDown paths
                        // that abandon their range settings. Each key below is optional, and a
                        // value that fails to parse is ignored.
                        CommonProperties:
                        if (table["Visible"] != null)
                        {
                            try
                            {
                                current.Visible = bool.Parse((string)table["Visible"]);
                            }
                            catch
                            {
                            }
                        }
                        if (table["Enabled"] != null)
                        {
                            try
                            {
                                current.Enabled = bool.Parse((string)table["Enabled"]);
                            }
                            catch
                            {
                            }
                        }
                        if (table["TabStop"] != null)
                        {
                            try
                            {
                                current.TabStop = bool.Parse((string)table["TabStop"]);
                            }
                            catch
                            {
                            }
                        }
                        // Width, Height, Top and Left are parsed as integers with the current
                        // culture, and a non-numeric value leaves the old one in place.
                        if (table["Width"] != null)
                        {
                            try
                            {
                                current.Width = int.Parse((string)table["Width"]);
                            }
                            catch
                            {
                            }
                        }
                        if (table["Height"] != null)
                        {
                            try
                            {
                                current.Height = int.Parse((string)table["Height"]);
                            }
                            catch
                            {
                            }
                        }
                        if (table["Top"] != null)
                        {
                            try
                            {
                                current.Top = int.Parse((string)table["Top"]);
                            }
                            catch
                            {
                            }
                        }
                        if (table["Left"] != null)
                        {
                            try
                            {
                                current.Left = int.Parse((string)table["Left"]);
                            }
                            catch
                            {
                            }
                        }
                        // Colors are resolved by name through Color.FromName, not parsed from
                        // numeric components.
                        if (table["ForeColor"] != null)
                        {
                            try
                            {
                                current.ForeColor = Color.FromName((string)table["ForeColor"]);
                            }
                            catch
                            {
                            }
                        }
                        if (table["BackColor"] != null)
                        {
                            try
                            {
                                current.BackColor = Color.FromName((string)table["BackColor"]);
                            }
                            catch
                            {
                            }
                        }
                        // The nested table is then applied to this control's children, so a child
                        // can be configured inside its parent's entry. This call also looks up
                        // this control's own name in the nested table and sets its Text only if
                        // that entry is a string.
                        IEnumerator childEnumerator = current.Controls.GetEnumerator();
                        ResourceSet(current, childEnumerator, table);
                    }
                }
                // Separately from any nested table, the children are also looked up in the outer
                // table. A child named in both places receives both sets of values, and the outer
                // ones are applied last.
                if (current.Controls != null)
                {
                    IEnumerator enumerator = current.Controls.GetEnumerator();
                    ResourceSet(current, enumerator, resourceTable);
                }
            }
            if (parent_ctl != null)
            {
                parent_ctl.ResumeLayout(true);
            }
        }

        /// <summary>
        /// リソースのツールチップテキストをコントロールにセットする
        /// </summary>
        /// <param name="setToolTipDelegate">Tooltipテキストをセットするためのデリゲート(.NET2.0対応のため画面側で引数有りのdelegateを定義している)。</param>
        /// <param name="controls">Tooltipテキストをセットするコントロールのコレクション。</param>
        /// <param name="resourceManager">リソースマネージャ。</param>
        public static void SetToolTip(Action<Control, string> setToolTipDelegate, Control.ControlCollection controls, ResourceManager resourceManager)
        {
            ReflectToolTip(setToolTipDelegate, controls, resourceManager);
        }

        /// <summary>
        /// Walks ctrls and all nested Controls depth first, calling the delegate once for each
        /// control that the resource manager reports as having tips.
        /// </summary>
        private static void ReflectToolTip(Action<Control, string> setToolTipDelegate, Control.ControlCollection ctrls, ResourceManager resourceManager)
        {
            foreach (Control control in ctrls)
            {
                // The text passed to the delegate is a single space, not the tip itself, so this
                // test only filters out controls without tips.
                string toolTipText = resourceManager.HasControlTips(control.Name) ? " " : string.Empty;
                if (!string.IsNullOrEmpty(toolTipText))
                {
                    setToolTipDelegate(control, toolTipText);
                }
                if (control.Controls.Count != 0)
                {
                    ReflectToolTip(setToolTipDelegate, control.Controls, resourceManager);
                }
            }
        }

        /// <summary>
        /// Only controls that implement IPartsAnimation are configured, but the children of every
        /// control are searched.
        /// </summary>
        private static void SetImageListCore(Control.ControlCollection ctrls, Hashtable buttonImageList, BitmapManager bitMapMan)
        {
            foreach (Control control in ctrls)
            {
                if (control is IPartsAnimation)
                {
                    // A string entry names the image list directly. A Hashtable entry may give an
                    // "ImageList" name and an animation "Interval", and either may be absent.
                    object obj2 = buttonImageList[control.Name];
                    if (obj2 is string)
                    {
                        string name = (string)obj2;
                        ImageList list = (ImageList)bitMapMan.GetImageList(name);
                        if (list != null)
                        {
                            ((IPartsAnimation)control).SetImageList(list);
                        }
                    }
                    else if (obj2 is Hashtable)
                    {
                        Hashtable hashtable = (Hashtable)obj2;
                        if (hashtable.ContainsKey("ImageList"))
                        {
                            string fileName = hashtable["ImageList"].ToString();
                            ImageList list2 = (ImageList)bitMapMan.GetImageList(fileName);
                            if (list2 != null)
                            {
                                ((IPartsAnimation)control).SetImageList(list2);
                            }
                        }
                        double num = 0.0;
                        // Interval is applied only if it parses as a double in the current
                        // culture. For example, "100" sets 100.0, while a missing or unparsable
                        // value leaves the control's interval unchanged.
                        if (hashtable.ContainsKey("Interval") && double.TryParse(hashtable["Interval"].ToString(), out num))
                        {
                            ((IPartsAnimation)control).SetInterval(num);
                        }
                    }
                }
                if (control.Controls.Count != 0)
                {
                    SetImageListCore(control.Controls, buttonImageList, bitMapMan);
                }
            }
        }

        /// <summary>
        /// Uses the "ImageList" sub-table of resourceTable, keyed by control name, and does nothing
        /// if that sub-table is absent.
        /// </summary>
        public static void SetImageList(Control.ControlCollection ctrls, Hashtable resourceTable)
        {
            BitmapManager bitMapMan = BitmapManager.GetBitmapManager();
            Hashtable hashtable = (Hashtable)resourceTable["ImageList"];
            if (hashtable != null)
            {
                SetImageListCore(ctrls, hashtable, bitMapMan);
            }
        }

        public static void SetImage(Control.ControlCollection ctrls, Hashtable resourceTable)
        {
            // Follows the same pattern for the "Image" sub-table, whose layout is described at
            // ReflectImage.
            Hashtable hashtable = (Hashtable)resourceTable["Image"];
            if (hashtable != null)
            {
                ReflectImage(ctrls, hashtable);
            }
        }

        /// <summary>
        /// buttonImageRes maps an image id to a table from control name to an index string. For
        /// each id, every control named in that id's table receives the bitmap that GetImageEx
        /// returns for the id and index. Only ButtonBase and PictureBox controls take the image;
        /// other controls and null images are skipped.
        /// </summary>
        private static void ReflectImage(Control.ControlCollection ctrls, Hashtable buttonImageRes)
        {
            BitmapManager bitMapMan = BitmapManager.GetBitmapManager();
            // The loop over ids is outermost, so a control named under several ids ends with the
            // image of the last id enumerated, and Hashtable enumeration order is not defined.
            foreach (DictionaryEntry entry in buttonImageRes)
            {
                Bitmap image;
                string id = (string)entry.Key;
                Hashtable hashtable = (Hashtable)entry.Value;
                foreach (Control control in ctrls)
                {
                    if (hashtable.ContainsKey(control.Name))
                    {
                        string s = (string)hashtable[control.Name];
                        // The index string must pass TextNumberCheck and is then passed on as a
                        // string, without being parsed.
                        if (TextNumberCheck(s))
                        {
                            image = bitMapMan.GetImageEx(id, s);
                            if (image != null)
                            {
                                if (control is ButtonBase)
                                {
                                    ((ButtonBase)control).Image = image;
                                }
                                else if (control is PictureBox)
                                {
                                    ((PictureBox)control).Image = image;
                                }
                            }
                        }
                    }
                    // The nested call receives the whole id table again, so the children are
                    // matched against every id once for each id of the enclosing level.
                    if (control.Controls.Count > 0)
                    {
                        ReflectImage(control.Controls, buttonImageRes);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a string made only of digits and of the first character of the current culture's
        /// decimal separator and negative sign, in any position and count. With "." and "-" it
        /// accepts "12.5" and "-3" and rejects "1,000" and "+3". An empty string passes because no
        /// character is rejected, and a null string throws.
        /// </summary>
        private static bool TextNumberCheck(string text)
        {
            string numberDecimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string negativeSign = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
            char[] chArray = numberDecimalSeparator.ToCharArray();
            char[] chArray2 = negativeSign.ToCharArray();
            char[] chArray3 = text.ToCharArray();
            foreach (char ch in chArray3)
            {
                if (!(char.IsDigit(ch) || ((ch == chArray[0]) || (ch == chArray2[0]))))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
