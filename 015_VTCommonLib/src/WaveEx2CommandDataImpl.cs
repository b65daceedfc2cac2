/*
 * Holds the decoded result of a wave response: a header byte, error, option and BCC, plus eight
 * I/O bytes and four channels of eight 32-bit values. SetResData fills these from a raw 140-byte
 * response, and WaveEx2CommandProtocolFormatterImpl.ProcessResponse calls it. The Get methods read
 * single values back by index. A wrong length stores an offset error in the inherited lastError
 * and leaves the earlier data in place.
 */
using System;
using MEXE02CommonLib;

namespace VTCommonLib
{
    public class WaveEx2CommandDataImpl : VTCommonLib.CommandData, MEXE02CommonLib.ICommandData
    {
        /// <summary>
        /// Allocated once in the constructor. Each successful SetResData overwrites the arrays in
        /// place, and the getters return zeros before the first one.
        /// </summary>
        protected WaveData resWaveData;
        public WaveEx2CommandDataImpl(ICommandProtocolFormatter pf, byte cmdHeader, byte cmd, byte opt, byte resHeader)
            : base(pf, cmdHeader, cmd, opt, resHeader)
        {
            resWaveData = new WaveData();
            resWaveData.valA = new Int32[8];
            resWaveData.valB = new Int32[8];
            resWaveData.valC = new Int32[8];
            resWaveData.valD = new Int32[8];
            resWaveData.io = new byte[8];
        }

        /// <summary>
        /// Declared with new, so it hides rather than overrides the base Protocol. A caller holding
        /// the base type gets the base member instead.
        /// </summary>
        public new virtual ICommandProtocolFormatter Protocol
        {
            get { return pf; }
        }

        public bool SetResData(byte[] responce)
        {
            // The length must be exactly 140 bytes. On any other length nothing is copied and the
            // method returns false.
            if (responce.Length != 140)
            {
                SetLastError(VTGlobals.VTCOMMON_RELAYATOM_WAVESTORE_RESPONCESIZE_ERROR);
                return false;
            }

            resWaveData.head = responce[VTGlobals.HEAD];
            resWaveData.error = responce[VTGlobals.WAVE_EX_ERROR];
            resWaveData.opt = responce[VTGlobals.WAVE_EX_OPT];
            resWaveData.bcc = responce[VTGlobals.WAVE_EX_BCC];

            // DATAMAX must not exceed 8, the size of each array allocated in the constructor, or
            // this loop throws IndexOutOfRangeException.
            for (int i = 0; i < VTGlobals.DATAMAX; i++)
            {
                resWaveData.io[i] = responce[i + VTGlobals.WAVE_EX_DATAIO];
                // Each value is four consecutive bytes, least significant first, starting at
                // WAVE_EX_DATAA_0 + 4 * i, and likewise for B, C and D. For example, bytes 01 02
                // 00 00 give 1 + 2 * 256 = 513.
                resWaveData.valA[i] = (Int32)responce[(i * VTGlobals.FOUR) + VTGlobals.WAVE_EX_DATAA_0];
                resWaveData.valA[i] += Convert.ToInt32(responce[(i * VTGlobals.FOUR) + 1 + VTGlobals.WAVE_EX_DATAA_0] << VTGlobals.EIGHT);
                resWaveData.valA[i] += Convert.ToInt32(responce[(i * VTGlobals.FOUR) + 2 + VTGlobals.WAVE_EX_DATAA_0] << VTGlobals.SIXTEEN);
                // The top byte is shifted by 24 as an int, so a byte of 0x80 or more sets the sign
                // bit and the sum reads as a negative two's-complement value; for example, FF FF
                // FF FF gives -1.
                resWaveData.valA[i] += Convert.ToInt32(responce[(i * VTGlobals.FOUR) + 3 + VTGlobals.WAVE_EX_DATAA_0] << VTGlobals.TWENTY_FOUR);
                resWaveData.valB[i] = (Int32)responce[(i * VTGlobals.FOUR) + VTGlobals.WAVE_EX_DATAB_0];
                resWaveData.valB[i] += Convert.ToInt32(responce[(i * VTGlobals.FOUR) + 1 + VTGlobals.WAVE_EX_DATAB_0] << VTGlobals.EIGHT);
                resWaveData.valB[i] += Convert.ToInt32(responce[(i * VTGlobals.FOUR) + 2 + VTGlobals.WAVE_EX_DATAB_0] << VTGlobals.SIXTEEN);
                resWaveData.valB[i] += Convert.ToInt32(responce[(i * VTGlobals.FOUR) + 3 + VTGlobals.WAVE_EX_DATAB_0] << VTGlobals.TWENTY_FOUR);
                resWaveData.valC[i] = (Int32)responce[(i * VTGlobals.FOUR) + VTGlobals.WAVE_EX_DATAC_0];
                resWaveData.valC[i] += Convert.ToInt32(responce[(i * VTGlobals.FOUR) + 1 + VTGlobals.WAVE_EX_DATAC_0] << VTGlobals.EIGHT);
                resWaveData.valC[i] += Convert.ToInt32(responce[(i * VTGlobals.FOUR) + 2 + VTGlobals.WAVE_EX_DATAC_0] << VTGlobals.SIXTEEN);
                resWaveData.valC[i] += Convert.ToInt32(responce[(i * VTGlobals.FOUR) + 3 + VTGlobals.WAVE_EX_DATAC_0] << VTGlobals.TWENTY_FOUR);
                resWaveData.valD[i] = (Int32)responce[(i * VTGlobals.FOUR) + VTGlobals.WAVE_EX_DATAD_0];
                resWaveData.valD[i] += Convert.ToInt32(responce[(i * VTGlobals.FOUR) + 1 + VTGlobals.WAVE_EX_DATAD_0] << VTGlobals.EIGHT);
                resWaveData.valD[i] += Convert.ToInt32(responce[(i * VTGlobals.FOUR) + 2 + VTGlobals.WAVE_EX_DATAD_0] << VTGlobals.SIXTEEN);
                resWaveData.valD[i] += Convert.ToInt32(responce[(i * VTGlobals.FOUR) + 3 + VTGlobals.WAVE_EX_DATAD_0] << VTGlobals.TWENTY_FOUR);
            }

            return true;
        }

