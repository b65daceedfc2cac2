/*
 * Extends the base system search so that each found system also carries two sub IDs. After the
 * base read fills the item, the commands at positions 1 and 2 of cmdKeyList are sent and their
 * responses are stored in Sid0 and Sid1. CreateSystemItem supplies the SearchSystemItem2 that
 * ReadSystemItem later casts to.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// System search that also reads the sub IDs: the second and third search commands answer
    /// SID0 and SID1 (SearchSystemItem2).
    /// </summary>
    public class SystemSearchLogic2Impl : SystemSearchLogicImpl
    {
        public SystemSearchLogic2Impl(string protManName, IProtocolManager protMan)
            : base(protManName, protMan)
        {
        }

        protected override SearchSystemItem CreateSystemItem()
        {
            return new SearchSystemItem2();
        }

        protected override bool ReadSystemItem(out SearchSystemItem item)
        {
            if (!base.ReadSystemItem(out item))
            {
                return false;
            }
            // If the base read succeeded without producing an item, the method succeeds without
            // reading any sub IDs.
            if (item == null)
            {
                return true;
            }
            SearchSystemItem2 item2 = (SearchSystemItem2)item;
            // Only indexes 1 and 2 are visited, and the loop stops early when fewer keys are
            // configured. With two keys, only Sid0 is read and Sid1 keeps its default.
            for (int i = 1; i <= 2 && i < cmdKeyList.Count; i++)
            {
                string key = (string)cmdKeyList[i];
                if (!SendCommand(key, false))
                {
                    // A failed send aborts the read, and the item keeps whatever sub IDs were set
                    // before the failure.
                    return false;
                }
                uint sid = (uint)(ushort)protMan.GetCommandData(key).ResData;
                if (i == 1)
                {
                    item2.Sid0 = sid;
                }
                else
                {
                    item2.Sid1 = sid;
                }
            }
            return true;
        }
    }
}
