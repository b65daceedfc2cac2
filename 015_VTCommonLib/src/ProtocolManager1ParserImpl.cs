/*
 * Abstract parser that handles a protocoldef child element by reading its retrycount attribute
 * into the manager held in protocolManager. Parse clears lastError before the inherited dispatch
 * runs.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VTCommonLib
{
    public abstract class ProtocolManager1ParserImpl : ParserImpl
    {
		protected IProtocolManager protocolManager;

        public ProtocolManager1ParserImpl()
        {
			parseElementTable.Add("protocoldef", new ParseElement(this.ParseProtcolDef));
        }

		public override bool Parse(XmlElement element)
		{
			this.lastError = 0;
			return base.Parse(element);
		}

		protected virtual bool ParseProtcolDef(XmlElement element)
		{
			string attr = element.GetAttribute("retrycount");
			if (attr.Equals(""))
			{
				this.SetLastError(290);
				return false;
			}
			if (attr == null)
			{
				this.SetLastError(290);
				return false;
			}
			// retrycount is read as decimal, so a non-numeric value makes Convert.ToInt32 throw
			// instead of setting an error code.
			int n = Convert.ToInt32(attr);
			this.protocolManager.RetryCountMax = n;
			return true;
		}

		private int GetLastError(int errorCode)
		{
			// Codes are offset into this parser's own range, so code 290 becomes 0x14110122.
			return errorCode + 0x14000000 + 0x110000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
    }
}
