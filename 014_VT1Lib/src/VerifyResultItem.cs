/*
 * Holds one verification result row: a gate ID with its PC and driver values, their display
 * strings, a parameter name, and the view manager used for jumping to it. For a cell covering
 * several IDs, SetGids switches the item to group mode. Parallel arrays then hold one PC and one
 * driver value per ID, and SetPcValue, SetDriverValue and CheckID address them by ID.
 */
using MEXE02CommonLib;


namespace VT1Lib
{
    /// <summary>
    /// 本体プログラム詳細リストアイテムクラス
    /// </summary>
    public class VerifyResultItem
    {
		protected int gid;
		protected int pcValue;
		protected string pcValueStr;
		protected int driverValue;
		protected string driverValueStr;
		/// <summary>
		/// The value arrays stay null until SetGids and always have gids' length afterwards.
		/// </summary>
		protected int[] gids = null;
		protected int[] pcValues = null;
		protected int[] driverValues = null;
		protected string paramName;
        protected IEditResourceManager editResMan;
        protected IViewManager viewMan;

		/// <summary>
		/// 本体プログラム詳細リストアイテムのコンストラクタ
		/// </summary>
		/// <param name="gid">ゲートＩＤ</param>
		/// <param name="pcValue">ＰＣ値</param>
		/// <param name="driverValue">ドライバ値</param>
        public VerifyResultItem(int gid, int pcValue, int driverValue)
        {
            this.gid = gid;

			this.pcValue = pcValue;
			// Default display text, e.g. 5 becomes "5"; formatting code may replace it later.
			this.pcValueStr = pcValue.ToString();
			this.driverValue = driverValue;
            this.driverValueStr = driverValue.ToString();

        }

        /// <summary>
        /// ドライバ値
        /// </summary>
        public virtual int DriverValue
        {
            get
            {
                return driverValue;
            }
            set
            {
                this.driverValue = value;
            }
        }

        public virtual void SetDriverValue(int id, int driverValue)
        {

            // Requires SetGids to have been called, because gids is dereferenced directly. Only
            // the first slot matching id is set, and an id not in the group is ignored.
            for (int i = 0; i < gids.Length; i++)
            {
                if (gids[i] == id)
                {
                    driverValues[i] = driverValue;
                    break;
                }
            }

        }

        public virtual int[] GetDriverValues()
        {
            // Returns the internal array itself, so changes by the caller change this item.
            return driverValues;
        }

        /// <summary>
        /// ドライバ値の文字列
        /// </summary>
        public virtual string DriverValueStr
        {
            get
            {
                return this.driverValueStr;
            }
            set
            {
                this.driverValueStr = value;
            }
        }


        /// <summary>
        /// リソース管理名
        /// </summary>
        public virtual IEditResourceManager EditResourceManager
        {
            get
            {
                return editResMan;
            }
            set
            {
                editResMan = value;
            }
        }

        /// <summary>
        /// ゲートＩＤ
        /// </summary>
        public virtual int Gid
        {
            get
            {
                return gid;
            }
            set
            {
                gid = value;
            }
        }

        public virtual void SetGids(int[] ids)
        {
            // The clone keeps later changes to the caller's array from affecting the group. Both
            // value arrays restart at zero, e.g. ids {10, 11} give pcValues {0, 0}.
            this.gids = (int[])ids.Clone();
			this.pcValues = new int[gids.Length];
			this.driverValues = new int[gids.Length];
        }

        public virtual bool CheckID(int checkId)
        {
            bool result = false;
            // Before SetGids every ID is reported as unmatched, including the item's own Gid.
            if (gids != null)
            {
                foreach (int setId in gids)
                {
                    if (setId == checkId)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// パラメータ名称
        /// </summary>
        public virtual string ParamName
        {
            get
            {
                return paramName;
            }
            set
            {
                paramName = value;
            }
        }

        /// <summary>
        /// PC値
        /// </summary>
        public virtual int PcValue
        {
            get
            {
                return pcValue;
            }
            set
            {
                this.pcValue = value;
            }
        }

		public virtual void SetPcValue(int id, int pcValue)
		{
            // Like SetDriverValue: needs SetGids first and writes only the first matching slot.
            for (int i = 0; i < gids.Length; i++)
            {
                if (gids[i] == id)
                {
                    pcValues[i] = pcValue;
                    break;
                }
            }
		}
		
		public virtual int[] GetPcValues()
		{
			// The internal array, not a copy.
			return pcValues;
		}

        /// <summary>
        /// PC値の文字列
        /// </summary>
        public virtual string PcValueStr
        {
            get
            {
                return pcValueStr;
            }
            set
            {
                this.pcValueStr = value;
            }
        }

        /// <summary>
        /// ビューマネージャクラス
        /// </summary>
        public virtual IViewManager ViewManager
        {
            get
            {
                return viewMan;
            }
            set
            {
                viewMan = value;
            }
        }
    }
}
