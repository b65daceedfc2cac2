/*
 * Extends the V2 I/O resource update so that I/O label text is written into a separate tooltip
 * group instead of the per-group table. Initialize reads the tooltip group name and then defers to
 * the base Initialize for every other setting. OverwriteResource repeats the base label mapping,
 * with its axis-number prefix, into each destination group. It then copies the I/O labels,
 * unchanged and without a prefix, into the single tooltip table.
 */
using System;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// IO情報更新(EX)ロジック(V2)実装クラス
    /// </summary>
    public class UpdateIoResourceLogicExV2Impl : UpdateIoResourceLogicV2Impl
    {
        #region メンバー

        /// <summary>
        /// ツールチップ専用グループ名
        /// </summary>
        protected string toolTipGroupName;
        #endregion // メンバー

        #region コンストラクタ

        /// <summary>
        /// 指定された環境を使用して、UpdateIoResourceLogicExV2Implクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="doc">ドキュメント・インスタンス</param>
        /// <param name="resManName">モデルリソースマネージャーキー</param>
        /// <param name="diffResManName">差分モデルリソースマネージャーキー</param>
        public UpdateIoResourceLogicExV2Impl(IDocument doc, string resManName, string diffResManName)
            : base(doc, resManName, diffResManName)
        {
        }

        #endregion // コンストラクタ

        #region Public メソッド

        /// <summary>
        /// このインスタンスを初期化します。
        /// </summary>
        /// <returns>true:成功  false:失敗</returns>
        public override bool Initialize()
        {
            // Read before base.Initialize, and kept even if the base call fails. The value is used
            // by OverwriteResource as a key into the resource manager's table.
            toolTipGroupName = (string)resourceTable["ToolTipGroupName"];
            return base.Initialize();
        }

        #endregion Public メソッド
        #region Protected メソッド

        /// <summary>
        /// データリソースを上書きします。
        /// </summary>
        /// <param name="axis">軸番号</param>
        /// <param name="modelResource">モデルリソースマップ</param>
        /// <returns>true:成功  false:失敗</returns>
        protected override bool OverwriteResource(int axis, Hashtable modelResource)
        {
            // The live resource table that receives the copies; modelResource is only read.
            Hashtable ht = ((ResourceManager)resMan).ResourceTable;

            for (int groupCount = groupRangeMin; groupCount <= groupRangeMax; groupCount++)
            {
                string group = baseGroupName + groupCount.ToString() + appendGroupName;
                Hashtable cmpGroup = (Hashtable)ht[group];

                string baseGroup = baseGroupName + groupCount.ToString();
                Hashtable cmpBaseGroup = (Hashtable)modelResource[baseGroup];

                // Same numbering as the base class. With maxAxis 4, maxAxisOfControl 2, axis 3 and
                // group 2 this gives 3 / 2 + 1 + (2 - 1) * 4 / 2 = 4.
                string tmpStr = (((axis / maxAxisOfControl) + 1) + ((groupCount - 1) * maxAxis / maxAxisOfControl)).ToString();
                string newGroupNameLabel = appendAxisName + tmpStr + baseGroupLabelName;
                string newGroupNameIo = appendAxisName + tmpStr + baseIoLabelName;
                // With two axes per control, odd axes shift label numbers by 1 and even axes by 0.
                // With one axis per control the shift is always 0.
                int leftMapMinus = (maxAxisOfControl - 1) * (axis % 2);
                for (int labelCount = modelNameRangeMin; labelCount <= modelNameRangeMax; labelCount++)
                {
                    string labelName = baseGroupLabelName + labelCount.ToString();
                    if (cmpBaseGroup.ContainsKey(labelName) == true)
                    {
                        string name = newGroupNameLabel + (labelCount + leftMapMinus).ToString();
                        string text = (string)cmpBaseGroup[labelName];
                        if (text.Equals("") != true)
                        {
                            text = (axis + axisOffset).ToString("X1") + ":" + text;
                        }

                        if (cmpGroup[name] is Hashtable)
                        {
                            ((Hashtable)cmpGroup[name])["Text"] = text;
                        }
                        else
                        {
                            cmpGroup[name] = text;
                        }
                    }
                }

                /* ツールチップ専用グループ */
                Hashtable cmpToolTip = (Hashtable)ht[toolTipGroupName];
                // The I/O shift for odd axes is a whole block of maxIoCount. For example, with 2
                // axes per control and 8 I/O, axis 3 maps I/O 1 to 9.
                int ioMapLeftMinus = (maxAxisOfControl - 1) * maxIoCount * (axis % 2);
                // The same tooltip table is written for every group. Entries differ only by the
                // per-group number in newGroupNameIo.
                for (int ioCount = ioRangeMin; ioCount <= ioRangeMax; ioCount++)
                {
                    string labelName = baseIoLabelName + ioCount.ToString();
                    if (cmpBaseGroup.ContainsKey(labelName) == true)
                    {
                        string name = newGroupNameIo + (ioCount + ioMapLeftMinus).ToString();

                        // I/O text is copied without the axis prefix. A nested table gets its
                        // "Text" entry replaced; any other entry is overwritten or added.
                        if (cmpToolTip[name] is Hashtable)
                        {
                            ((Hashtable)cmpToolTip[name])["Text"] = cmpBaseGroup[labelName];
                        }
                        else
                        {
                            cmpToolTip[name] = cmpBaseGroup[labelName];
                        }
                    }
                }
            }

            return true;
        }
        #endregion // Protected メソッド

        #region Private メソッド

        private int GetLastError(int errorCode)
        {
            // Shifts the local code by fixed constants. For example, 290 becomes 290 + 402653184 +
            // 47251456 = 449904640.
            return (errorCode + 402653184 + 47251456);
        }


        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion // Private メソッド
    }
}
