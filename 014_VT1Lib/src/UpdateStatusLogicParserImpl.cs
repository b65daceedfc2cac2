/*
 * Builds an UpdateStatusLogicImpl from an XML element and publishes it under its keyname before
 * the child elements are parsed. The base parser then dispatches children to the overrides here. A
 * protocol element registers its version with the ProtocolManager and with the logic, a single
 * read command passes its command key to the logic, and a versioncontrol element links the logic
 * to a VersionControl. CheckNecessaryData runs last and decides the final result.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// UpdateStatusLogicParserImpl の概要の説明です。
	/// </summary>
	public class UpdateStatusLogicParserImpl : VT1ParserImpl, IDocumentSetter
    
	{
		public UpdateStatusLogicParserImpl() : base ()
		{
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

			string manName = element.GetAttribute ("protman");
			string keyname = element.GetAttribute ("keyname");

			// Both keyname and protman are required, and an empty one gives raw code 290.
			if (keyname.Equals ("") || manName.Equals (""))
			{
				SetLastError (290);
				return false;
			}

			UpdateStatusLogicImpl updateStatusLogicImpl;
			synthesisObject = updateStatusLogicImpl = new UpdateStatusLogicImpl ((IProtocolManager) gm.GetProperty (manName), (IOnlineModeManager) gm.GetProperty ("OnlineModeManager"));

			// The logic is stored in gm before the children are parsed. If storing fails, gm's own
			// LastError is reported.
			bool result = gm.SetProperty (keyname, synthesisObject);
			if (!result)
			{
				lastError = (gm as ILastError).LastError;
				return result;
			}

			util = new VT1ParserUtil (gm);
			result = base.Parse (element);
			if (!result)
			{
				return result;
			}

			// This runs only after every child parsed successfully. Failure is reported as raw
			// code 288, stored as 288 + 402653184 + 66912256 = 469565728.
			result = updateStatusLogicImpl.CheckNecessaryData ();
			if (!result)
			{
				lastError = GetLastError (288);
				return result;
			}

			return result;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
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

				// The logic gets the control's protocol version even when this registration fails.
				// The error then comes from the logic, not from the VersionControl.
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
		/// 個別読み込みアウトプットタグ解析メソッド
		/// </summary>
		/// <param name="element">解析する要素。</param>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		protected override bool ParseSingleReadCommand (XmlElement element)
		{
			// The base handler runs first, and the command key reaches the logic only when it
			// succeeds.
			if (!base.ParseSingleReadCommand (element))
			{
				return false;
			}

			string readCommandKey = element.GetAttribute ("commandky");
			if (!(synthesisObject as UpdateStatusLogicImpl).SetCommandKey (readCommandKey))
			{
				lastError = (synthesisObject as UpdateStatusLogicImpl).LastError;
				return false;
			}

			return true;
		} //protected override bool ParseSingleReadCommand (XmlElement element)

		/// <summary>
		/// 一般コマンド読み込みアウトプットタグ解析処理
		/// </summary>
		/// <param name="element">解析する要素。</param>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		protected override bool ParseProtocol (XmlElement element)
		{
			try 
			{
				// This uses the manager stored as ProtocolManager, not the one named by the
				// protman attribute read in Parse.
				IProtocolManager protMan = (IProtocolManager) gm.GetProperty ("ProtocolManager");
				string versionNo = element.GetAttribute ("version");
				if (versionNo.Equals (""))
				{
					SetLastError (290);
					return false;
				}
				protMan.AddCommandVersionTable (versionNo);
				(synthesisObject as UpdateStatusLogicImpl).AddCommandVersionTable (versionNo);

				// This calls the base Parse, not the override, so the logic and its keyname entry
				// are not rebuilt while this element's children are parsed.
				return base.Parse (element);
			}
			catch
			{
				SetLastError (290);
				return false;
			}
		}

        /// <summary>
		/// lastError に記録する値を算出する
		/// </summary>
		/// <param name="errorCode">加工前エラーコード値</param>
		/// <returns>lastError に記録する値</returns>
		private int GetLastError (int errorCode)
		{
			return errorCode + 402653184 + 66912256;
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
