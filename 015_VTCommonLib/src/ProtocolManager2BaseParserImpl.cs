/*
 * Shared parsing of a protocol element's children into a ProtocolManager2Impl. The constructor
 * maps each child element name to a handler, and each handler checks its attributes, converts them
 * and adds limits, address items or command keys to protocolManager. Subclasses must assign
 * protocolManager and util before parsing starts. Address entries depend on bank, which a mapgroup
 * sets before its own children are parsed. A handler that fails returns false with lastError set,
 * either to this class's code 290 or to the manager's own LastError.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VTCommonLib
{
    public abstract class ProtocolManager2BaseParserImpl : Parser2Impl
    {
		protected ProtocolManager2Impl protocolManager;
		/// <summary>
		/// Null until a mapgroup is parsed; while it is null, every map entry fails with code 290.
		/// </summary>
		protected byte? bank;

		#region パブリック メソッド

        public ProtocolManager2BaseParserImpl()
        {
			parseElementTable.Add("protocoldef", new ParseElement(ParseProtcolDef));
			parseElementTable.Add("limitdef", new ParseElement(ParseLimitDef));
			parseElementTable.Add("mapgroup", new ParseElement(ParseMapGroup));
			parseElementTable.Add("mapdata", new ParseElement(ParseMapData));
			parseElementTable.Add("mapdatas", new ParseElement(ParseMapDatas));
			parseElementTable.Add("mapdatas2", new ParseElement(ParseMapDatas2));
			parseElementTable.Add("commandkey", new ParseElement(ParseCommandKey));
			parseElementTable.Add("commandkey2", new ParseElement(ParseCommandKey2));
        }

		#endregion // パブリック メソッド

		#region プロテクト メソッド

		protected virtual bool ParseProtcolDef(XmlElement element)
		{
			string prm = element.GetAttribute("retrycount");
			if (prm.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			// retrycount is decimal, unlike the hex attributes read through util, and a
			// non-numeric value makes Convert.ToInt32 throw.
			int retryCount = Convert.ToInt32(prm);
			protocolManager.RetryCountMax = retryCount;

			return true;
		}

		protected virtual bool ParseLimitDef(XmlElement element)
		{
			string prm = element.GetAttribute("maxid");
			if (prm.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			int maxId = Convert.ToInt32(prm);
			protocolManager.MaxId = maxId;

			return true;
		}

		protected virtual bool ParseMapGroup(XmlElement element)
		{
			string prm = element.GetAttribute("bank");
			if (prm.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			// bank is hex, so "0A" gives bank 10. It is set before base.Parse so that the group's
			// mapdata children can read it.
			this.bank = (byte)util.Int32ParseHex(prm);

			return base.Parse(element);
		}

		protected virtual bool ParseMapData(XmlElement element)
		{
			string prm;

			prm = element.GetAttribute("name");
			string name = prm;

			prm = element.GetAttribute("addr");
			string addr = prm;

			if (name.Equals("") || addr.Equals("") || !this.bank.HasValue)
			{
				SetLastError(290);
				return false;
			}

			int address = util.Int32ParseHex(addr);
			AddressItem item = new AddressItem(name, this.bank.Value, address);
			// On failure the manager's own error code is copied, rather than a code from this
			// class's range.
			bool result = protocolManager.AddAddressItem(item);
			if (!result)
			{
				lastError = protocolManager.LastError;
			}

			return result;
		}

		/// <summary>
		/// mapdatas要素の解析を行います。
		/// </summary>
		/// <param name="element">mapdatas要素</param>
		/// <returns>解析に成功したらtrue、失敗したらfalse</returns>
		protected virtual bool ParseMapDatas(XmlElement element)
		{
			string prm;

			prm = element.GetAttribute("basename");
			string baseName = prm;

			prm = element.GetAttribute("baseaddr");
			string baseAddr = prm;

			prm = element.GetAttribute("step");
			string step = prm;

			prm = element.GetAttribute("amount");
			string amount = prm;

			if (baseName.Equals("") || baseAddr.Equals("") || step.Equals("") || amount.Equals("") || !bank.HasValue)
			{
				SetLastError(290);
				return false;
			}

			// All three values are hex. For basename "D", baseaddr "100", step "2" and amount "3",
			// items D256, D258 and D260 are added at addresses 256, 258 and 260, since the names
			// use the decimal address.
			int addr = util.Int32ParseHex(baseAddr);
			int stepValue = util.Int32ParseHex(step);
			int amountValue = util.Int32ParseHex(amount);

			// An amount of zero adds nothing and succeeds. On a failed add the loop stops, and the
			// items already added are not removed here.
			for (int i = 0; i < amountValue; i++)
			{
				AddressItem item = new AddressItem(baseName + addr.ToString(), bank.Value, addr);
				if (!protocolManager.AddAddressItem(item))
				{
					lastError = protocolManager.LastError;
					return false;
				}
				addr += stepValue;
			}

			return true;
		}

		/// <summary>
		/// mapdatas2要素の解析を行います。
		/// </summary>
		/// <param name="element">mapdatas2要素</param>
		/// <returns>解析に成功したらtrue、失敗したらfalse</returns>
		protected virtual bool ParseMapDatas2(XmlElement element)
		{
			string prm;

			prm = element.GetAttribute("basename");
			string baseName = prm;

			prm = element.GetAttribute("addrs");
			string addrs = prm;

			if (baseName.Equals("") || addrs.Equals("") || !bank.HasValue)
			{
				SetLastError(290);
				return false;
			}

			// addrs takes the form "start-end" in hex. Without a '-', error 290 is returned.
			string[] range = addrs.Split(new char[] { '-' });
			if (range.Length < 2)
			{
				SetLastError(290);
				return false;
			}
			// Only the first two parts are used. For basename "R" and addrs "10-12", items R16,
			// R17 and R18 are added at 16, 17 and 18. A start above the end adds nothing and
			// returns true.
			int start = util.Int32ParseHex(range[0]);
			int end = util.Int32ParseHex(range[1]);

			for (int i = start; i <= end; i++)
			{
				AddressItem item = new AddressItem(baseName + i.ToString(), bank.Value, i);
				if (!protocolManager.AddAddressItem(item))
				{
					lastError = protocolManager.LastError;
					return false;
				}
			}

			return true;
		}

		protected virtual bool ParseCommandKey(XmlElement element)
		{
			string prm;

			prm = element.GetAttribute("name");
			if (prm.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			bool result = protocolManager.AddCommandKey(prm);
			if (!result)
			{
				lastError = protocolManager.LastError;
			}

			return result;
		}

		protected virtual bool ParseCommandKey2(XmlElement element)
		{
			string prm = element.GetAttribute("name");
			if (prm.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			string name = prm;
			prm = element.GetAttribute("cmd");
			if (prm.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			// cmd is hex, so "1F" stores command byte 31 with the key name.
			byte cmd = (byte)util.ByteParseHex(prm);
			bool result =  protocolManager.AddCommandKey(name, cmd);
			if (!result)
			{
				lastError = protocolManager.LastError;
			}

			return result;
		}

		#endregion // プロテクト メソッド

		#region プライベート メソッド

        private int GetLastError(int errorCode)
        {
            // Code 290 becomes 0x14220122 in this class's error range.
            return errorCode + 0x14000000 + 0x220000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

		#endregion
	}
}
