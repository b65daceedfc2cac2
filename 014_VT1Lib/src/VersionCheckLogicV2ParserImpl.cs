/*
 * Parses a version-check configuration for the V2 protocol into a VersionCheckLogicV2Impl. Parse
 * validates keyname and the protocol manager type, creates the logic object and util, then defers
 * to the base parser. The excludeidlist handler converts min, max, version and the ID list and
 * appends one entry to the logic object.
 */
using System;
using System.Collections;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// バージョン取得によるバンク切替対象可否判定処理を行うためのパーサ実装クラス
	/// </summary>
	public class VersionCheckLogicV2ParserImpl : VT1ParserImpl
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public VersionCheckLogicV2ParserImpl()
		{
			parseElementTable.Add("excludeidlist", new ParseElement(ParseExcludeIdLists));
		}

		/// <summary>
		/// パースの開始
		/// </summary>
		/// <param name="element">ロジック設定の要素</param>
		/// <returns>パースに成功したときはTrue、失敗したときはFalseを返す</returns>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			//ロジック定義に必要な情報があるかチェックする。無ければエラーとする
			if (element.GetAttribute("keyname").Equals(""))
			{
				SetLastError(ErrorCodes.NotEnoughInformation);	// Xmlの要素が不足しています。
				return false;
			}

			IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
			// Any manager that is not a ProtocolManager2Impl, including null, is rejected with
			// NotEnoughInformation.
			if (!(protMan is ProtocolManager2Impl))
			{
				SetLastError(ErrorCodes.NotEnoughInformation);	// Xmlの要素が不足しています。
				return false;
			}
			// Created before base.Parse because ParseExcludeIdLists casts synthesisObject and
			// calls util.
			synthesisObject = new VersionCheckLogicV2Impl(protMan as ProtocolManager2Impl);
			util = new VT1ParserUtil(gm);
			return base.Parse(element);
		}

		/// <returns cref="VersionCheckLogicV2Impl">CmdWriteLogicV2のインスタンス</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		/// <summary>
		/// 除外IDリスト定義を取得するパース要素ハンドラ
		/// </summary>
		/// <param name="element">除外IDリスト定義の要素</param>
		/// <returns>パースに成功した場合にはTrue、失敗した場合にはFalse</returns>
		protected virtual bool ParseExcludeIdLists(XmlElement element)
		{
			//定義に必要な情報を取得する。
			string minelement = element.GetAttribute("min");
			string maxelement = element.GetAttribute("max");
			string versionelement = element.GetAttribute("version");
			// idlists holds '|'-separated values parsed as short, so "3|10" becomes 3 and 10. A
			// value outside the short range, or a non-number, throws out of this handler instead
			// of returning false.
			string listselement = element.GetAttribute("idlists");

			//Xmlに下記のエラーがあった場合はfalseを返却する
			//①最小値が存在しない
			//②最大値が存在しない
			//③バージョンが存在しない
			//④除外IDリスト定義が存在しない
			if (minelement.Equals("") || maxelement.Equals("")
				|| versionelement.Equals("") || listselement.Equals(""))
			{
				SetLastError(ErrorCodes.NotEnoughInformation);	// Xmlの要素が不足しています。
				return false;
			}

			//範囲下限値取得
			int min = util.Int32ParseHex(minelement);
			//範囲上限値取得
			int max = util.Int32ParseHex(maxelement);
			//バージョン取得
			int version = Convert.ToInt32(versionelement);
			// ID情報取得
			short[] idLists = Array.ConvertAll(listselement.Split('|'), s => short.Parse(s));
			// The logic object takes an ArrayList, so the short array is copied into one as boxed
			// shorts.
			ArrayList idLists2 = new ArrayList();
			idLists2.AddRange(idLists);
			//除外IDリスト高速化用子ロジック追加
			return ((VersionCheckLogicV2Impl)synthesisObject).AddExcludeIdLists(min, max, version, idLists2);
		}

		/// <summary>
		/// エラーコードからVersionCheckLogicV2ParserImpl用エラーコードに変換する
		/// </summary>
		/// <param name="errorCode">変換前のエラーコード</param>
		/// <returns>変換後のエラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Adds 0x1AA80000 in total, for example 3 becomes 0x1AA80003.
			return errorCode + 0x18000000 + 0x2A80000;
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
