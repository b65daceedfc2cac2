/*
 * Extends the MX2 file logic with two extra header fields: SetHeaderItem writes the base header
 * and then Sid0 and Sid1, and GetHeaderItem reads the base header and then two unsigned 32-bit
 * values in that same order, so the two methods must stay in step.
 */
using System;
using System.IO;

using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// MX2 file whose header also carries the actuator ids (HeaderItem2: SID0, SID1).
    /// </summary>
    public class Mx2aFileLogicImpl : Mx2FileLogicImpl
    {
        public Mx2aFileLogicImpl()
        {
        }

        public Mx2aFileLogicImpl(IDocument doc)
            : base(doc)
        {
        }

        protected override void SetHeaderItem(HeaderItem hi, Stream fs)
        {
            // The base header goes first so the two ids follow it in the stream; hi must be a
            // HeaderItem2 or the casts throw.
            base.SetHeaderItem(hi, fs);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(((HeaderItem2)hi).Sid0);
            bw.Write(((HeaderItem2)hi).Sid1);
            // Flushed so the ids reach the stream before the caller goes on; the writer is left
            // undisposed, since disposing it would close the stream.
            bw.Flush();
        }

        public override HeaderItem GetHeaderItem(FileStream fs)
        {
            HeaderItem hi = base.GetHeaderItem(fs);
            if (hi == null)
            {
                return null;
            }
            try
            {
                BinaryReader br = new BinaryReader(fs);
                // Each read takes 4 bytes, so a header even one byte short of the two ids ends in
                // the catch.
                uint sid0 = br.ReadUInt32();
                uint sid1 = br.ReadUInt32();
                // Copies the base fields into a HeaderItem2, turning the revision buffer into a
                // string for its constructor.
                return new HeaderItem2(hi.ApplicationName, hi.Pid, hi.Sid, new string(hi.RevisionBuffer), sid0, sid1);
            }
            catch (Exception)
            {
                // Any read error, not only a short stream, gives this same header error and a null
                // result.
                SetHeaderError();
                return null;
            }
        }

        /// <summary>
        /// The header is too short for this format: the same error as FileLogicImpl.GetHeaderItem gives.
        /// </summary>
        protected void SetHeaderError()
        {
            lastError = ErrorMessageManager.MINOR_FILE_LOGIC_NOT_ENABLE + ErrorMessageManager.MAINERRORCODE + ErrorMessageManager.FILE_LOGIC;
        }
    }
}
