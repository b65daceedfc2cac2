/*
 * Refreshes I/O label resources for each slave axis from what the connected device reports.
 * Initialize must run first: it turns the parsed resourceTable strings into the axis count,
 * ranges, name parts and one command key per axis. UpdateResource looks up the resource,
 * difference-resource and protocol managers from the document on first use and keeps them in
 * fields. It reinitializes the resources, then for each axis reads an identifier through that
 * axis's command. It uses the identifier to choose between a model-specific overwrite and the
 * unsupported-model path, and OverwriteResource copies label and I/O text into the numbered
 * destination entries.
 */
using System;
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// IO情報更新ロジック(V2)実装クラス
    /// </summary>
    public class UpdateIoResourceLogicV2Impl : UpdateIoResourceLogicImpl
    {
        #region コンストラクタ

        /// <summary>
        /// 指定された環境を使用して、UpdateIoResourceLogicV2Implクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="doc">ドキュメント・インスタンス</param>
        /// <param name="resManName">モデルリソースマネージャーキー</param>
        /// <param name="diffResManName">差分モデルリソースマネージャーキー</param>
        public UpdateIoResourceLogicV2Impl(IDocument doc, string resManName, string diffResManName)
            : base(doc, resManName, diffResManName)
        {
        }
        #endregion // コンストラクタ

        #region Public メソッド

        /// <summary>
        /// リソースを更新します。
        /// </summary>
        /// <returns>true：成功　　false：失敗</returns>
        public override bool UpdateResource()
        {
            // Each manager is fetched from the document only while its field is still null. Later
            // calls reuse the cached instance, and a missing property fails with code 396.
            if (resMan == null)
            {
                resMan = (ResourceManager2)doc.GetProperty(resManName);
                if (resMan == null)
                {
                    SetLastError(396);	// ERR_NO_NEED_PROPERTY_NAME_IS_NOT_SPECIFIED
                    return false;
                }
            }
            if (diffResMan == null)
            {
                diffResMan = (DifferenceResourceManager)doc.GetProperty(diffResManName);
                if (diffResMan == null)
                {
                    SetLastError(396);	// ERR_NO_NEED_PROPERTY_NAME_IS_NOT_SPECIFIED
                    return false;
                }
            }
            if (protMan == null)
            {
                protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
                if (protMan == null)
                {
                    SetLastError(396);	// ERR_NO_NEED_PROPERTY_NAME_IS_NOT_SPECIFIED
                    return false;
                }
            }

            // Resources are reset on every update before any overwrite, so text from an earlier
            // update does not carry over when an axis is skipped.
            bool result = resMan.InitializeResource();
            if (result == false)
            {
                lastError = ((ResourceManager)resMan).LastError;
                return result;
            }

            for (int i = 0; i < maxAxis; i++)
            {
                // Each axis's command from Initialize must map to exactly one address. Zero,
                // several or a null list fails with code 5745, and the axes after it are not
                // updated.
                System.Collections.ArrayList addrList = ((ProtocolManager2Impl)protMan).GetCommandData2((string)commandTable[i]).GetMapAddressKeyArray();
                if ((addrList == null) || (addrList.Count != 1))
                {
                    SetLastError(5745);  // ERR_CMD_NOTFOUND
                    return false;
                }
                AddressItem addrItem = ((ProtocolManager2Impl)protMan).GetAddressItem((string)addrList[0]);
                if (addrItem == null)
                {
                    SetLastError(5745);  // ERR_CMD_NOTFOUND
                    return false;
                }
                // Both halves are cut to 16 bits. An axis whose halves are both 0 is skipped and
                // keeps its freshly initialized resources.
                uint upperId = (ushort)addrItem.Data01;
                uint lowerId = (ushort)addrItem.Data23;
                if ((upperId != 0) || (lowerId != 0))
                {
                    // Eight upper-case hex digits. For example, Data01 0x12 and Data23 0x3456 give
                    // "00123456", which is then looked up in the difference manager.
                    string id = upperId.ToString("X4") + lowerId.ToString("X4");
                    if (diffResMan.ContainsKey(id) == true)
                    {
                        // A known id selects the model-specific overwrite for axis i. Any other
                        // non-zero id goes to the unsupported-model overwrite instead.
                        OverwriteModelResourceAll(i, id);
                    }
                    else
                    {
                        OverwriteUnsupportedModelResource(i);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// このインスタンスを初期化します。
        /// </summary>
        /// <returns>true:成功  false:失敗</returns>
        public override bool Initialize()
        {
            // SlaveAxisCount is required. SlaveAxisOffset is optional (default 0) and is added to
            // the axis number shown in label prefixes.
            maxAxis = Convert.ToInt32((string)resourceTable["SlaveAxisCount"]);
            axisOffset = 0;
            if (resourceTable.ContainsKey("SlaveAxisOffset") == true)
            {
                axisOffset = Convert.ToInt32((string)resourceTable["SlaveAxisOffset"]);
            }
            maxIoCount = Convert.ToInt32((string)resourceTable["SlaveIoCount"]);
            int controlIoCount = Convert.ToInt32((string)resourceTable["ControlIoCount"]);
            // Integer division. For example, ControlIoCount 16 and SlaveIoCount 8 give 2 axes per
            // control.
            maxAxisOfControl = controlIoCount / maxIoCount;

            // Ranges are written as "min-max", for example "1-16". Both ends are included by the
            // loops in OverwriteResource.
            string[] strArry = ((string)resourceTable["GroupRange"]).Split('-');
            groupRangeMin = Convert.ToInt32(strArry[0]);
            groupRangeMax = Convert.ToInt32(strArry[1]);
            strArry = ((string)resourceTable["ModelNameRange"]).Split('-');
            modelNameRangeMin = Convert.ToInt32(strArry[0]);
            modelNameRangeMax = Convert.ToInt32(strArry[1]);
            strArry = ((string)resourceTable["IoRange"]).Split('-');
            ioRangeMin = Convert.ToInt32(strArry[0]);
            ioRangeMax = Convert.ToInt32(strArry[1]);
            // One non-empty "Id" entry is needed for each axis, from "Id0" upward. An empty one
            // fails with code 290; commandTable index i then holds the command key for axis i.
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
            baseGroupName = (string)resourceTable["BaseGroupName"];
            baseGroupLabelName = (string)resourceTable["BaseGroupLabelName"];
            baseIoLabelName = (string)resourceTable["BaseIoLabelName"];
            appendGroupName = (string)resourceTable["AppendGroupName"];
            appendAxisName = (string)resourceTable["AppendAxisName"];

            return true;
        }
        #endregion // Public メソッド

        #region Protected メソッド

        /// <summary>
        /// モデルリソース情報を上書きします。
        /// </summary>
        /// <param name="axis">軸番号</param>
        /// <param name="modelResource">モデルリソース情報</param>
        /// <returns>true:成功  false:失敗</returns>
        protected override bool OverwriteResource(int axis, Hashtable modelResource)
        {
            // Target of all writes. modelResource supplies the source text and is only read.
            Hashtable ht = ((ResourceManager)resMan).ResourceTable;

            for (int groupCount = groupRangeMin; groupCount <= groupRangeMax; groupCount++)
            {
                string group = baseGroupName + groupCount.ToString() + appendGroupName;
                Hashtable cmpGroup = (Hashtable)ht[group];

                string baseGroup = baseGroupName + groupCount.ToString();
                Hashtable cmpBaseGroup = (Hashtable)modelResource[baseGroup];

                // Destination numbering groups the axes by control and continues across groups.
                // With maxAxis 4, maxAxisOfControl 2, axis 3 and group 2 this gives 3 / 2 + 1 + (2
                // - 1) * 4 / 2 = 4.
                string tmpStr = (((axis / maxAxisOfControl) + 1) + ((groupCount - 1) * maxAxis / maxAxisOfControl)).ToString();
                string newGroupNameLabel = appendAxisName + tmpStr + baseGroupLabelName;
                string newGroupNameIo = appendAxisName + tmpStr + baseIoLabelName;
                // When two axes share a control, odd axes move their labels up by 1. With
                // maxAxisOfControl 2 and axis 3, source label 5 goes to destination label 6.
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
                            // The prefix is the axis number plus axisOffset in hexadecimal. For
                            // example, axis 10 with offset 0 gives "A:". Empty text is written
                            // without a prefix.
                            text = (axis + axisOffset).ToString("X1") + ":" + text;
                        }

                        // A nested table keeps its other entries and only gets "Text" replaced. A
                        // plain or missing entry is set to the string.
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

                // I/O numbers for odd axes move up by a whole block of maxIoCount. For example,
                // with 8 I/O and 2 axes per control, axis 3 maps source I/O 1 to destination 9.
                int leftMapMinusIO = (maxAxisOfControl - 1) * maxIoCount * (axis % 2);
                for (int ioCount = ioRangeMin; ioCount <= ioRangeMax; ioCount++)
                {
                    string labelName = baseIoLabelName + ioCount.ToString();
                    if (cmpBaseGroup.ContainsKey(labelName) == true)
                    {
                        string name = newGroupNameIo + (ioCount + leftMapMinusIO).ToString();

                        if (cmpGroup[name] is Hashtable)
                        {
                            ((Hashtable)cmpGroup[name])["Text"] = cmpBaseGroup[labelName];
                        }
                        else
                        {
                            cmpGroup[name] = cmpBaseGroup[labelName];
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
            // 47120384 = 449773568.
            return (errorCode + 402653184 + 47120384);
        }


        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion // Private メソッド
    }
}
