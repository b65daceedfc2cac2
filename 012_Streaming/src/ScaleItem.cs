/*
 * Represents one selectable scale step: display text paired with the value that one division
 * stands for. It converts between values and division counts.
 */
using System.Windows.Forms;

namespace Streaming
{
    public class ScaleItem
    {
        private string displayValue;
        private decimal innerValue;
        private readonly bool isDefault;

        public ScaleItem(string displayValue, decimal innerValue, bool isDefault=false)
        {
            this.displayValue = displayValue;
            this.innerValue = innerValue;
            this.isDefault = isDefault;
        }

        public string DisplayValue
        {
            get
            {
                return displayValue;
            }
        }

        public decimal InnerValue
        {
            get
            {
                return innerValue;
            }
        }

        public ScaleItem Self
        {
            get
            {
                return this;
            }
        }

        public bool IsDefault
        {
            get
            {
                return this.isDefault;
            }
        }

        public decimal ConvertToDivision(decimal val)
        {
            // Divides by the per-division value: with InnerValue 0.5, a value of 2 spans 4
            // divisions. An InnerValue of 0 throws DivideByZeroException.
            return val / innerValue;
        }

        internal decimal ConvertToValue(decimal loc)
        {
            // Inverse of ConvertToDivision: 4 divisions times 0.5 gives back 2.
            return loc * innerValue;
        }




        public bool Same(ScaleItem newVal)
        {
            // Only InnerValue is compared. The display text and the default flag are ignored, and
            // null never matches.
            if (newVal == null) { return false; }
            return innerValue == newVal.innerValue;
        }

    }
}
