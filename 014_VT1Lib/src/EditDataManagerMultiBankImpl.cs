/*
 * Records edit-data gids grouped by bank and reads their values per bank. SetGid packs bank and
 * gid into one full address, (bank << 16) + gid. It stores that address both in the inherited
 * gidList and in the bank's list in bankGidTable. GetValueTable reads the current value of each
 * stored address through GetValue. GetTargetGidTable selects the lists for the requested banks.
 */
using System.Collections;
using System.Collections.Generic;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	public class EditDataManagerMultiBankImpl : EditDataManagerImpl, IEditDataManagerMultiBankSupport
	{
		/// <summary>
		/// Each list holds full addresses that already carry the bank bits, not bank-relative ids.
		/// </summary>
		protected Dictionary<int, ArrayList> bankGidTable = new Dictionary<int, ArrayList>();

		public EditDataManagerMultiBankImpl(IDocument doc, IDataManager dMan) : base(doc, dMan) 
		{
		}
		
		public virtual Dictionary<int, ArrayList> GetAllGidTable()
		{
			return bankGidTable;
		}

		public virtual Dictionary<int, ArrayList> GetValueTable()
		{
			Dictionary<int, ArrayList> valueTable = new Dictionary<int, ArrayList>();

			foreach(int bank in bankGidTable.Keys)
			{
				ArrayList valueList = new ArrayList();

				foreach(int gid in bankGidTable[bank])
				{
					int value = GetValue(gid);
					DataItem item = new DataItem();
					item.Gid = gid;
					item.Val = value;
					valueList.Add(item);
				}	

				valueTable.Add(bank, valueList);
			}

			return valueTable;
		}

		public virtual bool SetGid(int bank, int gid)
		{
			// For example, bank 2 and gid 0x10 give 0x20010. A gid above 0xFFFF would spill into
			// the bank bits.
			int fullGid = (bank << 16) + gid;

			// A duplicate full address returns false, and neither gidList nor bankGidTable
			// changes.
			if(gidList.Contains(fullGid))
			{
				return false;
			}
			
			gidList.Add(fullGid);

			ArrayList a;
			if(bankGidTable.ContainsKey(bank))
			{
				a = bankGidTable[bank];
			}
			else
			{
				a = new ArrayList();
				bankGidTable.Add(bank, a);
			}

			if(a.Contains(fullGid))
			{
				return false; 
			}

			a.Add(fullGid);
			return true;
		}

		public virtual Dictionary<int, ArrayList> GetTargetGidTable(List<int> bankList)
		{
			Dictionary<int, ArrayList> targetTable = new Dictionary<int, ArrayList>();

			foreach(int bank in bankList)
			{
				if(bankGidTable.ContainsKey(bank))
				{
					// The table holds the same ArrayList instance, so changes through the result
					// affect the stored bank list.
					targetTable.Add(bank, bankGidTable[bank]);
				}
				else
				{
					// A bank with no registered gids still appears in the result, with an empty
					// list.
					targetTable.Add(bank, new ArrayList());
				}
			}

			return targetTable;
		}	

		private int GetLastError(int errorCode)
		{	
			// The local code is offset by two fixed constants.
			return errorCode + 402653184 + 56164352;
		}	

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}	
	}
}
