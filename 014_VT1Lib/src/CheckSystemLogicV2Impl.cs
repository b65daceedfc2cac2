/*
 * Checks that the connected device matches the loaded document by reading its PID and SID values
 * and comparing them with the document header. How they are read depends on ProtocolVersion. V1
 * takes two response words of the id command, and V2 takes two address items whose keys come from
 * commandKeyNameTable. On a mismatch the check falls back to the header system's group ids and
 * then to the document's mode list. On failure the latest login key is cleared and versionControl
 * is reset, so the VersionControl property must be set before CheckSystem runs.
 */
using System.Collections;
using System.Diagnostics;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// CheckSystemLogic の概要の説明です。
	/// </summary>
	public class CheckSystemLogicV2Impl :  CheckSystemLogic, IProtocolVersion, ILastError, ICommandKeyName2
	{
		protected const string PID = "PID";
		protected const string SID = "SID";

		protected VersionControl versionControl;
		protected string protocolVersion = "";
		/// <summary>
		/// Maps the PID and SID names to address-map keys. Both map to themselves until
		/// SetCommandKeyName replaces them, and only the V2 path reads this table.
		/// </summary>
		protected Hashtable commandKeyNameTable = new Hashtable();

		public CheckSystemLogicV2Impl(IDocument doc, IProtocolManager protocolMan) : base(doc, protocolMan)
		{
			commandKeyNameTable.Add(PID, PID);
			commandKeyNameTable.Add(SID, SID);
		}

		//
		// IProtocolVersion インターフェイス実装
		//

		public string ProtocolVersion
		{
			set{ protocolVersion = value; }
			get{ return protocolVersion; }
		}

		//
		// ICommandKeyName2 インターフェイス実装
		//

		public bool SetCommandKeyName(string name, string addrMapKey)
		{
			// Replaces an existing mapping or adds a new one, and never fails.
			if (commandKeyNameTable.ContainsKey(name))
			{
				commandKeyNameTable[name] = addrMapKey;
			}
			else
			{
				commandKeyNameTable.Add(name, addrMapKey);
			}
			
			return true;
		}

		public VersionControl VersionControl
		{
			set{ versionControl = value; }
		}

		public override bool CheckSystem(out bool isSeriesCheck, out bool isSystemCheck)
		{
			isSeriesCheck = true;
			isSystemCheck = true;

			//
			// プロトコルバージョン判断
			//
            Debug.WriteLine("[CheckSystemLogicV2Impl.CheckSystem] Pid/Sid request.");
            
			// The write error is kept, but the ids are still read below; the lastError check after
			// the version switch decides the outcome.
			lastError = protMan.Write(SERIESDISCRIMINATEGETIDS);

			// エラー発生時は、isSeriesCheckとisSystemCheck をfalseで返す
            HeaderItem docHdr;
            Debug.WriteLine("[CheckSystemLogicV2Impl.CheckSystem] Pid/Sid response.");

            if (protocolVersion == "V1")
			{
                Debug.WriteLine("[CheckSystemLogicV2Impl.CheckSystem] Protocol is V1.");
				ICommandData commandData = protMan.GetCommandData(SERIESDISCRIMINATEGETIDS);
				chkSysPid = (ushort)commandData.ResData23;
				chkSysSid = (ushort)commandData.ResData01;
			}
			else if (protocolVersion == "V2")
			{
                Debug.Write("[CheckSystemLogicV2Impl.CheckSystem] Protocol is V2. ");
				// This cast requires protMan to be a ProtocolManager2Impl; otherwise it throws.
				AddressItem addrItem = ((ProtocolManager2Impl)protMan).GetAddressItem((string)commandKeyNameTable[PID]);
				chkSysPid = (uint)addrItem.Data;
                addrItem = ((ProtocolManager2Impl)protMan).GetAddressItem((string)commandKeyNameTable[SID]);
				chkSysSid = (uint)addrItem.Data;
                Debug.WriteLine("Series=" + chkSysPid + ", Model=" + chkSysSid + ".");
			}
			else
			{
				// Any version other than exactly V1 or V2, including the empty default, replaces
				// lastError with local code 5200 and is treated as a failure below.
				SetLastError(5200); // プロトコルバージョンが不正
			}

			// 通信エラーの時以外でもエラーとする。
			if (lastError != 0)
			{
				isSeriesCheck = false;
				isSystemCheck = false;
				
				protMan.LatestLoginCommandKey = "";
				versionControl.InitilizeProtocolVertion();
				
				return false;
			}
			
			docHdr = (HeaderItem) doc.Header;
			
			// Equal ids return true with both flags true. When the device ids belong to the header
			// system's group instead, the read ids are replaced with that system's own ids and
			// true is still returned.
			if ((docHdr.Pid != chkSysPid) || (docHdr.Sid != chkSysSid))
			{
                Debug.WriteLine("[CheckSystemLogicV2Impl.CheckSystem] Pid/Sid response was different from Doccument Pid/Sid.");

				SystemItem systemItem = doc.Series.GetSystem(docHdr.Pid, docHdr.Sid);
				if (systemItem.CheckGroupId(chkSysPid, chkSysSid))
				{
					chkSysPid = systemItem.Pid;
					chkSysSid = systemItem.Sid;
					return true;
				}
				else
				{
					// From here true is returned although the system does not match, so callers
					// must check the flags. isSeriesCheck goes back to true only when a mode-list
					// entry has the same pid and sid. Without such an entry the login key and
					// protocol version are reset, as on failure.
					isSystemCheck  = false;
					isSeriesCheck = false;
					
					if ( (doc.ModeList != null) )
					{
						IEnumerator it = doc.ModeList.GetEnumerator();
						while(it.MoveNext())
						{
							Hashtable tmpHash = (Hashtable) it.Current;
							if (   ((uint) tmpHash["pid"]== chkSysPid) &&
								(((uint) tmpHash["sid"]== chkSysSid) )	)
							{
								isSeriesCheck = true;
							}
						}
					}
					
					if (!isSeriesCheck)
					{
						protMan.LatestLoginCommandKey = "";
						versionControl.InitilizeProtocolVertion();
					}					
				}
			}

			return true;
		}

		#region errCode
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 26214400;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
