/*
 * Keeps one command key list per protocol version, and points cmdKeyList at the list for the
 * version most recently added or selected.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// MonitorLogic2Impl の概要の説明です。
	/// </summary>
	public class MonitorLogic2Impl : MonitorLogic, IProtocolVersion, ILastError
	{
		public MonitorLogic2Impl(IProtocolManager protMan) : base(protMan)
		{
		}

		#region 実装メソッド
		// IProtocolVersionインターフェイス

        public virtual bool AddCommandVersionTable(string versionNo)
		{
            // Adding an existing version reuses its list instead of replacing it, so the call
            // returns true in both cases and only switches cmdKeyList.
            if (!commandVersionTable.ContainsKey(versionNo))
			{
				ArrayList argArray = new ArrayList();
                commandVersionTable.Add(versionNo, argArray);
				cmdKeyList = argArray;
			}
			else
			{
                cmdKeyList = (ArrayList)commandVersionTable[versionNo];
			}
			return true;
		}

        // プロパティ:プロトコルバージョン.
        public string ProtocolVersion 
        {
          get { return protocolVersion; }
            set 
            {
               protocolVersion = value;
               // Hashtable returns null for a version that was never added, so selecting one
               // leaves cmdKeyList null.
               cmdKeyList = (ArrayList)commandVersionTable[this.protocolVersion];
            }
        }


		#endregion

		#region ILastErrorインターフェイス
		#endregion

		#region フィールド
		protected string				protocolVersion = "";
		protected Hashtable commandVersionTable = new Hashtable();
		#endregion
	}
}
