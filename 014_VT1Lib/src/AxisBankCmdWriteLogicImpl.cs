/*
 * Writes a command through the protocol manager and then reads an axis-type address to tell the
 * axis bank manager which axis type is current. SetCommandKeyName must first bind both the
 * WriteCmd and AxisType keys, each only once. WriteCmd runs the base write, looks up the AxisType
 * address item and passes its Data value on, copying the manager's error code when it rejects the
 * type.
 */
using MEXE02CommonLib;
using System;
using VTCommonLib;

namespace VT1Lib
{
    public class AxisBankCmdWriteLogicImpl : CmdWriteLogicV2, ICommandKeyName2, ILastError
    {
        protected AxisBankInfoManagerImpl axisBankInfoMan;
        protected String axisTypeAddressName = "";

        public AxisBankCmdWriteLogicImpl(IProtocolManager protMan, AxisBankInfoManagerImpl axisBankMan) : base(protMan)
        {
            axisBankInfoMan = axisBankMan;
        }

        public virtual bool SetCommandKeyName(string name, string addrMapKey)
        {
            lastError = 0;
            if (name.Equals("WriteCmd"))
            {
                // A non-empty cmdKey is refused with 834, as is a second AxisType key or any name
                // other than these two.
                if (!cmdKey.Equals(""))
                {
                    SetLastError(834);
                    return false;
                }
                SetCommandKeyName(addrMapKey);
            }
            else if (name.Equals("AxisType"))
            {
                if (!axisTypeAddressName.Equals(""))
                {
                    SetLastError(834);
                    return false;
                }
                axisTypeAddressName = addrMapKey;
            }
            else
            {
                SetLastError(834);
                return false;
            }
            return true;
        }

        public override bool WriteCmd()
        {
            lastError = 0;
            if (!base.WriteCmd())
            {
                return false;
            }

            // protMan must be a ProtocolManager2Impl; the direct cast throws for any other manager
            // type.
            AddressItem axisTypeAddr = ((ProtocolManager2Impl)protMan).GetAddressItem(axisTypeAddressName);
            if (axisTypeAddr == null)
            {
                SetLastError(5745);
                return false;
            }

            int data = axisTypeAddr.Data;
            bool ret = axisBankInfoMan.NotifyCurrentAxisType(data);
            if (!ret)
            {
                lastError = axisBankInfoMan.LastError;
            }
            return ret;
        }

        public int GetLastError(int errorCode)
        {
            // No parser-style class offset here: 834 becomes 0x1B600000 + 834.
            return 0x1B600000 + errorCode;
        }

        public void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
