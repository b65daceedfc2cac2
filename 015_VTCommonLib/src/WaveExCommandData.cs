/*
 * Holds the decoded response of a wave command in an explicitly laid out struct. One 32-bit I/O
 * field can therefore also be read as two 16-bit halves or four single bytes through the
 * overridden ResData properties. Two short arrays of SHORT_NUMBER values are filled one by one by
 * WaveExCommandProtocolFormatterImpl.ProcessResponse through SetValueA and SetValueB. All
 * properties read and write the struct in place.
 */
using MEXE02CommonLib;
using System.Runtime.InteropServices;

namespace VTCommonLib
{
    public class WaveExCommandData : VTCommonLib.CommandData
    {
        /// <summary>
        /// Explicit offsets make several fields share the same memory. Bytes 4 to 7 belong to ioA,
        /// to data01 and data23, and to data0 through data3 at once, while ioB at offset 8 stands
        /// alone.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        protected struct WaveExComData
        {
            [FieldOffset(0)]
            public byte head;
            [FieldOffset(1)]
            public byte error;
            [FieldOffset(2)]
            public byte opt;
            [FieldOffset(3)]
            public byte bcc;
            [FieldOffset(4)]
            public int ioA;
            [FieldOffset(8)]
            public int ioB;
            /// <summary>
            /// On a little-endian machine, data01 is the low half of ioA; for ioA = 0x04030201 it
            /// reads 0x0201, and data23 reads 0x0403.
            /// </summary>
            [FieldOffset(4)]
            public short data01;
            [FieldOffset(6)]
            public short data23;
            /// <summary>
            /// Likewise, data0 is the lowest byte of ioA, so the example above gives data0 = 0x01
            /// and data3 = 0x04. Writing any of these bytes changes ioA.
            /// </summary>
            [FieldOffset(4)]
            public byte data0;
            [FieldOffset(5)]
            public byte data1;
            [FieldOffset(6)]
            public byte data2;
            [FieldOffset(7)]
            public byte data3;
        }

        /// <summary>
        /// A struct held in a field, so the property setters below change this stored copy
        /// directly.
        /// </summary>
        protected WaveExComData resWaveData;
        protected short[] valA;
        protected short[] valB;

        public WaveExCommandData(ICommandProtocolFormatter pf, byte cmdHeader, byte cmd, byte opt, byte resHeader)
            : base(pf, cmdHeader, cmd, opt, resHeader)
        {
            resWaveData = new WaveExComData();
            valA = new short[VTGlobals.SHORT_NUMBER];
            valB = new short[VTGlobals.SHORT_NUMBER];
        }

        /// <summary>
        /// ResData and IoA are the same storage, so setting one changes the other.
        /// </summary>
        public override int ResData
        {
            get { return resWaveData.ioA; }
            set { resWaveData.ioA = value; }
        }

        public override short ResData01
        {
            get { return resWaveData.data01; }
            set { resWaveData.data01 = value; }
        }

        public override short ResData23
        {
            get { return resWaveData.data23; }
            set { resWaveData.data23 = value; }
        }

        public override byte ResData0
        {
            get { return resWaveData.data0; }
            set { resWaveData.data0 = value; }
        }

        public override byte ResData1
        {
            get { return resWaveData.data1; }
            set { resWaveData.data1 = value; }
        }

        public override byte ResData2
        {
            get { return resWaveData.data2; }
            set { resWaveData.data2 = value; }
        }

        public override byte ResData3
        {
            get { return resWaveData.data3; }
            set { resWaveData.data3 = value; }
        }

        public override byte ResOpt
        {
            get { return resWaveData.opt; }
            set { resWaveData.opt = value; }
        }

        public int IoA
        {
            get { return resWaveData.ioA; }
            set { resWaveData.ioA = value; }
        }

        /// <summary>
        /// IoB has no overlapping views, so it changes only through this property.
        /// </summary>
        public int IoB
        {
            get { return resWaveData.ioB; }
            set { resWaveData.ioB = value; }
        }

        /// <summary>
        /// The arrays have SHORT_NUMBER slots, so an index outside that range throws
        /// IndexOutOfRangeException.
        /// </summary>
        public short GetValueA(int index)
        {
            return valA[index];
        }
        public void SetValueA(int index, short val)
        {
            valA[index] = val;
        }

        public short GetValueB(int index)
        {
            return valB[index];
        }
        public void SetValueB(int index, short val)
        {
            valB[index] = val;
        }

        #region プライベート関数
        /// <summary>指定したエラーコードにオフセット値を加算して返す。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>オフセットを加えたエラーコード。</returns>
        private int GetLastError(int errorCode)
        {
            // Adds the shared offset and this data class's module constant to a local error code.
            return (errorCode + VTGlobals.VTCOMMON_ERROR_OFFSET + VTGlobals.VTCOMMON_RELAYATOM_ORG_COMDATA);
        }

        /// <summary>指定したエラーコードにオフセット値を加算してプロパティにセットする。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>なし。</returns>
        private void SetLastError(int errorCode)
        {
            base.lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
