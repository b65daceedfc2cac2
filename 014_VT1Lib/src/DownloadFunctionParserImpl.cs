/*
 * Parses a downloadfunc XML element into a DownloadFunctionImpl, registers it in the document
 * under its keyname, and fills it from child elements. SetDocument must run before Parse, because
 * Parse, the handlers and the ParserUtil all use the stored document. The base parser reaches
 * rangeinfo, range and downloadpermitgroup through the handlers the constructor puts in
 * parseElementTable. Each handler writes into the shared synthesisObject. On failure lastError
 * holds either a code offset by this class's category or the code copied unchanged from the
 * document, the util or the built object.
 */
using System;
using System.Xml;
using System.Collections;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DownloadFunctionParserImpl の概要の説明です。
	/// </summary>
	public class DownloadFunctionParserImpl : Parser2Impl , IDocumentSetter 
	{
		protected IDocument doc;
		public DownloadFunctionParserImpl()
		{
			parseElementTable.Add("rangeinfo", new ParseElement(ParseRangeInfo));
			parseElementTable.Add("range", new ParseElement(ParseRangeInfoParts));
			parseElementTable.Add("downloadpermitgroup", new ParseElement(ParseDownloadPermitGroup));
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			if (element.Name != "downloadfunc")
			{
				SetLastError((int)ParserControl.ELEMENT_NAME_IS_DIFFERENT);
				return false;
			}

			string keyName = element.GetAttribute("keyname");
			if (keyName.Equals(""))
			{
				SetLastError((int)ParserControl.REQUIRED_ATTRIBUTE_HAS_NO_DESCRIPTION_ERROR);
				return false;
			}
			// The function is added to the document before its children are parsed. A keyname the
			// document rejects therefore stops parsing with the document's own error code.
			synthesisObject = new DownloadFunctionImpl(doc);
			bool ret = doc.AddFunction(keyName , (IFunction)synthesisObject);
			if (ret == false)
			{
				lastError = ((ILastError)doc).LastError;
				return false;
			}
			util = new ParserUtil(doc);
			ret = base.Parse(element);
			if (ret == true)
			{
				// Runs only when the children parsed cleanly, and reports whether the built
				// function received every logic it needs.
				ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if (ret == false)
				{
					lastError = ((ILastError)((IFunction)synthesisObject)).LastError;
				}
			}
			return ret;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
		protected virtual bool ParseRangeInfo(XmlElement element)
		{
			return base.Parse(element);
		}

		protected virtual bool ParseRangeInfoParts(XmlElement element)
		{
			// Cleared first so the check below reflects only this MakeSeparatorArryAsString call.
			util.LastError = 0;
			string no = element.GetAttribute("no");
			if (no.Equals(""))
			{
				SetLastError((int)ParserControl.REQUIRED_ATTRIBUTE_HAS_NO_DESCRIPTION_ERROR);
				return false;
			}
			string[] editMans = util.MakeSeparatorArryAsString(element , "editmans");
			if (util.LastError != (int)ParserUtil.LastErrorCode.ERROR_NON)
			{
				lastError = util.LastError;
				return false;
			}
			bool ret = ((DataCommunicationFunctionImpl)synthesisObject).AddEditManTable(no , editMans);
			if (ret == false)
			{
				lastError = ((DataCommunicationFunctionImpl)synthesisObject).LastError;
			}

			return ret;
		}

		protected virtual bool ParseDownloadPermitGroup(XmlElement element)
		{
			uint pid = doc.GetSystem().Pid;
			uint sid = doc.GetSystem().Sid;
			ArrayList aL = new ArrayList();
			if (element.GetAttribute("datatbl").Equals(""))
			{
				SetLastError((int)ParserControl.REQUIRED_ATTRIBUTE_HAS_NO_DESCRIPTION_ERROR);
				return false;
			}

			string[] orgData = util.MakeSeparatorArryAsString(element , "datatbl");

			try 
			{
				// Each of the first two entries must contain a dash after its first character.
				// orgData[0] gives the pid range and orgData[1] the sid range. With fewer than two
				// entries the indexing throws and control lands in the catch.
				if(orgData[0].IndexOf("-") > 0 && orgData[1].IndexOf("-") > 0)
				{
					string[] data_1 = orgData[0].Split('-');
					string[] data_2 = orgData[1].Split('-');

					uint PID_S = util.UInt32ParseHex(data_1[0]);
					uint PID_E = util.UInt32ParseHex(data_1[1]);
					uint SID_S = util.UInt32ParseHex(data_2[0]);
					uint SID_E = util.UInt32ParseHex(data_2[1]);

					// Builds every pid/sid pair within both inclusive ranges except the document
					// system's own pair. Example: pid 1-2 and sid 0-1, with own pid 1 and sid 0,
					// gives (1,1), (2,0) and (2,1). A start value above its end value adds
					// nothing.
					for(uint getPid = PID_S; getPid <= PID_E; getPid++)
					{
						for(uint getSid = SID_S; getSid <= SID_E; getSid++)
						{
							Hashtable hs = new Hashtable();
							hs.Add("pid",getPid);
							hs.Add("sid",getSid);
							if(getPid != pid || getSid != sid)
							{
								aL.Add(hs);
							}
							// Leaving at the end value, instead of relying on the loop test, keeps
							// the uint counter from wrapping to zero when the end value is
							// uint.MaxValue.
							if(getSid == SID_E) break;
						}
						if(getPid == PID_E) break;
					}

					((DownloadFunctionImpl)synthesisObject).SetDownloadPermitTbl(aL);
				}
				else
				{
					SetLastError((int)ParserControl.PARSE_ILLEGAL_EXCEPTION);
					return false;
				}
				return true;
			}
			catch
			{
				SetLastError((int)ParserControl.PARSE_ILLEGAL_EXCEPTION);
				return false;
			}
		}
		private int GetLastError(int errorCode)
		{
			return errorCode + LogManager.DOWNLOAD_FUNCTION_ERROR + 
				LogManager.GENERAL;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
