using System.Windows.Forms;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 画面上のコントロールを名前で探す共通処理
    /// </summary>
    public class ControlOperationUtil
    {
        public ControlOperationUtil()
        {
        }

        /// <summary>
        /// ctl の親から順に上へたどり、各親の子孫から名前 name のコントロールを探します（無ければ null）。
        /// </summary>
        public Control SearchControlParent(Control ctl, string name)
        {
            for (Control parent = ctl.Parent; parent != null; parent = parent.Parent)
            {
                Control found = SearchControl(parent.Controls, ctl, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// コレクションとその子孫から名前 name のコントロールを探します（深さ優先、無ければ null）。
        /// 探索元 ctl の中は探しません。
        /// </summary>
        public Control SearchControl(Control.ControlCollection controls, Control ctl, string name)
        {
            foreach (Control control in controls)
            {
                if (control.Name == name)
                {
                    return control;
                }
                if (control != ctl && control.Controls.Count != 0)
                {
                    Control found = SearchControl(control.Controls, ctl, name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }
}
