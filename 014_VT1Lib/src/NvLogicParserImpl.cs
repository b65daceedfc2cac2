/*
 * Builds an NvLogic from XML. Parse gets the protocol manager from gm's "ProtocolManager"
 * property, creates the NvLogic and lets base.Parse dispatch "rangeinfo" and "range" elements. A
 * rangeinfo element stores its type attribute in a field and parses its children, so each nested
 * range registers its command-key list under that type and its "no" number. After a successful
 * parse, CheckSetLogic confirms the progress dialog was supplied. A range parsed before any
 * rangeinfo has a null type, which AddRangeCmdkey rejects.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// NvLogicの組み立てを行うクラス
	/// </summary>
	public class NvLogicParserImpl : VT1ParserImpl
	{
		/// <summary>
		/// Shared between ParseRangeInfo and ParseRangeInfoParts, so it always holds the type of
		/// the most recent rangeinfo element.
		/// </summary>
		protected string type;

		#region 初期化
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NvLogicParserImpl()
		{
			parseElementTable.Add("range", new ParseElement(ParseRangeInfoParts));
			parseElementTable.Add("rangeinfo", new ParseElement(ParseRangeInfo));
		}

		/// <summary>
		/// ロジックの組み立て
		/// </summary>
		/// <param name="element">要素</param>
		/// <returns>結果</returns>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
			synthesisObject		 = new NvLogic(protocolMan);

			util = new VT1ParserUtil(gm);

			bool ret = base.Parse(element);

			// 各種ロジックのセットチェック。引数でロジックを受け取っている部分を想定
			if (ret)
			{
				// This runs only after a successful parse, because AddLogic calls made while
				// parsing are what supply the dialog.
				ret = ((IAddLogic)synthesisObject).CheckSetLogic();
				if (!ret)
				{
					lastError = ((ILastError)(IAddLogic)synthesisObject).LastError;
					return ret;
				}
			}
			return ret;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		#endregion　初期化

		#region Xmlパース関連
	
		/// <summary>
		/// Xmlの解析を行う
		/// </summary>
		/// <param name="element">Xmlの要素</param>
		/// <returns>読み込み成功の場合はtrueを返します</returns>
		protected virtual bool ParseRangeInfo(XmlElement element)
		{
			type = element.GetAttribute("type");
			if (type.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			// Children are parsed only after the type is stored, because each range reads it.
			return base.Parse(element);
		}

		/// <summary>
		/// Xmlの解析を行う
		/// </summary>
		/// <param name="element">Xmlの要素</param>
		/// <returns>読み込み成功の場合はtrueを返します</returns>
		protected virtual bool ParseRangeInfoParts(XmlElement element)
		{
			// no
			string range = element.GetAttribute("no");
			if (range.Equals(""))
			{
				SetLastError(290);
				return false;
			}


			// cmdkeysをArrayに変換する
			string[] cmdkeys = util.MakeSeparatorArryAsString(element, "cmdkeys");
			// The utility reports a bad cmdkeys attribute through its own LastError, which is
			// copied unchanged.
			if (util.LastError != 0)
			{
				lastError = util.LastError;
				return false;
			}
			
			// Convert.ToInt32 throws on text such as "x" or values beyond the int range, reported
			// as 864 (0x18690360). A duplicate range or unknown type instead returns NvLogic's own
			// code.
			try
			{
				// Range・Cmdkeyの登録
				bool ret = ((NvLogic)synthesisObject).AddRangeCmdkey(type, Convert.ToInt32(range), cmdkeys);
				if (!ret)
				{
					lastError = ((NvLogic)synthesisObject).LastError;
				}
				return ret;
			}
			catch
			{
				SetLastError(864);
				return false;
			}
		}

		#endregion Xmlパース関連

		#region エラー番号

		private int GetLastError(int errorCode)
		{
			// For example, 290 becomes 0x18690122.
			return errorCode + 0x18000000 + 0x00690000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion エラー番号
	}
}
