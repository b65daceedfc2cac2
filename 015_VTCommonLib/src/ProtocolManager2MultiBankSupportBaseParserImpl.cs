/*
 * Reads XML map entries into address items for a multi-bank protocol manager, placing each address
 * in its bank by shifting the bank number into the bits above 16. The constructor adds two element
 * handlers to the inherited parseElementTable, and the overridden map handlers replace the base
 * ones for plain entries. While a mapgroup2 element is parsed, nameHeader holds its headerstr, so
 * every item added by its children is named with that prefix. Every handler needs the inherited
 * bank to have a value and fails with local error 290 when a required attribute is empty; when
 * AddAddressItem rejects an item, the manager's LastError is copied.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VTCommonLib
{
    public class ProtocolManager2MultiBankSupportBaseParserImpl : ProtocolManager2BaseParserImpl
    {
        /// <summary>
        /// Prefix put in front of every item name; it is empty outside a mapgroup2 element, so
        /// entries outside a group get no prefix.
        /// </summary>
        protected string nameHeader = "";

        public ProtocolManager2MultiBankSupportBaseParserImpl()
        {
            // Maps the element names mapgroup2 and mapdata2 to handlers, in the same table as the
            // entries the base constructor adds.
            parseElementTable.Add("mapgroup2", new ParseElement(ParseMapGroup2));
            parseElementTable.Add("mapdata2", new ParseElement(ParseMapData2));
        }

        protected virtual bool ParseMapGroup2(XmlElement element)
        {
            // The prefix is set before the base group parse and cleared after it, so only the
            // entries parsed inside this group get it; a missing headerstr gives an empty prefix,
            // because GetAttribute returns an empty string.
            nameHeader = element.GetAttribute("headerstr");
            bool rt = base.ParseMapGroup(element);
            // Cleared before returning, whether or not the base parse succeeded.
            nameHeader = "";
            return rt;
        }

        protected virtual bool ParseMapData2(XmlElement element)
        {
            char addDelim = '-';
            string name = element.GetAttribute("name");
            string adStr = element.GetAttribute("addr");
            if (name.Equals("") || adStr.Equals("") || !bank.HasValue)
            {
                SetLastError(290);
                return false;
            }
            int addr = util.Int32ParseHex(adStr);
            // The name must have the form "prefix-number", where the number equals addr as parsed
            // by util.Int32ParseHex and written in decimal; for example, if the parse gives 16,
            // the part after '-' must be "16".
            string[] nameSplit = name.Split(addDelim);
            // A name with no '-' returns error 290.
            if (nameSplit.Length < 2 || addr.ToString() != nameSplit[1])
            {
                SetLastError(290);
                return false;
            }
            // Bank 2 and in-bank address 16 give 2 * 65536 + 16 = 131088, so the name "X-16" is
            // stored as "X-131088" with nameHeader in front; any parts after a second '-' are
            // dropped.
            addr = (bank.Value << 16) + addr;
            nameSplit[1] = addr.ToString();
            AddressItem item = new AddressItem(nameHeader + nameSplit[0] + addDelim + nameSplit[1], bank.Value, addr);
            bool rt = protocolManager.AddAddressItem(item);
            if (!rt)
            {
                lastError = protocolManager.LastError;
            }
            return rt;
        }

        /// <summary>
        /// Unlike ParseMapData2, the name is used as given, after the prefix, and is not checked
        /// against addr; the item gets the banked address.
        /// </summary>
        protected override bool ParseMapData(XmlElement element)
        {
            string name = element.GetAttribute("name");
            string adStr = element.GetAttribute("addr");
            if (name.Equals("") || adStr.Equals("") || !bank.HasValue)
            {
                SetLastError(290);
                return false;
            }
            int addr = util.Int32ParseHex(adStr);
            addr = (bank.Value << 16) + addr;
            AddressItem item = new AddressItem(nameHeader + name, bank.Value, addr);
            bool rt = protocolManager.AddAddressItem(item);
            if (!rt)
            {
                lastError = protocolManager.LastError;
            }
            return rt;
        }

        /// <summary>
        /// Adds amount items, starting at the banked baseaddr and moving by step each time; each
        /// item is named basename followed by its banked address in decimal. It stops at the first
        /// rejected item, and the items already added stay. An amount of zero or less adds nothing
        /// and returns true.
        /// </summary>
        protected override bool ParseMapDatas(XmlElement element)
        {
            string basename = element.GetAttribute("basename");
            string baseaddr = element.GetAttribute("baseaddr");
            string step = element.GetAttribute("step");
            string amount = element.GetAttribute("amount");
            if (basename.Equals("") || baseaddr.Equals("") || step.Equals("") || amount.Equals("") || !bank.HasValue)
            {
                SetLastError(290);
                return false;
            }
            int addr = util.Int32ParseHex(baseaddr);
            addr = (bank.Value << 16) + addr;
            int stepValue = util.Int32ParseHex(step);
            int amountValue = util.Int32ParseHex(amount);
            for (int i = 0; i < amountValue; i++)
            {
                AddressItem item = new AddressItem(nameHeader + basename + addr.ToString(), bank.Value, addr);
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
        /// Adds one item per in-bank address from start to end; if end is below start, nothing is
        /// added and true is returned. Only the first two parts of the split are used.
        /// </summary>
        protected override bool ParseMapDatas2(XmlElement element)
        {
            string basename = element.GetAttribute("basename");
            string addrs = element.GetAttribute("addrs");
            if (basename.Equals("") || addrs.Equals("") || !bank.HasValue)
            {
                SetLastError(290);
                return false;
            }
            // "addrs" is an inclusive hex range "start-end"; with no '-' error 290 is returned.
            string[] addrsSplit = addrs.Split('-');
            if (addrsSplit.Length < 2)
            {
                SetLastError(290);
                return false;
            }
            int start = util.Int32ParseHex(addrsSplit[0]);
            int end = util.Int32ParseHex(addrsSplit[1]);
            for (int i = start; i <= end; i++)
            {
                int addr = (bank.Value << 16) + i;
                // The name uses the banked address; the item takes the in-bank address i, as in the
                // base class, and its FullAddress adds the bank.
                AddressItem item = new AddressItem(nameHeader + basename + addr.ToString(), bank.Value, i);
                if (!protocolManager.AddAddressItem(item))
                {
                    lastError = protocolManager.LastError;
                    return false;      
                }
            }
            return true;
        }

        /// <summary>
        /// Each class in this library adds its own second constant, so the same local code, such as
        /// 290, gives a different lastError here than in the document parser.
        /// </summary>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 335544320 + 3997696;
        }

    }
}
