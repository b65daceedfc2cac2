/*
 * Parses the download super logic 2 configuration into a DownloadSuperLogic2Impl built on the
 * stored document, so SetDocument must run first. rangeinfo elements recurse through the base
 * parser. Each range element adds its no attribute and editmans list to the object's edit-man
 * table. After the children, CheckSetLogic must confirm that every required logic, including the
 * configuration logic, was attached.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DownloadSuperLogic2ParserImpl の概要の説明です。
	/// </summary>
	public class DownloadSuperLogic2ParserImpl : Parser2Impl , IDocumentSetter 
	{
		protected IDocument doc;
		public DownloadSuperLogic2ParserImpl()
		{
			parseElementTable.Add("rangeinfo", new ParseElement(ParseRangeInfo));
			parseElementTable.Add("range", new ParseElement(ParseRangeInfoParts));
		}
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			synthesisObject = new DownloadSuperLogic2Impl(doc);
			util = new ParserUtil(doc);

			bool ret = base.Parse(element);

			if (ret == true)
			{
				ret = ((IAddLogic)synthesisObject).CheckSetLogic();
				if (ret == false)
				{
					lastError = ((ILastError)((IAddLogic)synthesisObject)).LastError;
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
			// Reset so that only an error from this MakeSeparatorArryAsString call is seen below.
			util.LastError = 0;
			string no = element.GetAttribute("no");
			if (no.Equals(""))
			{
				SetLastError((int)ParserControl.REQUIRED_ATTRIBUTE_HAS_NO_DESCRIPTION_ERROR);
				return false;
			}
			string[] editMans = util.MakeSeparatorArryAsString(element, "editmans");
			if (util.LastError != (int)ParserUtil.LastErrorCode.ERROR_NON)
			{
				lastError = util.LastError;
				return false;
			}
			// A rejected entry passes the object's own error code through unchanged.
			bool ret = ((DownloadSuperLogic2Impl)synthesisObject).AddEditManTable(no, editMans);
			if (ret == false)
			{
				lastError = ((DownloadSuperLogic2Impl)synthesisObject).LastError;
			}
			return ret;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + LogManager.DOWNLOAD_SUPERLOGIC_2_PARSE_ERROR +
				LogManager.GENERAL ;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