        /// <summary>
        /// Each getter indexes the arrays directly, so an index outside 0 to 7 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public byte GetIo(int index)
        {
            return resWaveData.io[index];
        }
        public int GetValueA(int index)
        {
            return resWaveData.valA[index];
        }
        public int GetValueB(int index)
        {
            return resWaveData.valB[index];
        }
        public int GetValueC(int index)
        {
            return resWaveData.valC[index];
        }
        public int GetValueD(int index)
        {
            return resWaveData.valD[index];
        }

        #region プライベート関数
        /// <summary>指定したエラーコードにオフセット値を加算して返す。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>オフセットを加えたエラーコード。</returns>
        private int GetLastError(int errorCode)
        {
            // Adds the shared offset and the wave-store data module constant to a local error
            // code.
            return (errorCode + VTGlobals.VTCOMMON_ERROR_OFFSET + VTGlobals.VTCOMMON_RELAYATOM_WAVESTORE_COMDATA);
        }

        /// <summary>指定したエラーコードにオフセット値を加算してプロパティにセットする。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>なし。</returns>
        private void SetLastError(int errorCode)
        {
            base.lastError = GetLastError(errorCode);
        }
        #endregion

        /// <summary>
        /// A struct kept in a field. SetResData writes its bytes and arrays through that field, so
        /// the changes persist between calls.
        /// </summary>
        protected struct WaveData
        {
            public byte head;
            public byte error;
            public byte opt;
            public byte bcc;
            public int ioA;
            public int ioB;
            public int ioC;
            public int ioD;
            public int ioE;
            public int ioF;
            public int ioG;
            public int ioH;
            public Int32[] valA;
            public Int32[] valB;
            public Int32[] valC;
            public Int32[] valD;
            public byte[] io;
        }
    }
}
