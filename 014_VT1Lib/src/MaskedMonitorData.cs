/*
 * Immutable pair of an integer limit and a mask string, both fixed at construction and exposed
 * read-only.
 */
namespace VT1Lib
{
    /// <summary>
    /// MaskedMonitoeDataの概要の説明です。
    /// </summary>
    public class MaskedMonitorData
    {
        private int limitData;
        private string maskStr = "";

        public MaskedMonitorData(int limitData, string maskStr)
        {
            this.limitData = limitData;
            this.maskStr = maskStr;
        }

        public int LimitData
        {
            get { return limitData; }
        }

        public string MaskStr
        {
            get { return maskStr; }
        }

    }
}
