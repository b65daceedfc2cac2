/*
 * Selects a resource mode from two received values and re-initialises the resource layout. Under
 * protocol V1 the base class does all the work. Otherwise, when resMan is an ExResourceManager2,
 * each command key must map to exactly one receive address, and their AddressItem values give the
 * mode index. InitializeResource then runs whether or not a mode was changed.
 */
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ChangeResourceLogic3のV2バージョン
	/// </summary>
	public class ChangeResourceLogic3V2Impl : ChangeResourceLogic3Impl
	{
		public ChangeResourceLogic3V2Impl(MEXE02CommonLib.ResourceManager2 resMan, string cmdKey1, string cmdKey2)
				: base(resMan, cmdKey1, cmdKey2)
		{
		}

		public override bool ChangeResource()
		{
			// doc must have been set through SetDocument; the ProtocolManager property is read on
			// every call.
			ProtocolManager2Impl pMan = (ProtocolManager2Impl)(MEXE02CommonLib.IProtocolManager)this.doc.GetProperty("ProtocolManager");
			if(pMan.ProtocolVersion == "V1")
			{
				return base.ChangeResource();
			}

			this.lastError = 0;

			bool ret = false;
			// ExResourceManager2 でない場合は、柔軟にない通常の状態にして表示を行う
			if(this.resMan is MEXE02CommonLib.ExResourceManager2)
			{
				CommandData2 commandData1 = pMan.GetCommandData2(this.cmdKey1);
				CommandData2 commandData2 = pMan.GetCommandData2(this.cmdKey2);
				// Missing command data gives 5154, and any address problem below gives 5745.
				if(commandData1 == null || commandData2 == null)
				{
					SetLastError(5154);
					return false;
				}

				System.Collections.ArrayList addressKeyList1 = commandData1.GetMapAddressKeyArray();  //受信アドレス取得
				if(addressKeyList1 == null || addressKeyList1.Count != 1)
				{
					SetLastError(5745);
					return false;
				}

				AddressItem addresitem = pMan.GetAddressItem((string)addressKeyList1[0]);
				if(addresitem == null)
				{
					SetLastError(5745);
					return false;
				}

				System.Collections.ArrayList addressKeyList2 = commandData2.GetMapAddressKeyArray();  //受信アドレス取得
				if(addressKeyList2 == null || addressKeyList2.Count != 1)
				{
					SetLastError(5745);
					return false;
				}

				AddressItem addresitem2 = pMan.GetAddressItem((string)addressKeyList2[0]);
				if(addresitem2 == null)
				{
					SetLastError(5745);
					return false;
				}

				int index = addresitem.Data;
				if(swapdataTable.ContainsKey(index))
				{
					index = (int)swapdataTable[index];
				}
				// The swap applies only to the first value, and the second adds steps of two. For
				// example, first 1 and second 3 give 1 + (3 - 1) * 2 = 5, while a second value of
				// 1 adds nothing.
				index += (addresitem2.Data - 1 ) * 2;
				// 内容の更新
				ret = (this.resMan as MEXE02CommonLib.ExResourceManager2).ChangeMode(index);
				if(ret == false)
				{
					this.lastError = this.resMan.LastError;
					return ret;
				}
			}

			// 柔軟性のあるリソースのレイアウトを初期化する
			ret = this.resMan.InitializeResource();
			if(ret == false)
			{
				this.lastError = this.resMan.LastError;
			}

			return ret;
		}

		private int GetLastError(int errorCode)
		{
			// Code 5154 becomes 0x1AC90000 + 0x1422 = 0x1AC91422.
			return errorCode + 0x18000000 + 0x02C90000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
	}
}
