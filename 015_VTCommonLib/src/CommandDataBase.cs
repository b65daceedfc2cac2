/*
 * Holds a command's request header, command byte and option byte, and its expected reply header.
 * The command and option can also be read together as one 16-bit Gid.
 */
using System.Runtime.InteropServices;
using MEXE02CommonLib;

namespace VTCommonLib
{
    /// <summary>
    /// コマンド情報基底クラス
    /// </summary>
    public class CommandDataBase : ILastError
    {
        protected byte cmdHeader;
        protected byte resHeader;

        [StructLayout(LayoutKind.Explicit)]
        protected struct UnionCmd
        {
            /// <summary>
            /// gid overlays opt at offset 0 and cmd at offset 1. On a little-endian machine, cmd
            /// 0x12 with opt 0x34 gives gid 0x1234, and setting Gid replaces both bytes.
            /// </summary>
            [FieldOffset(0)]
            public short gid;
            [FieldOffset(0)]
            public byte opt;
            [FieldOffset(1)]
            public byte cmd;
        }

        protected UnionCmd uCmd;
        protected int lastError;

        public CommandDataBase(byte cmdHeader, byte cmd, byte opt, byte resHeader)
        {
            this.cmdHeader = cmdHeader;
            uCmd.cmd = cmd;
            uCmd.opt = opt;
            this.resHeader = resHeader;
        }

        public virtual int LastError
        {
            get { return lastError; }
        }

        public virtual byte CmdHeader
        {
            get { return cmdHeader; }
            set { cmdHeader = value; }
        }

        public virtual byte Cmd
        {
            get { return uCmd.cmd; }
            set { uCmd.cmd = value; }
        }

        public virtual byte Opt
        {
            get { return uCmd.opt; }
            set { uCmd.opt = value; }
        }
 
        public virtual byte ResHeader
        {
            get { return resHeader; }
            set { resHeader = value; }
        }

        public virtual short Gid
        {
            get { return uCmd.gid; }
            set { uCmd.gid = value; }
        }
    }
}
