/*
 * Creates a DownloadMultiBankLogicV2Impl bound to a protocol manager named in the element, parses
 * its settings, and then validates it with CheckSetLogic.
 */
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class DownloadMultiBankLogicV2ParserImpl : VT1ParserImpl
	{
		public DownloadMultiBankLogicV2ParserImpl()
		{
		}

		#region IParser メンバ
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
		#endregion

		#region IParser2 メンバ
		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			string protcol = element.GetAttribute("protcol");
			// When "protcol" is missing or empty, the manager is looked up under the default
			// property name "ProtocolManager".
			string prot = protcol.Equals(string.Empty) ? "ProtocolManager" : protcol;

            IProtocolManager p = gm.GetProperty(prot) as IProtocolManager;
			if (p == null)
			{
				// An unknown or wrong-typed manager fails with code 0, which becomes 0x1B660000.
				this.SetLastError(0);
				return false;
			}
			synthesisObject = new DownloadMultiBankLogicV2Impl(p);
			util = new ParserUtil(gm);
			

			if (base.Parse(element) == false)
				return false;

			bool ret=((DownloadMultiBankLogicV2Impl)synthesisObject).CheckSetLogic();
			if (ret == false)
			{
				lastError = ((ILastError)synthesisObject).LastError;
			}
			return ret;
		}
		#endregion

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x03660000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
