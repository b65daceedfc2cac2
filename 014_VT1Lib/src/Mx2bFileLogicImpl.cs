using System;
using System.IO;

using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// MX2 file whose header carries the actuator ids and the column appearance (HeaderItem3).
    /// </summary>
    public class Mx2bFileLogicImpl : Mx2aFileLogicImpl
    {
        public Mx2bFileLogicImpl()
        {
        }

        public Mx2bFileLogicImpl(IDocument doc)
            : base(doc)
        {
        }

        protected override void SetHeaderItem(HeaderItem hi, Stream fs)
        {
            base.SetHeaderItem(hi, fs);
            BinaryWriter bw = new BinaryWriter(fs);
            // The column layout shown (the ColumnsShowN functions and File > Open set ColumnsShowManager, not the header).
            bw.Write((ulong)((ColumnsShowManagerImpl)doc.GetProperty("ColumnsShowManager")).ColShow);
            bw.Flush();
        }

        public override HeaderItem GetHeaderItem(FileStream fs)
        {
            HeaderItem2 hi = (HeaderItem2)base.GetHeaderItem(fs);
            if (hi == null)
            {
                return null;
            }
            try
            {
                ulong columnsAppearance = new BinaryReader(fs).ReadUInt64();
                return new HeaderItem3(hi.ApplicationName, hi.Pid, hi.Sid, new string(hi.RevisionBuffer), hi.Sid0, hi.Sid1, columnsAppearance);
            }
            catch (Exception)
            {
                SetHeaderError();
                return null;
            }
        }
    }
}
