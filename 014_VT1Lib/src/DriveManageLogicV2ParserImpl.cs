/*
 * Builds a DriveManageLogicV2Impl bound to the ProtocolManager property of gm and parses its
 * element with the base parser. A versioncontrol child registers the new object with the named
 * VersionControl and copies that control's protocol version onto it.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DriveManageLogicV2Parserの概要の説明です。
	/// </summary>
	public class DriveManageLogicV2ParserImpl : VT1ParserImpl
	{
		public DriveManageLogicV2ParserImpl()
		{
			parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
		}

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            IProtocolManager prot = (IProtocolManager)gm.GetProperty("ProtocolManager");

            synthesisObject = new DriveManageLogicV2Impl(prot);

            util = new VT1ParserUtil(gm);
            return base.Parse(element);
        }

		public override Object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		////////////////////////////////////
		// 解析関数群
		/// <summary>
		/// バージョンコントロールの構文解析を行い、必要に応じてフィールドの設定を行う。
		/// </summary>
		/// <param name="element">バージョンコントロールエレメント</param>
		/// <returns>成功時はtrue、失敗時はfalseを返す。</returns>
		protected virtual bool ParseVersionControl(XmlElement element)
		{
            try
            {
                string name = element.GetAttribute("name");
                if (name.Equals(""))
                {
                    SetLastError((int)ParseMessage.Parse_属性要素ない);
                    return false;
                }

                VersionControl vc = (VersionControl)gm.GetProperty(name);
                // The version is copied even when registration fails; only isResult decides the
                // return value.
                bool isResult = vc.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
                if (!isResult)
                {
                    lastError = ((IProtocolVersion)synthesisObject).LastError;
                }
                ((IProtocolVersion)synthesisObject).ProtocolVersion = vc.ProtocolVersion;

                return isResult;
            }
            catch
            {
                // Any exception, such as a property that is missing (null, then a
                // NullReferenceException) or not a VersionControl (InvalidCastException), is
                // reported as the attribute-missing parse error.
                SetLastError((int)ParseMessage.Parse_属性要素ない);
                return false;
            }
		}

        private int GetLastError(int errorCode)
        {
            return errorCode | (int)VT100LIBRARY.ファンクション | (int)VT100LIBRARY.ドライブ許可禁止パーサー;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
	}
}
