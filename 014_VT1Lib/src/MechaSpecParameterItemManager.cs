/*
 * Holds the list of parameter commands read from msparamcmd. Each entry links a command name to a
 * gain ID, a decimal-place count, optional read and write command keys, and a modify flag. Add
 * rejects a name or gain ID that is already registered, so every lookup expects at most one match.
 * The lookups use Enumerable.Single and turn any exception into a fallback value: null for a name
 * or ID, 1 for a divisor, false for the flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class MechaSpecParameterItemManager : ILastError
    {
        /// <summary> ゲインID </summary>
        public readonly int Gid;
        /// <summary> 読み込みコマンド </summary>
        public readonly string ReadCommand;
        /// <summary> 書き込みコマンド </summary>
        public readonly string WriteCommand;
        
        /// <summary>
        /// Tuple layout: Item1 command name, Item2 gain ID, Item3 decimal places, Item4 read
        /// command, Item5 write command, Item6 modify flag.
        /// </summary>
        protected List<Tuple<string, int, int, string, string, Boolean>> commandList;
        
        public MechaSpecParameterItemManager()
        {
            ClearError();
            commandList = new List<Tuple<string,int,int,string,string,Boolean>>();
        }
        
        /// <summary> 指定したパラメータを登録 </summary>
        public virtual bool Add(string cmdName, int gid, int decim, string rCmd, string wCmd, Boolean modify)
        {
            bool bRet = false;
            // Counts entries that share either the name or the gain ID. For example, with ("POS",
            // 10) registered, both ("POS", 11) and ("SPD", 10) count as 1 and throw below.
            int existItems = commandList.Count(prm => prm.Item1 == cmdName || prm.Item2 == gid);
            if (existItems == 0) {
                commandList.Add(Tuple.Create<string,int,int,string,string,Boolean>(cmdName, gid, decim, rCmd, wCmd, modify));
                bRet = true;
            } else if (existItems >= 1) {
                throw new InvalidOperationException();
            }
            return bRet;
        }

        /// <summary> 登録されている情報をクリア </summary>
        public virtual void Clear() {
            commandList.Clear();
        }

        /// <summary> 指定したコマンドが登録されているかをチェック </summary>
        public virtual bool HasCommand(string commandName)
        {
            // A count above 1 cannot come from Add, which rejects duplicates, so it throws rather
            // than picking one entry.
            switch(commandList.Count(prm => prm.Item1 == commandName)) {
                case 0:     return false;
                case 1:     return true;
                default:    throw new InvalidOperationException();
            }
        }

        /// <summary> 指定したゲインIDが登録されているかをチェック </summary>
        public virtual bool HasGid(int gid)
        {
            switch (commandList.Count(prm => prm.Item2 == gid)) {
                case 0: return false;
                case 1: return true;
                default: throw new InvalidOperationException();
            }
        }

        /// <summary> コマンド名からゲインIDに変換 </summary>
        public virtual int? GetGid(string commandName) {
            try {
                // Single throws both when there is no match and when there are several, so both
                // cases return null here.
                return commandList.Single(prm => prm.Item1 == commandName).Item2;
            }catch {
                return null;
            }
        }

        /// <summary> ゲインIDからコマンド名に変換 </summary>
        public virtual string GetCommand(int gid) {
            try {
                return commandList.Single(prm => prm.Item2 == gid).Item1;
            } catch {
                return null;
            }
        }

        /// <summary> ゲインIDから小数点除算数に変換 </summary>
        public virtual decimal GetDivisor(int gid) {
            try {
                var item = commandList.Single(prm => prm.Item2 == gid);
                // The divisor is 10 raised to the decimal places; for example Item3 = 2 gives 100,
                // so a raw value of 1234 divided by it reads 12.34.
                return (decimal)Math.Pow(10, item.Item3);
            } catch {
                // An unknown gain ID gives a divisor of 1, so dividing by it leaves a value
                // unchanged.
                return decimal.One;
            }
        }

        public virtual bool GetModifyFlag(int gid) {
            try {
                var item = commandList.Single(prm => prm.Item2 == gid);
                return item.Item6;
            } catch {
                // An unknown gain ID counts as not flagged.
                return false;
            }
        }
                
		// 
		// ILastErrorの実装
		// 
		public int LastError { get; protected set; }

        public virtual void ClearError()
        {
            LastError = 0;
        }

        private int GetLastError(int errorCode)
        {
            // Uses the 0x2AC0000 block, next to the parser's 0x2AB0000 block.
            return errorCode + 0x18000000 + 0x2AC0000;
        }

        private void SetLastError(int errorCode)
        {
            LastError = GetLastError(errorCode);
        }

    }
}
