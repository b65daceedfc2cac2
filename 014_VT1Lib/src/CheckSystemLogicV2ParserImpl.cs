/*
 * Builds a CheckSystemLogicV2Impl from XML and links it to a version-control object named in a
 * versioncontrol element. Parse creates the logic object with the protocol manager taken from gm
 * before the base parser dispatches child elements.
 */
using System;
using System.Xml;
using System.Reflection;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// CheckSystemLogicParserImpl の概要の説明です。
	/// </summary>
	public class CheckSystemLogicV2ParserImpl : VT1ParserImpl
	{
		public CheckSystemLogicV2ParserImpl()
		{
			parseElementTable.Add("versioncontrol", new ParseElement(this.ParseVersionControl));
		}

		public override bool Parse(XmlElement element)
		{
			this.lastError = 0;
			IProtocolManager protMan = (IProtocolManager) gm.GetProperty("ProtocolManager");
			this.synthesisObject = new CheckSystemLogicV2Impl(gm, protMan);
			base.util = new VT1ParserUtil(gm);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

		/// <summary>
		///	<versioncontrol>
		/// </summary>
		protected virtual bool ParseVersionControl(XmlElement element)
		{
			// The name attribute is the key of a gm property holding the VersionControl. An empty
			// name gives local code 290, and so does any exception, such as a failed cast. The
			// logic object receives the current protocol version and the VersionControl reference
			// even when registration returns false; in that case the logic object's LastError is
			// copied.
			try
			{
                // プロトコルバージョン設定（ver1 or ver2 or ver2.5）
				string strRef = element.GetAttribute("name");
				if (strRef.Equals(""))
				{
					SetLastError(290); // XML spec is undefined error
					return false;
				}

				VersionControl vCtrl = (VersionControl)gm.GetProperty(strRef);
				bool ret = vCtrl.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
				if (!ret)
				{
					lastError = ((ILastError)(IProtocolVersion)synthesisObject).LastError;
				}
				((IProtocolVersion)synthesisObject).ProtocolVersion = vCtrl.ProtocolVersion;
				((CheckSystemLogicV2Impl)synthesisObject).VersionControl = vCtrl;

				return ret;
			}
			catch
			{
				SetLastError(290); // XML spec is undefined error
				return false;
			}
		}

		#region errCode
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 26279936;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
