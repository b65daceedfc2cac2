/*
 * Builds a DataReadMultiV2LogicImpl from an XML element and fills its per-version lists of command
 * keys. Parse creates the logic around the manager stored as ProtocolManager, and the base parser
 * dispatches child elements to the overrides here. A protocol element registers its version with
 * both the protocol manager and the logic, which makes that version's key list current, and then
 * parses its children. Each command element inside it appends its commandky to that list. A
 * versioncontrol element registers the logic with a VersionControl and copies that control's
 * protocol version into it.
 */
using System;
using System.Xml;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// 複数指示を使用した一般データ読み込みロジックパーサ実装クラスです。
	/// </summary>
	public class DataReadMultiV2LogicParserImpl : VT1ParserImpl
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DataReadMultiV2LogicParserImpl () : base ()
		{
			// 追加・上書き
			parseElementTable.Add ("versioncontrol", new ParseElement (ParseVersionControl));
		}

		/// <summary>
		/// XMLパーサの解析メソッド
		/// </summary>
		/// <param name="element">解析すべき要素</param>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			IProtocolManager protMan = (IProtocolManager) gm.GetProperty ("ProtocolManager");
			// A new logic object is made on each call, so key lists from an earlier Parse are not
			// carried over.
			synthesisObject = new DataReadMultiV2LogicImpl (protMan);

			util = new VT1ParserUtil (gm);

			return base.Parse (element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		/// <summary>
		/// 一般コマンド読み込みアウトプットタグ解析処理
		/// </summary>
		/// <param name="element">解析する要素。</param>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		protected override bool ParseGeneralCommand (XmlElement element)
		{
			try 
			{
				// The key is recorded on the logic before the protocol manager parses the command,
				// so it stays in the key list even when that later step fails.
				string readCommandKey = element.GetAttribute ("commandky");
				if (readCommandKey.Equals (""))
				{
					SetLastError (290);
					return false;
				}
				(synthesisObject as DataReadMultiV2LogicImpl).SetCmdKey (readCommandKey);
				IProtocolManager protMan = (IProtocolManager) gm.GetProperty ("ProtocolManager");

				// On failure the error code comes from the parser util rather than from this
				// class's offset.
				bool result = (util as VT1ParserUtil).ParseGeneralCommand (element, protMan);
				if (!result)
				{
					lastError = util.LastError;
				}

				return result;
			}
			catch 
			{
				// Any exception from the steps above is reported as raw code 290.
				SetLastError (290);
				return false;
			}
		}
	
		protected override bool ParseGeneralCommand3 (XmlElement element)
		{
			try 
			{
				string readCommandKey = element.GetAttribute ("commandky");
				if (readCommandKey.Equals (""))
				{
					SetLastError (290);
					return false;
				}
				(synthesisObject as DataReadMultiV2LogicImpl).SetCmdKey (readCommandKey);
				IProtocolManager protMan = (IProtocolManager) gm.GetProperty ("ProtocolManager");

				bool result = (util as VT1ParserUtil).ParseGeneralCommand3 (element, protMan);
				if (!result)
				{
					lastError = util.LastError;
				}

				return result;
			}
			catch 
			{
				SetLastError (290);
				return false;
			}
		}

		protected override bool ParseFullAddressReadCommand (XmlElement element)
		{
			try 
			{
				string readCommandKey = element.GetAttribute ("commandky");
				if (readCommandKey.Equals (""))
				{
					SetLastError (290);
					return false;
				}
				(synthesisObject as DataReadMultiV2LogicImpl).SetCmdKey (readCommandKey);
				IProtocolManager protMan = (IProtocolManager) gm.GetProperty ("ProtocolManager");

				bool result = (util as VT1ParserUtil).ParseFullAddressReadCommand (element, protMan);
				if (!result)
				{
					lastError = util.LastError;
				}

				return result;
			}
			catch 
			{
				SetLastError (290);
				return false;
			}
		}

		protected override bool ParseProtocol (XmlElement element)
		{
			try 
			{
				IProtocolManager protMan = (IProtocolManager) gm.GetProperty ("ProtocolManager");
				string versionNo = element.GetAttribute ("version");
				if (versionNo.Equals (""))
				{
					SetLastError (290);
					return false;
				}
				protMan.AddCommandVersionTable (versionNo);
				(synthesisObject as DataReadMultiV2LogicImpl).AddCommandVersionTable (versionNo);

				// This calls the base Parse, not the override, so the logic object built in Parse
				// is kept while the children of the protocol element are parsed.
				return base.Parse (element);
			}
			catch
			{
				SetLastError (290);
				return false;
			}
		}

		/// <summary>
		/// <versioncontrol name="" /> タグの解析処理
		/// </summary>
		/// <param name="element">解析すべき要素</param>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		protected virtual bool ParseVersionControl (XmlElement element)
		{
			try 
			{
				string versionControlName = element.GetAttribute ("name");
				if (versionControlName.Equals (""))
				{
					SetLastError (290);
					return false;
				}

				VersionControl versionControl = (VersionControl) gm.GetProperty (versionControlName);

				// Whatever this returns, the logic then receives the control's protocol version,
				// and its setter makes that version's key list current. For a version no protocol
				// element registered, the current list becomes null. On failure the error is read
				// from the logic, not from the VersionControl.
				bool result = versionControl.AddProtocolVersionControl ((IProtocolVersion) synthesisObject);
				if (!result)
				{
					lastError = (synthesisObject as ILastError).LastError;
				}
				(synthesisObject as IProtocolVersion).ProtocolVersion = versionControl.ProtocolVersion;

				return result;
			}
			catch
			{
				SetLastError (290);
				return false;
			}
		} //protected virtual bool ParseVersionControl (XmlElement element)

		/// <summary>
		/// lastError に記録する値を算出する
		/// </summary>
		/// <param name="errorCode">加工前エラーコード値</param>
		/// <returns>lastError に記録する値</returns>
		private int GetLastError (int errorCode)
		{
			// Example: raw code 290 is stored as 290 + 402653184 + 36634624 = 439288098.
			return errorCode + 402653184 + 36634624;
		}

		/// <summary>
		/// 指定したエラーコードを lastError に記録させる
		/// </summary>
		/// <param name="errorCode">加工前エラーコード値</param>
		private void SetLastError (int errorCode)
		{
			lastError = GetLastError (errorCode);
		}
	}
}
