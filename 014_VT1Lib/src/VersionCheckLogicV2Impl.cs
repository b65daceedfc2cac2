/*
 * Reads a version value through the protocol manager and picks the exclusion ID list whose range
 * contains it. AddExcludeIdLists fills rangeTable during parsing. ConfirmTheVersion then runs the
 * inherited write command and takes the version from command data under V1 or from the single
 * mapped address item under V2. It passes the first matching list, or null, to the protocol
 * manager.
 */
using System;
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// COM通信プロトコルV2専用のバージョン確認ロジック
	/// </summary>
	public class VersionCheckLogicV2Impl : CmdWriteLogicV2
	{
		/// <summary>
		/// 除外IDリスト情報一覧
		/// </summary>
		protected ArrayList rangeTable = new ArrayList();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="protMan"></param>
		public VersionCheckLogicV2Impl(ProtocolManager2Impl protMan)
			: base(protMan)
		{
		}

		/// <summary>
		/// 除外IDリスト情報をロジックに登録する。
		/// </summary>
		/// <param name="min">範囲下限値</param>
		/// <param name="max">範囲上限値</param>
		/// <param name="version">バージョン</param>
		/// <param name="idLists">条件に合致したときに除外するID一覧</param>
		/// <returns>常にTrueを返す</returns>
		public bool AddExcludeIdLists(int min, int max, int version, ArrayList idLists)
		{
			// Entries keep insertion order, which decides which range wins when ranges overlap.
			rangeTable.Add(new Tuple<int, int, int, ArrayList>(min, max, version, idLists));
			return true;
		}

		/// <summary>
		/// バージョンを確認して除外IDリスト情報を提供先にセットする
		/// </summary>
		/// <returns>処理に成功したときはTrue、失敗したときはFalseを返す</returns>
		public virtual bool ConfirmTheVersion()
		{
			lastError = 0;
			int theVersion = -1;
			// 子ロジックにつなげてデータを編集してもらう。
			bool result = base.WriteCmd();
			// Vの読み出しが失敗である場合は、Vバージョンは0として扱い、失敗を成功に戻す。
			if (!result)
			{
				// Only error 5168 is turned into version 0; any other failure is returned with its
				// error code left in place.
				if (lastError != 5168)
				{
					return result;
				}
				theVersion = 0;
				lastError = 0;
				result = true;
			}

			// プロトコルバージョン判定を行う。
			var protocolVer = ((ProtocolManager2Impl)protMan).ProtocolVersion;

			// For a protocol version other than V1 or V2 neither branch runs, so theVersion stays
			// -1 and only a range with min <= -1 can match.
			if (protocolVer == "V1")
			{
				// ProtocolV1の場合
				ICommandData cmdData = protMan.GetCommandData(cmdKey);
				if (cmdData == null)
				{
					SetLastError(5745);	// 前提条件が適合していません。
					return false;
				}
				// A version forced to 0 above is kept; otherwise the value read replaces the
				// initial -1.
				if (theVersion != 0)
				{
					theVersion = cmdData.ResData;
				}
			}
			else if (protocolVer == "V2")
			{
				// ProtocolV2の場合
				ArrayList addressMapKeyArray = ((ProtocolManager2Impl)protMan).GetCommandData2(cmdKey).GetMapAddressKeyArray();
				// Exactly one address map key is accepted; zero or several fail.
				if (addressMapKeyArray == null || addressMapKeyArray.Count != 1)
				{
					// バージョン確認ロジックには、1個の送受信アドレスの取得が必要である。
					SetLastError(5745);	// 前提条件が適合していません。
					return false;
				}
				AddressItem data = ((ProtocolManager2Impl)protMan).GetAddressItem((string)addressMapKeyArray[0]);
				if (data == null)
				{
					SetLastError(5745);	// 前提条件が適合していません。
					return false;
				}
				if (theVersion != 0)
				{
					theVersion = data.Data;
				}
			}

			// バージョンによって除外対象か判定して結果をプロトコルマネージャにセットする。
			ArrayList excludeIdLists = null;
			foreach (Tuple<int, int, int, ArrayList> range in rangeTable)
			{
				int min = range.Item1;
				int max = range.Item2;
				//int version: バージョン情報は、どのプロトコルが返してくるかわからないため、要求仕様から省略する。
				ArrayList idLists = range.Item4;
				// Both bounds are inclusive: with ranges [0,9] then [5,20], version 5 takes the
				// first list.
				if (min <= theVersion && theVersion <= max)
				{
					excludeIdLists = idLists;
					break;
				}
			}
			((ProtocolManager2Impl)protMan).SetTheExcludeIdLists(excludeIdLists);
			// Returns true even when no range matched, in which case null is set.
			return true;
		}

		/// <summary>
		/// エラーコードからVersionCheckLogicV2Impl用エラーコードに変換する
		/// </summary>
		/// <param name="errorCode">変換前のエラーコード</param>
		/// <returns>変換後のエラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Adds 0x1AA70000 in total, for example 3 becomes 0x1AA70003.
			return errorCode + 0x18000000 + 0x2A70000;
		}

		/// <summary>
		/// エラーコードを変換して最終エラー値にセットする
		/// </summary>
		/// <param name="errorCode">変換前のエラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
