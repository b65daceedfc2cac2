/*
 * Holds one axis's settings: its name, internal order, two servo IDs, drive type, minimum movement
 * and gear ratio, plus wizard and unit-change flags. The constructor sets HasWizard once from
 * whether the wizard function name is present. SetInitializeParameter turns a
 * "servo_id:net_index|servo_id:net_index" string into integer pairs. It replaces
 * InitializeParameter only when every segment parses; otherwise the previous sequence is kept,
 * which starts out empty.
 */
using System;
using System.Collections.Generic;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 軸情報格納クラス
    /// </summary>
    public class ActuatorItem
    {
        /// <summary>軸名称</summary>
        protected string actuatorName;
        /// <summary>順序（内部インデックス）</summary>
        protected int order;
        /// <summary>SERVO_ID0</summary>
        protected uint sid0;
        /// <summary>SERVO_ID1</summary>
        protected uint sid1;
        /// <summary>駆動方式</summary>
        protected int mechaForm;
        /// <summary>最小移動量</summary>
        protected decimal minMovement;
        /// <summary>ギヤ比</summary>
        protected decimal gear;

        /// <summary>コンストラクタ</summary>
        public ActuatorItem(string actuatorName, int order, uint sid0, uint sid1, int mechaForm, decimal minMovement, decimal gear, 
            string wizardfunc, bool isunitselect)
        {
            this.actuatorName = actuatorName;
            this.order = order;
            this.sid0 = sid0;
            this.sid1 = sid1;
            this.mechaForm = mechaForm;
            this.minMovement = minMovement;
            this.gear = gear;
            this.WizardFunction = wizardfunc;
            // True only for a non-null, non-empty name, so "" gives false. WizardFunction still
            // keeps the value exactly as passed.
            this.HasWizard = !string.IsNullOrEmpty(this.WizardFunction);
            // Starts empty, so readers get an empty sequence rather than null until
            // SetInitializeParameter succeeds.
            this.InitializeParameter = new List<Tuple<int, int>>();
            this.IsChangeUnit = isunitselect;
        }

        /// <summary>軸名称</summary>
        public virtual string ActuatorName
        {
            get { return actuatorName; }
            set { actuatorName = value; }
        }

        /// <summary>順序（内部インデックス）</summary>
        public virtual int Order
        {
            get { return order; }
            set { order = value; }
        }

        /// <summary>SERVO_ID0</summary>
        public virtual uint Sid0
        {
            get { return sid0; }
            set { sid0 = value; }
        }

        /// <summary>SERVO_ID1</summary>
        public virtual uint Sid1
        {
            get { return sid1; }
            set { sid1 = value; }
        }

        /// <summary>駆動方式</summary>
        public virtual int MechaForm
        {
            get { return mechaForm; }
            set { mechaForm = value; }
        }

        /// <summary>最小移動量</summary>
        public virtual decimal MinMovement
        {
            get { return minMovement; }
            set { minMovement = value; }
        }

        /// <summary>ギヤ比</summary>
        public virtual decimal Gear
        {
            get { return gear; }
            set { gear = value; }
        }

        /// <summary>ウィザードがあるのかどうか</summary>
        public virtual bool HasWizard
        {
            get;
            // Set here only by the constructor, so a later change to WizardFunction through the
            // protected setter does not update it.
            protected set;
        }

        /// <summary>ウィザードの関数名、HasWizardがfalseの場合はnull</summary>
        public virtual string WizardFunction
        {
            get;
            protected set;
        }

        /// <summary>初期化に使用する、サーボID、レジスタ番号</summary>
        public virtual IEnumerable<Tuple<int, int>> InitializeParameter
        {
            get;
            protected set;
        }

        /// <summary>
        /// 初期化で使用する、サーボID、レジスタ番号を設定する
        /// </summary>
        /// <param name="mechatype">"servo_id:net_index|servo_id:net_index"の文字列</param>
        /// <returns>true:成功</returns>
        public virtual bool SetInitializeParameter(string mechatype)
        {
            bool ret = true;
            // '|'でスプリットして、各要素について、':'でスプリタ
            // スプリタの結果が数値でなければfalseを返す
            string[] arrays = mechatype.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
            // The capacity equals the number of non-empty segments, which is the most pairs that
            // can be added.
            List<Tuple<int, int>> tmplist = new List<Tuple<int,int>>(arrays.Length);
            foreach (string s in arrays)
            {
                // Empty pieces are dropped, so "1::2" yields "1" and "2" and is accepted. "1:"
                // yields a single piece and fails the length check.
                string[] arrays2 = s.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (arrays2.Length == 2)
                {
                    int sid, ni;
                    bool ret1 = int.TryParse(arrays2[0], out sid);
                    // Default int.TryParse allows surrounding whitespace and a leading sign, so "
                    // 3:-1" parses to (3, -1).
                    bool ret2 = int.TryParse(arrays2[1], out ni);
                    if (ret1 && ret2)
                    {
                        tmplist.Add(Tuple.Create(sid, ni));
                    }
                    else
                    {
                        ret = false;
                        // The first bad segment aborts the whole string, and pairs parsed before
                        // it are discarded with tmplist.
                        break;
                    }
                }
                else
                {
                    ret = false;
                    // Rejects segments with no colon or with three or more pieces, for example
                    // "1:2:3".
                    break;
                }
            }
            if (ret)
            {
                // Swaps in the new list only on full success. "1:0|2:x" returns false and keeps
                // the old list. An empty string or "|" yields no segments, so it returns true and
                // installs an empty list.
                this.InitializeParameter = tmplist;
            }
            return ret;
        }

        /// <summary>再配線、機体原点軸対応</summary>
        public virtual bool IsChangeUnit
        {
            // Set only by the constructor from isunitselect.
            get;
            protected set;
        }
    }
}
