using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// リソースの切り替えを行うロジックのv2インスタンス
	/// </summary>
	public class ChangeResourceLogic2V2Impl : ChangeResourceLogic2Impl
	{
		protected ExCmdViewDataManager2V2 exvDataMan;
		public ChangeResourceLogic2V2Impl(ExCmdViewDataManager2V2 vdataMan, MEXE02CommonLib.DifferenceResourceManager  resMan, string cmdKey)
				: base(null, resMan, cmdKey)
		{
			//infomanはexViewDataManから辿る
			this.exvDataMan = vdataMan;
		}

		/// <summary>
		/// With the V1 protocol the mode index is the response data of cmdKey, as in the base class,
		/// whose own view-data manager is null here. Other versions take it from the single receive
		/// address of cmdKey. Either index is optionally remapped through swapdataTable.
		/// </summary>
		public override bool ChangeResource()
		{
			ProtocolManager2Impl pMan = (ProtocolManager2Impl)(MEXE02CommonLib.IProtocolManager)this.doc.GetProperty("ProtocolManager");
			this.lastError = 0;

			int index;
			if(pMan.ProtocolVersion == "V1")
			{
				index = pMan.GetCommandData(this.cmdKey).ResData;
			}
			else
			{
				//V2でないと動かない
				CommandData2 commandData = pMan.GetCommandData2(this.cmdKey);
				if(commandData == null)
				{
					SetLastError(5154);
					return false;
				}

				System.Collections.ArrayList addressKeyList = commandData.GetMapAddressKeyArray();  //受信アドレス取得
				// Exactly one mapped address is required; zero or several is reported as error 5745.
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

				index = addresitem.Data;
			}
			// Values without a swapdata entry are used unchanged as the mode index.
			if(swapdataTable.ContainsKey(index))
			{
				index = (int)swapdataTable[index];
			}
			// 内容の更新
			bool ret = this.resMan.ChangeMode(index);
			if(ret == false)
			{
				this.lastError = this.resMan.LastError;
				return ret;
			}

			// 内容の更新
			ret = this.exvDataMan.ChangeMode(index);
			if(ret == false)
			{
				this.lastError = this.exvDataMan.LastError;
				return ret;
			}

			// リソースの更新
			ret = this.exvDataMan.UpdateResource();
			if(ret == false)
			{
				this.lastError = this.exvDataMan.LastError;
			}

			return ret;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x02C70000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
	}
}
