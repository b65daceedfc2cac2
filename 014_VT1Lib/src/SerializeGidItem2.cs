/*
 * Extends SerializeGidItem with the full address of a Data2 item, copied once at construction and
 * exposed read-only. Because the type is marked Serializable, the field is kept when the item is
 * serialized.
 */
using System;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 通信パラメータの整合性を行うアイテム情報(ToolバージョンV5.00用)
    /// </summary>
    [Serializable]
    public class SerializeGidItem2 : SerializeGidItem
    {
        private int fullAddress;
        public SerializeGidItem2(VTCommonLib.Data2 data)
            : base((VTCommonLib.Data)data)
        {
            fullAddress = data.FullAddress;
        }
        public int FullAddress
        {
            get { return fullAddress; }
        }
    }
}
