/*
 * Reads a netaddressman element into a new NetworkAddressManager, which is stored as a document
 * property under keyname before the series children are read. SetDocument must run before Parse,
 * because Parse uses doc both for the ParserUtil and for the property. ParseSeries is registered
 * for series children. It reads their address children in order and stops at the first bad one,
 * and addresses added before that stay in the manager.
 */
using System.Collections;
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// &lt;netaddressman keyname="..."&gt;&lt;series name="..."&gt;
	/// &lt;address name="..." group="..." write="0x10" read="0x11" indef="..." …/&gt;…&lt;/series&gt;…
	/// を解析し、NetworkAddressManager をドキュメントのプロパティ keyname に登録します。
	/// address の name/group/write/read 以外の属性は、その属性名をキーとするオプション文字列になります。
	/// </summary>
	public class NetworkAddressManagerParserImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument doc = null;
		protected NetworkAddressManager addressMan = null;

		public NetworkAddressManagerParserImpl()
		{
			parseElementTable.Add("series", new ParseElement(this.ParseSeries));
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			string keyname = element.GetAttribute("keyname");
			if(keyname.Equals(""))
			{
				SetLastError(0x122);
				return false;
			}
			util = new ParserUtil(doc);
			addressMan = new NetworkAddressManager();
			if(!doc.SetProperty(keyname, addressMan))
			{
				lastError = doc.LastError;
				return false;
			}
			// addressMan is already registered at this point, so a failing series leaves a partly
			// filled manager stored on the document.
			return base.Parse(element);
		}

		protected virtual bool ParseSeries(XmlElement element)
		{
			string series = element.GetAttribute("name");
			// A series without a name fails before any of its addresses is read.
			if(series.Equals(""))
			{
				SetLastError(0x122);
				return false;
			}
			// Text, comments and elements other than address are skipped.
			foreach(XmlNode node in element.ChildNodes)
			{
				XmlElement address = node as XmlElement;
				if(address == null || address.Name != "address")
				{
					continue;
				}
				string name = address.GetAttribute("name");
				int write, read;
				try
				{
					// Int32ParseHex reads "0x10" and "16" alike as 16; a missing attribute reaches
					// it as an empty string, fails to convert and ends the parse.
					write = util.Int32ParseHex(address.GetAttribute("write"));
					read = util.Int32ParseHex(address.GetAttribute("read"));
				}
				catch
				{
					SetLastError(0x122);
					return false;
				}
				if(name.Equals(""))
				{
					SetLastError(0x122);
					return false;
				}
				Hashtable options = new Hashtable();
				// Every attribute other than the four fixed ones is kept under its own name, so
				// indef="x" becomes option indef with value x, which CreateAddressMemolize returns
				// later.
				foreach(XmlAttribute attr in address.Attributes)
				{
					if(attr.Name != "name" && attr.Name != "group" && attr.Name != "write" && attr.Name != "read")
					{
						options[attr.Name] = attr.Value;
					}
				}
				// In the shown AddAddress, this fails only for a name already used in this series.
				if(!addressMan.AddAddress(series, address.GetAttribute("group"), name, write, read, options))
				{
					SetLastError(0x12E);
					return false;
				}
			}
			return true;
		}

		public override object GetParseSynsesisObject()
		{
			return addressMan;
		}

		private int GetLastError(int errorCode)
		{
			// For example 0x122 is stored as 0x940122.
			return errorCode + 0x940000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
