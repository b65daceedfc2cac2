/*
 * Builds a download function that adds a compatibility check from a "downloadfunc" XML element,
 * registers it with the document under its keyname, and fills it from child elements. The
 * constructor maps the element names "rangeinfo", "range" and "downloadpermitgroup" to handler
 * methods. SetDocument must run before Parse, because Parse and the handlers read doc. Parse
 * creates util, which the handlers then share. After the children are parsed, the function's own
 * CheckSetLogic decides whether the setup is complete.
 */
using System;
using System.Collections;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class DownloadFunction4WithCompatibilityCheckParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;

		public DownloadFunction4WithCompatibilityCheckParserImpl()
		{
			parseElementTable.Add("rangeinfo", new ParseElement(ParseRangeInfo));
			parseElementTable.Add("range", new ParseElement(ParseRangeInfoParts));
			parseElementTable.Add("downloadpermitgroup", new ParseElement(ParseDownloadPermitGroup));
		}

		#region IParser メンバ
		/// <summary>
		/// Stores the document and takes its XML root path for the base parser.
		/// </summary>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		#endregion

		#region IParser2 メンバ
		public override bool Parse(XmlElement element)
		{
			lastError = (int)ErrorManager.ERROR.NOERROR;
			// The element name is checked first, so a wrong element fails before anything is
			// created or registered.
			if (element.Name != "downloadfunc")
			{
				SetLastError((int)VT1ParserErrorProc.ERROR.DOWNLOADFUNC_ELEMENT_NAME);
				return false;
			}

			string keyname = element.GetAttribute("keyname");
			if (keyname.Equals(string.Empty))
			{
				SetLastError((int)VT1ParserErrorProc.ERROR.AN_ESSENTIAL_ATTRIBUTE);
				return false;
			}

			// The function is created and registered before its children are parsed, because the
			// child handlers write into synthesisObject.
			synthesisObject = new DownloadFunction4WithCompatibilityCheckImpl(doc);

			bool ret = doc.AddFunction(keyname, (IFunction)synthesisObject);
			if (!ret)
			{
				lastError = ((ILastError)doc).LastError;
				return false;
			}

			util = new ParserUtil(doc);

			// The child elements are handed to the base parser, which calls the handlers
			// registered in the constructor.
			ret = base.Parse(element);
			if (ret)
			{
				// This runs only after every child parsed without error, and it rejects a function
				// whose required logics were never set.
				ret = ((IAddLogic)synthesisObject).CheckSetLogic();
				if (!ret)
					lastError = ((ILastError)synthesisObject).LastError;
			}

			return ret;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
		#endregion

		#region 内部メソッド
		protected virtual bool ParseRangeInfo(XmlElement element)
		{
			// Parses the children of rangeinfo recursively, so the nested "range" elements reach
			// ParseRangeInfoParts.
			return base.Parse(element);
		}

		protected virtual bool ParseRangeInfoParts(XmlElement element)
		{
			// Resets util's error so that the check after MakeSeparatorArryAsString sees only this
			// element's outcome.
			util.LastError = (int)ErrorManager.ERROR.NOERROR;

			string rangeno = element.GetAttribute("no");
			if (rangeno.Equals(string.Empty))
			{
				SetLastError((int)VT1ParserErrorProc.ERROR.AN_ESSENTIAL_ATTRIBUTE);
				return false;
			}

			string[] editmans = util.MakeSeparatorArryAsString(element, "editmans");
			if (util.LastError != 0)
			{
				lastError = util.LastError;
				return false;
			}

			bool ret = ((DataCommunicationFunctionImpl)synthesisObject).AddEditManTable(rangeno, editmans);
			if (ret == false)
				lastError = ((DataCommunicationFunctionImpl)synthesisObject).LastError;
			return ret;
		}

		protected virtual bool ParseDownloadPermitGroup(XmlElement element)
		{
			// The main system's own pid and sid pair is left out of the permit table built below.
			uint msyspid = doc.GetSystem().Pid;//本体システムのPID
			uint msysid = doc.GetSystem().Sid;

			if (element.GetAttribute("datatbl").Equals(string.Empty))
			{
				SetLastError((int)VT1ParserErrorProc.ERROR.AN_ESSENTIAL_ATTRIBUTE);
				return false;
			}

			string[] datatbl = util.MakeSeparatorArryAsString(element, "datatbl");

			try
			{
				// Both of the first two items must contain '-' after at least one character, such
				// as "1-3". A missing second item throws and is caught below as
				// DOWNLOADPERMIT_PARSE.
				if (datatbl[0].IndexOf("-") > 0 && datatbl[1].IndexOf("-") > 0)
				{
					string[] pidRange = datatbl[0].Split('-');
					string[] sidRange = datatbl[1].Split('-');
					// Range bounds are parsed as hex, and a bad value throws into the catch.
					uint start_pid = util.UInt32ParseHex(pidRange[0]);
					uint last_pid = util.UInt32ParseHex(pidRange[1]);

					uint start_id = util.UInt32ParseHex(sidRange[0]);
					uint last_id = util.UInt32ParseHex(sidRange[1]);

					// Builds every (pid, sid) pair in the two inclusive ranges. For example, "1-2"
					// and "A-B" give (1,A), (1,B), (2,A) and (2,B), minus the main system's pair.
					// If a start is above its end, the list stays empty.
					ArrayList dp = new ArrayList();
					//すべての組み合わせを取得
					for (uint xPid = start_pid; xPid <= last_pid; xPid++)
					{
						for (uint xSid = start_id; xSid <= last_id; xSid++)
						{
							Hashtable ht = new Hashtable();
							ht.Add("pid", (uint)xPid);
							ht.Add("sid", (uint)xSid);
							if (!(xPid == msyspid && xSid == msysid))
							{
								dp.Add(ht);
							}
							// This explicit break ends the loop at the last value, so a last_id of
							// uint.MaxValue cannot wrap xSid back to 0 and loop forever.
							if (xSid == last_id) break;
						}
						if (xPid == last_pid) break;
					}
					((DownloadFunction4Impl)synthesisObject).SetDownloadPermitTbl(dp);
				}
				else
				{
					SetLastError((int)VT1ParserErrorProc.ERROR.DOWNLOADPERMIT_PARSE);
					return false;
				}
				return true;
			}
			catch
			{
				SetLastError((int)VT1ParserErrorProc.ERROR.DOWNLOADPERMIT_PARSE);
				return false;
			}
		}
		#endregion

		private int GetLastError(int errorCode)
		{
			// Adds fixed offsets to a raw code, so code 1 becomes 0x1AC00001.
			return errorCode + 0x18000000 + 0x02C00000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
