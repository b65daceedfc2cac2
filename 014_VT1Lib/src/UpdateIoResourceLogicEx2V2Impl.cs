/*
 * Variant of the V2 I/O resource update that copies label text from a source group naming scheme
 * to a separate destination naming scheme. Initialize reads its settings from resourceTable
 * instead of calling the base Initialize. It fixes maxAxisOfControl at 1 and does not read the I/O
 * range, so OverwriteResource maps only labels, with one axis per control and no left-side shift.
 * Initialize must run before any overwrite, because OverwriteResource reads the group ranges, axis
 * count, offset and name parts it stores.
 */
using System;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// IO情報更新ロジック(V2)(ローカル変数ID2バイト)実装クラス
    /// </summary>
    public class UpdateIoResourceLogicEx2V2Impl : UpdateIoResourceLogicV2Impl
    {
        #region メンバー変数

        /// <summary>
        /// 更新元グループ名
        /// </summary>
        protected string srcGroupName;

        /// <summary>
        /// 更新元グループラベル名
        /// </summary>
        protected string srcGroupLabelName;

        /// <summary>
        /// 更新先グループ名
        /// </summary>
        protected string dstGroupName;

        /// <summary>
        /// 更新先グループラベル名
        /// </summary>
        protected string dstGroupLabelName;

        /// <summary>
        /// 更新先グループ追加接尾辞
        /// </summary>
        protected string appendDstGroupName;

        /// <summary>
        /// 更新先軸名追加記号
        /// </summary>
        protected string appendDstAxisName;

        #endregion // メンバー変数

        #region コンストラクタ

        /// <summary>
        /// 指定された環境を使用して、UpdateIoResourceLogicEx2V2Implクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="doc">ドキュメント・インスタンス</param>
        /// <param name="resManName">モデルリソースマネージャーキー</param>
        /// <param name="diffResManName">差分モデルリソースマネージャーキー</param>
        public UpdateIoResourceLogicEx2V2Impl(IDocument doc, string resManName, string diffResManName)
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
            // SlaveAxisCount is required and sets how many Id entries the loop below reads.
            // SlaveAxisOffset is optional and defaults to 0.
            maxAxis = Convert.ToInt32((string)resourceTable["SlaveAxisCount"]);
            axisOffset = 0;
            if (resourceTable.ContainsKey("SlaveAxisOffset") == true)
            {
                axisOffset = Convert.ToInt32((string)resourceTable["SlaveAxisOffset"]);
            }

            // Each range is written as "min-max", for example "1-3". The text before the first '-'
            // is the lower bound and the text after it is the upper bound; both ends are included
            // when looping.
            string[] strArry = ((string)resourceTable["GroupRange"]).Split('-');
            groupRangeMin = Convert.ToInt32(strArry[0]);
            groupRangeMax = Convert.ToInt32(strArry[1]);
            strArry = ((string)resourceTable["ModelNameRange"]).Split('-');
            modelNameRangeMin = Convert.ToInt32(strArry[0]);
            modelNameRangeMax = Convert.ToInt32(strArry[1]);

            // Needs one entry "Id0" to "Id(n-1)" for each slave axis. An empty entry stops
            // initialization with code 290; the ids are appended to commandTable in axis order.
            for (int i = 0; i < maxAxis; i++)
            {
                string addrLocalId = (string)resourceTable["Id" + i.ToString()];
                if (addrLocalId.Equals(""))
                {
                    SetLastError(290);	// ERR_XML_ELEMENT_NOT_SPECIFIED
                    return false;
                }
                commandTable.Add(addrLocalId);
            }
            srcGroupName = (string)resourceTable["SrcGroupName"];
            srcGroupLabelName = (string)resourceTable["SrcGroupLabelName"];
            dstGroupName = (string)resourceTable["DstGroupName"];
            dstGroupLabelName = (string)resourceTable["DstGroupLabelName"];
            appendDstGroupName = (string)resourceTable["AppendDstGroupName"];
            appendDstAxisName = (string)resourceTable["AppendDstAxisName"];

            // With one axis per control, axis / maxAxisOfControl equals axis and the
            // (maxAxisOfControl - 1) shift in OverwriteResource is always 0.
            maxAxisOfControl = 1;

            return true;
        }

        #endregion Public メソッド
        #region Protected メソッド

        /// <summary>
        /// モデルリソース情報を上書きします。
        /// </summary>
        /// <param name="axis">軸番号</param>
        /// <param name="modelResource">モデルリソース情報</param>
        /// <returns>true:成功  false:失敗</returns>
        protected override bool OverwriteResource(int axis, Hashtable modelResource)
        {
            // Writes go into the resource manager's live table. modelResource is only read.
            Hashtable ht = ((ResourceManager)resMan).ResourceTable;

            for (int groupCount = groupRangeMin; groupCount <= groupRangeMax; groupCount++)
            {
                // The destination key is built from the destination prefix, the group number and
                // the suffix, while the source key has no suffix. For example, prefix "G", group 2
                // and suffix "X" give "G2X" and "G2".
                string dstGroup = dstGroupName + groupCount.ToString() + appendDstGroupName;
                Hashtable dstGroupTbl = (Hashtable)ht[dstGroup];
                string srcGroup = srcGroupName + groupCount.ToString();
                Hashtable srcGroupTbl = (Hashtable)modelResource[srcGroup];

                // Per-group numbering continues across groups. With maxAxis 4, axis 2 and group 3
                // this gives 2 + 1 + (3 - 1) * 4 = 11.
                string tmpStr = (((axis / maxAxisOfControl) + 1) + ((groupCount - 1) * maxAxis / maxAxisOfControl)).ToString();
                string newGroupName = appendDstAxisName + tmpStr + dstGroupLabelName;
                // Because Initialize sets maxAxisOfControl to 1, this is always 0, so destination
                // label numbers equal source label numbers.
                int leftMapMinus = (maxAxisOfControl - 1) * (axis % 2);
                for (int labelCount = modelNameRangeMin ; labelCount <= modelNameRangeMax; labelCount++)
                {
                    string labelName = srcGroupLabelName + labelCount.ToString();
                    // Only labels present in the source group are copied. Numbers missing from the
                    // model leave the destination entry untouched.
                    if (srcGroupTbl.ContainsKey(labelName) == true)
                    {
                        string name = newGroupName + (labelCount + leftMapMinus).ToString();
                        string text = (string)srcGroupTbl[labelName];
                        // Non-empty text gets the axis number plus axisOffset, in hexadecimal, as
                        // a prefix. For example, axis 10 with offset 0 gives "A:text". Empty text
                        // stays empty.
                        if (text.Equals("") != true)
                        {
                            text = (axis + axisOffset).ToString("X1") + ":" + text;
                        }
                        // When the destination entry is a nested table, only its "Text" entry is
                        // replaced. Otherwise, the entry itself is set to the string, which also
                        // creates it if absent.
                        if (dstGroupTbl[name] is Hashtable)
                        {
                            ((Hashtable)dstGroupTbl[name])["Text"] = text;
                        }
                        else
                        {
                            dstGroupTbl[name] = text;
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
            // 47382528 = 450035712.
            return (errorCode + 402653184 + 47382528);
        }


        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion // Private メソッド
    }
}
