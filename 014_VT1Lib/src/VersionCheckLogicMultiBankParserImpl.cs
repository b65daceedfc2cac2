/*
 * Parses a version-check configuration for multi-bank protocols into a
 * VersionCheckLogicMultiBankImpl. Parse checks the element and the global protocol and bank-info
 * managers, creates the logic object and a VT1ParserUtil, then hands off to the base parser. The
 * child handlers registered in the constructor add command keys, version address keys and
 * exclusion lists to that object. Each handler either fails with NotEnoughInformation on missing
 * attributes or passes on the logic object's own error code.
 */
using System;
using System.Xml;
using System.Linq;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// バージョン取得によるバンク切替対象可否判定処理を行うためのパーサ実装クラス
	/// </summary>
	public class VersionCheckLogicMultiBankParserImpl : VT1ParserImpl
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public VersionCheckLogicMultiBankParserImpl()
		{
			// Maps child element names to handlers; every handler casts synthesisObject, so they
			// can only work after Parse has created it.
			parseElementTable.Add("excludeidlist", new ParseElement(ParseExcludeIdLists));
			parseElementTable.Add("cmdkeyorder", new ParseElement(ParseCmdKeyOrder));
			parseElementTable.Add("versionaddresskey", new ParseElement(ParseVersionAddressKey));
		}

		/// <summary>
		/// パースの開始
		/// </summary>
		/// <param name="element">ロジック設定の要素</param>
		/// <returns>パースに成功したときはTrue、失敗したときはFalseを返す</returns>
		public override bool Parse(XmlElement element)
		{
			// Cleared at the start so a code left from an earlier parse does not remain.
			lastError = 0;

			//ロジック定義に必要な情報があるかチェックする。無ければエラーとする
			if (element.GetAttribute("keyname").Equals(""))
			{
				SetLastError(ErrorCodes.NotEnoughInformation);	// Xmlの要素が不足しています。
				return false;
			}

			IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
			// The logic object needs the multi-bank protocol manager, so any other manager type,
			// or none, is rejected.
			if (!(protMan is ProtocolManager2MultiBankSupportImpl))
			{
				SetLastError(ErrorCodes.NotEnoughInformation);	// Xmlの要素が不足しています。
				return false;
			}

			var bankInfoMan = gm.GetProperty("AxisBankInfoManager") as AxisBankInfoManagerImpl;
			if (bankInfoMan == null)
			{
				SetLastError(ErrorCodes.MissingObject);	// パラメータに必要なデータ類が存在しません。
				return false;
			}

			// synthesisObject and util are set before base.Parse so the element handlers can use
			// them.
			synthesisObject = new VersionCheckLogicMultiBankImpl(protMan as ProtocolManager2MultiBankSupportImpl, bankInfoMan);
			util = new VT1ParserUtil(gm);
			return base.Parse(element);
		}

		/// <summary>
		/// コマンドキー定義を取得するパース要素ハンドラ
		/// </summary>
		/// <param name="element">コマンドキー定義の要素</param>
		/// <returns>パースに成功した場合にはTrue、失敗した場合にはFalse</returns>
		protected virtual bool ParseCmdKeyOrder(XmlElement element)
		{
			string ck = element.GetAttribute("commandky");
			string index = element.GetAttribute("index");
			int indexnum;
			// index must parse as an int; for example index="x" fails the same way as a missing
			// commandky.
			if (ck.Equals("") || !int.TryParse(index, out indexnum))
			{
				SetLastError(ErrorCodes.NotEnoughInformation);	// Xmlの要素が不足しています。
				return false;
			}

			// The cast requires the logic object to be a CmdWriteMultiLogicImpl; on failure its
			// error code is copied unchanged.
			if (!((CmdWriteMultiLogicImpl)synthesisObject).AddCommandKey(indexnum, ck))
			{
				lastError = ((ILastError)synthesisObject).LastError;
				return false;
			}
			return true;
		}

		/// <summary>
		/// アドレスマップキー定義を取得するパース要素ハンドラ
		/// </summary>
		/// <param name="element">アドレスマップキー定義の要素</param>
		/// <returns>パースに成功した場合にはTrue、失敗した場合にはFalse</returns>
		protected virtual bool ParseVersionAddressKey(XmlElement element)
		{
			string index = element.GetAttribute("index");
			string amk = element.GetAttribute("addressmapkey");
			int indexnum;
			if (index.Equals("") || !int.TryParse(index, out indexnum) || amk.Equals(""))
			{
				SetLastError(ErrorCodes.NotEnoughInformation);	// Xmlの要素が不足しています。
				return false;
			}

			if (!((VersionCheckLogicMultiBankImpl)synthesisObject).AddVersionAddressKey(indexnum, amk))
			{
				lastError = ((ILastError)synthesisObject).LastError;
				return false;
			}
			return true;
		}

		/// <returns cref="IVersionCheckMultiBank">VersionCheckLogicMultiBankImpl のインスタンス</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		/// <summary>
		/// バージョン比較による除外バンクIDリスト定義を取得するパース要素ハンドラ
		/// </summary>
		/// <param name="element">除外バンクIDリスト定義の要素</param>
		/// <returns>パースに成功した場合にはTrue、失敗した場合にはFalse</returns>
		protected virtual bool ParseExcludeIdLists(XmlElement element)
		{
			//定義に必要な情報を取得する。
			string minelement = element.GetAttribute("min");
			string maxelement = element.GetAttribute("max");
			string versionelement = element.GetAttribute("version");
			string axisindexelement = element.GetAttribute("axisindex");
			string bankelement = element.GetAttribute("bank");
			// idlists is a '|'-separated list of decimal ids, each combined with the bank into one
			// int as (bank << 16) + id. For example, bank 2 with idlists "5|7" gives 0x20005 and
			// 0x20007. A non-numeric version, axisindex or id throws from Convert.ToInt32 rather
			// than returning false.
			string listselement = element.GetAttribute("idlists");

			//Xmlに下記のエラーがあった場合はfalseを返却する
			//①最小値が存在しない
			//②最大値が存在しない
			//③バージョンが存在しない
			//④除外バンクIDリスト定義が存在しない
			if (minelement.Equals("") || maxelement.Equals("") || versionelement.Equals("")
				|| listselement.Equals("") || axisindexelement.Equals("") || bankelement.Equals(""))
			{
				// axisindex and bank are required too, beyond the four cases listed above.
				SetLastError(ErrorCodes.NotEnoughInformation);	// Xmlの要素が不足しています。
				return false;
			}

			//範囲下限値取得
			int min = util.Int32ParseHex(minelement);
			//範囲上限値取得
			int max = util.Int32ParseHex(maxelement);
			//バージョン取得
			int version = Convert.ToInt32(versionelement);
			// 軸インデックス取得
			int axis = Convert.ToInt32(axisindexelement);
			// バンク情報取得
			int bank = util.Int32ParseHex(bankelement);
			// ID・バンク情報配列取得
			int[] idLists = listselement.Split('|').Select(idStr => (bank << 0x10) + Convert.ToInt32(idStr)).ToArray();
			//除外バンクリスト高速化用子ロジック追加
			return ((VersionCheckLogicMultiBankImpl)synthesisObject).AddExcludeIdList(axis, min, max, version, idLists);
		}

		/// <summary>
		/// エラーコードからVersionCheckLogicMultiBankParserImpl用エラーコードに変換する
		/// </summary>
		/// <param name="errorCode">変換前のエラーコード</param>
		/// <returns>変換後のエラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Adds 0x1BF90000 in total, for example 3 becomes 0x1BF90003.
			return errorCode + 0x18000000 + 0x3F90000;
		}

		/// <summary>
		/// XMLファイル読み込み失敗時のエラーコードを変換して最終エラー値にセットする
		/// </summary>
		/// <param name="errorCode">変換前のエラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
