using MEXE02CommonLib;
using MEXE02CommonLib.STD;

namespace WizardLib.Properties
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        ///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((Resources.resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WizardLib.Properties.Resources", typeof(Resources).Assembly);
                    Resources.resourceMan = temp;
                }

                return Resources.resourceMan;
            }
        }

        ///   現在のスレッドの CurrentUICulture プロパティをすべてのリソース ルックアップに使用します。
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return Resources.resourceCulture;
            }

            set
            {
                Resources.resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Bitmap ballscrew_230_180
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("ballscrew_230_180", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap belt_230_180
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("belt_230_180", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap belt_350_170
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("belt_350_170", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap beltGear_300_250
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("beltGear_300_250", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap beltMotor_300_250
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("beltMotor_300_250", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap beltPulley_300_250
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("beltPulley_300_250", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap gear_170_170
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("gear_170_170", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap gearPulley_350_170
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("gearPulley_350_170", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap linearGear_300_250
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("linearGear_300_250", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap linearMotor_300_250
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("linearMotor_300_250", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap linearPulley_300_250
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("linearPulley_300_250", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap motor_300_250
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("motor_300_250", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap motorOnly_350_170
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("motorOnly_350_170", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap pulley_170_170
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("pulley_170_170", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap table_350_170
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("table_350_170", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tableGear_300_250
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("tableGear_300_250", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tableMotor_300_250
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("tableMotor_300_250", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tablePulley_300_250
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("tablePulley_300_250", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap WizardTitle
        {
            get
            {
                object obj = Resources.ResourceManager.GetObject("WizardTitle", Resources.resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
