/*
 * Switches the resource mode from the value at a command's single receive address, then
 * re-initialises the resource layout. Under protocol V1 it defers to the base class. Otherwise the
 * mode change happens only when resMan is an ExResourceManager2, and InitializeResource runs after
 * it or alone.
 */
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// リソースの切り替えを行うロジックのV2インスタンス
	/// </summary>
	public class ChangeResourceLogicV2Impl : ChangeResourceLogicImpl
	{
		public ChangeResourceLogicV2Impl(MEXE02CommonLib.ResourceManager2 resMan, string cmdKey)
				: base(resMan, cmdKey)
		{
		}

		public override bool ChangeResource()
		{
			// Needs doc set through SetDocument; the ProtocolManager is fetched anew on each call.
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
				CommandData2 commandData = pMan.GetCommandData2(this.cmdKey);
				if(commandData == null)
				{
					SetLastError(5154);
					return false;
				}

				System.Collections.ArrayList addressKeyList = commandData.GetMapAddressKeyArray();  //受信アドレス取得
				if(addressKeyList == null || addressKeyList.Count != 1)
				{
					SetLastError(5745);
					return false;
				}

				AddressItem addresitem = pMan.GetAddressItem((string)addressKeyList[0]);
				if(addresitem == null)
				{
					SetLastError(5745);
					return false;
				}

				// The raw value is remapped through swapdataTable when listed: with a pair 3 to 0,
				// a received 3 selects mode 0.
				int index = addresitem.Data;
				if(swapdataTable.ContainsKey(index))
				{
					index = (int)swapdataTable[index];
				}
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
			// Code 5745 becomes 0x1AC50000 + 0x1671 = 0x1AC51671.
			return errorCode + 0x18000000 + 0x02C50000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
	}
}
