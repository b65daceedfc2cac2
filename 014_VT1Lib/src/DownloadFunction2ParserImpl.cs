/*
 * Parses a "downloadfunc" element into a DownloadFunction2Impl and registers it with the document
 * under its "keyname". Parse rejects other element names and empty keys, creates the function,
 * adds it to the document and runs the base parse, then requires the function's logic check to
 * pass. Element handlers fill the function: "range" elements add edit-manager lists per range
 * number, and "downloadpermitgroup" expands PID/SID ranges into the permit table. SetDocument must
 * be called before Parse.
 */
using System;

using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>転送機能パーサクラス</summary>
	public class DownloadFunction2ParserImpl : Parser2Impl, IDocumentSetter
	{
		/// <summary>MX2ドキュメント</summary>
		protected IDocument doc;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DownloadFunction2ParserImpl()
		{
			parseElementTable.Add("rangeinfo", new ParseElement(ParseRangeInfo));
			parseElementTable.Add("range", new ParseElement(ParseRangeInfoParts));
			//全体転送　許可可否
			parseElementTable.Add("downloadpermitgroup", new ParseElement(ParseDownloadPermitGroup));
		}
		
		/// <summary>
		/// MX2ドキュメントを格納する
		/// </summary>
		/// <param name="doc">MX2ドキュメント</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath; 
		}

		/// <summary>
		/// 転送処理の文法解析実行
		/// </summary>
		/// <param name="element">ノードエレメント</param>
		/// <returns>パースの結果</returns>
		public override bool Parse(System.Xml.XmlElement element)
		{
			lastError = 0;
			// Only an element named "downloadfunc" is accepted; any other name gives code 289.
			if (element.Name != "downloadfunc")
			{
				SetLastError(289);
				return false;
			}
			string keyName = element.GetAttribute("keyname");
			if (keyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			synthesisObject = new DownloadFunction2Impl(doc);
			// The function is registered before the child handlers run, because those handlers
			// cast synthesisObject and write into it.
			bool retb = doc.AddFunction(keyName, (IFunction)synthesisObject);
			if ( !retb ) 
			{
				lastError = doc.LastError;
				return false;
			}
			
			util = new ParserUtil(doc);
			retb = base.Parse(element);
			if (retb)
			{
				retb = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if (!retb)
				{
					lastError = ((ILastError)(IFunction)synthesisObject).LastError;
				}
			}
			return retb;
		}

		/// <summary>
		/// パース処理実行後に、パース内容を実現するオブジェクトを返す
		/// </summary>
		/// <returns>結果オブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

		/// <summary>
		/// <rangeinfo> 属性の解析
		/// </summary>
		/// <param name="element">ノードエレメント</param>
		/// <returns>パースの結果</returns>
		protected virtual bool ParseRangeInfo(XmlElement element)
		{
			return base.Parse(element);
		}
		
		/// <summary>
		/// <range>属性の解析
		/// </summary>
		/// <param name="element">ノードエレメント</param>
		/// <returns>パースの結果</returns>
		protected virtual bool ParseRangeInfoParts(XmlElement element)
		{
			// util reports errors through LastError, so a value left over from an earlier call
			// would wrongly fail this element.
			util.LastError = 0;
			string rangeNo = element.GetAttribute("no");
			if (rangeNo.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			string[] arry = util.MakeSeparatorArryAsString(element, "editmans");
			if (util.LastError != 0)
			{
				lastError = util.LastError;
				return false;
			}
			// The edit-manager names are stored under the "no" string exactly as written.
			bool retb = ((DataCommunicationFunctionImpl)synthesisObject).AddEditManTable(rangeNo, arry);
			if (!retb)
			{
				lastError = ((DataCommunicationFunctionImpl)synthesisObject).LastError;
			}
			return retb;
		}

		/// <summary>
		/// 転送の許可タググループ要素を解析する 許可タグの接続要素を解析する
		/// </summary>
		/// <param name="element">テスト割り込み1要素</param>
		/// <returns></returns>
		protected virtual bool ParseDownloadPermitGroup(XmlElement element)
		{
			UInt32 basePid = doc.GetSystem().Pid;
			UInt32 baseSid = doc.GetSystem().Sid;

			System.Collections.ArrayList dlPermitTbl = new System.Collections.ArrayList();

			//型チェック
			if (element.GetAttribute("datatbl").Equals(""))
			{
				SetLastError(290);
				return false;
			}

			//共通部分を流用
			string[] taggroup = util.MakeSeparatorArryAsString(element, "datatbl");

			try
			{
				// Each of the first two entries needs a "-" after its first character, for example
				// "1-3" for PID and "1-3" for SID. Fewer than two entries throws, and the catch
				// turns that into code 2562.
				if ((taggroup[0].IndexOf("-") > 0) && (taggroup[1].IndexOf("-") > 0))
				{
					string[] pidtg = taggroup[0].Split(new char[] { '-' });
					string[] sidtg = taggroup[1].Split(new char[] { '-' });

					uint pidBeg = util.UInt32ParseHex(pidtg[0]);
					uint pidEnd = util.UInt32ParseHex(pidtg[1]);
					uint sidBeg = util.UInt32ParseHex(sidtg[0]);
					// A start value greater than its end value makes the loops run zero times, so
					// an empty permit table is stored.
					uint sidEnd = util.UInt32ParseHex(sidtg[1]);

					// The loop is inclusive on both ends, e.g. PID 1-2 and SID 10-11 make 4 pairs;
					// each loop breaks at its end, so an end of uint.MaxValue does not wrap to 0.
					for (uint pid = pidBeg; pid <= pidEnd; pid++)
					{
						for (uint sid = sidBeg; sid <= sidEnd; sid++)
						{
							System.Collections.Hashtable table = new System.Collections.Hashtable();
							table.Add("pid", pid);
							table.Add("sid", sid);

							//このシステムは登録しない
							if ((pid!=basePid)||(sid!=baseSid))
							{
								// The document's own pair is left out. With PID 1-2, SID 1-2 and a
								// base pair of (1,1), three pairs are stored.
								dlPermitTbl.Add(table);								
							}
							if (sid == sidEnd) break;
						}
						if (pid == pidEnd) break;
					}
					((DownloadFunction2Impl)synthesisObject).SetDownloadPermitTbl(dlPermitTbl);
				}
				else
				{
					// A missing "-" fails with the same code 2562 as a parse exception.
					SetLastError(2562);
					return false;
				}
				return true;
			}
			catch
			{
				SetLastError(2562);
				return false;
			}
		}
		/// <summary>
		/// 最終エラー取得
		/// </summary>
		/// <param name="errorCode">元々のエラーコード</param>
		/// <returns>0：OK、0以外：エラーコード + 通信エラー + 転送処理エラー</returns>
		private int GetLastError(int errorCode){ 
			return errorCode + 402653184 + 23134208;
		}

		/// <summary>
		/// 最終エラー設定
		/// </summary>
		/// <param name="errorCode">元々のエラーコード</param>
		private void SetLastError(int errorCode){ 
			lastError = GetLastError(errorCode);
		}
	}
}
