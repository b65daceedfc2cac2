/*
 * Builds a DownloadFunction3Impl from a "downloadfunc" XML element. Parse creates the function,
 * registers it with the document under its keyname, lets the base parser handle the content, and
 * then has the function confirm its logic slots. The handlers registered in the constructor store
 * per-range edit-manager lists and build the permit table of PID/SID pairs. SetDocument must be
 * called before Parse, because Parse and the permit handler both read the document.
 */
using System;
using System.Xml;
using System.Collections;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DownloadFunction3ParserImpl の概略の説明です。
	/// </summary>
	public class DownloadFunction3ParserImpl : Parser2Impl, IDocumentSetter
	{
		//==============================================================
		//Name			: DocumentSetter Member				
		//Remarks		: None					
		//==============================================================
		protected IDocument doc;

		public DownloadFunction3ParserImpl()
		{
			// "rangeinfo" only recurses into base.Parse, so its nested "range" elements reach
			// ParseRangeInfoParts.
			parseElementTable.Add("rangeinfo", new ParseElement(ParseRangeInfo));
			parseElementTable.Add("range", new ParseElement(ParseRangeInfoParts));		
			parseElementTable.Add("downloadpermitgroup", new ParseElement(ParseDownloadPermitGroup));
		}
		//==============================================================
		//Name			: SetDocument								
		//Function		: ドキュメントIFタイプのポインタ設定		
		//Return		: None										
		//Remarks		: None										
		//==============================================================
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		//==============================================================
		//Name			: Parse
		//Function		: 解析実行
		//Return		: entry.....true	:終了正常,false	:終了異常
		//==============================================================
		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			if (element.Name != "downloadfunc")
			{
				SetLastError(289);
				return false;
			}

			// A missing keyname attribute reads as an empty string and is error 290.
			string keyName = element.GetAttribute("keyname");
			if (keyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			synthesisObject = new DownloadFunction3Impl(doc);
			// The function is registered before its content is parsed. If AddFunction fails, the
			// document's error is copied and nothing more is read.
			bool result = doc.AddFunction(keyName, (IFunction)synthesisObject);
			if (!result)
			{
				lastError = ((ILastError)doc).LastError;
				return false;
			}

			// util must exist before base.Parse, because the handlers use it.
			util = new ParserUtil(doc);
			result = base.Parse(element);

			if (result)
			{
				// Runs only after a successful parse, so missing logic slots are reported with the
				// function's own error.
				result = ((IAddLogic)((IFunction)synthesisObject)).CheckSetLogic();
				if (!result)
				{
					lastError = ((ILastError)((IFunction)synthesisObject)).LastError;
				}
			}

			return result;
		}

		//==============================================================
		//Name			: GetParseSynsesisObject								
		//Function		: 合成オブジェクトを取得
		//Return		: Object				合成オブジェクト
		//==============================================================
		public override Object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		//==============================================================
		//Name			: ParseRangeInfo
		//Function		: 情報解析を実行する
		//Notes			: None
		//==============================================================
		protected virtual bool ParseRangeInfo(XmlElement element)
		{
			return base.Parse(element);
		}

		//==============================================================
		//Name			: ParseRangeInfoParts
		//Function		: 詳細情報解析を実行する
		//Notes			: None
		//==============================================================
		protected virtual bool ParseRangeInfoParts(XmlElement element)
		{
			// util's error is reset so the check below sees only this call's failure.
			util.LastError = 0;

			string idStr = element.GetAttribute("no");
			if (idStr.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			// The split editmans list is stored against the "no" value. A util error stops the
			// handler before anything is stored.
			string[] editMans = util.MakeSeparatorArryAsString(element, "editmans");
			if (util.LastError != 0)
			{
				lastError = util.LastError;
				return false;
			}
			bool result = ((DataCommunicationFunctionImpl)(synthesisObject)).AddEditManTable(idStr, editMans);

			if (!result)
			{
				lastError = ((DataCommunicationFunctionImpl)(synthesisObject)).LastError;
			}
			return result;
		}

		//==============================================================
		//Name			: ParseDownloadPermitGroup										
		//Function		: 対応予定系統情報を読み込む
		//Notes			: None												
		//==============================================================
		protected virtual bool ParseDownloadPermitGroup(XmlElement element)
		{
			// The document's own PID/SID pair is read once and left out of the table below.
			uint ccPid = doc.GetSystem().Pid;
			uint ccSid = doc.GetSystem().Sid;
			ArrayList permitTbl = new ArrayList();

			// An empty datatbl is 290. Otherwise the first two split entries must each hold a dash
			// after their first character, or 2562 results.
			if (element.GetAttribute("datatbl").Equals(""))
			{
				SetLastError(290);
				return false;
			}
			string[] datastbl = util.MakeSeparatorArryAsString(element, "datatbl");

			try
			{
				// Any exception, such as fewer than two entries or a bound that fails to parse,
				// becomes 2562 in the catch.
				if (datastbl[0].IndexOf("-") > 0 && datastbl[1].IndexOf("-") > 0)
				{
					string[] piddata = datastbl[0].Split('-');
					string[] siddata = datastbl[1].Split('-');

					// Example: PID bounds 1..2 and SID bounds 5..6 give (1,5), (1,6), (2,5) and
					// (2,6), each a Hashtable of boxed uint values, minus the document's own pair.
					uint pid_s = util.UInt32ParseHex(piddata[0]);
					uint pid_e = util.UInt32ParseHex(piddata[1]);
					uint sid_s = util.UInt32ParseHex(siddata[0]);
					uint sid_e = util.UInt32ParseHex(siddata[1]);

					// Start above end gives no entries; each loop breaks at its end, so an end of
					// uint.MaxValue does not wrap around to 0.
					for (uint opid = pid_s; opid <= pid_e; opid++)
					{
						for (uint osid = sid_s; osid <= sid_e; osid++)
						{
							Hashtable item = new Hashtable();

							item.Add("pid", opid);
							item.Add("sid", osid);
							if (!(opid == ccPid && osid == ccSid)) permitTbl.Add(item);
							if (osid == sid_e) break;
						}
						if (opid == pid_e) break;
					}
					((DownloadFunction3Impl)synthesisObject).SetDownloadPermitTbl(permitTbl);
				}
				else
				{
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

		private int GetLastError(int errorCode)
		{
			// Same scheme as the function class with a different offset: 290 becomes 0x19C00000 +
			// 0x122 = 0x19C00122.
			return errorCode + 0x18000000 + 0x01C00000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
