/*
 * Builds an IoTestLogicImpl from a logic element whose commandkey1 and commandkey2 attributes name
 * the two commands to send; both must be non-empty, otherwise parsing fails with 290. The protocol
 * manager is taken from the ProtocolManager property. Child elements are parsed by the base class
 * before CheckSetLogic, which for this logic returns true.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class IoTestLogicParserImpl : VT1ParserImpl
	{
		public IoTestLogicParserImpl() : base()
		{
		}

		#region 実装メソッド
		// Parserインターフェイス

		// Logic要素の解析
		public override bool Parse(XmlElement element)
		{
			this.lastError = 0;
			// パラメータの取得と代入設定
			string cmdKey1 = element.GetAttribute("commandkey1");
			string cmdKey2 = element.GetAttribute("commandkey2");
			if (cmdKey1.Equals("") || cmdKey2.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			IProtocolManager protocolManager = (IProtocolManager)gm.GetProperty("ProtocolManager");
			synthesisObject = new IoTestLogicImpl(protocolManager, cmdKey1, cmdKey2);
			util = new VT1ParserUtil(gm);

			bool result = base.Parse(element);
			if (result)
			{
				result = ((IAddLogic)(ILogic)synthesisObject).CheckSetLogic();
				if (!result)
				{
					this.lastError = ((ILastError)((ILogic)synthesisObject)).LastError;
				}
			}
			return result;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
		#endregion

		private int GetLastError(int errorCode)
		{
			// Code 290 becomes 0x1A370122 with this offset.
			return (errorCode + 0x18000000 + 0x2370000);
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

	}
}
