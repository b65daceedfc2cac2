/*
 * Parses the download super logic configuration into a DownloadSuperLogicImpl created for the
 * stored document, so SetDocument must run first. rangeinfo recurses through the base parser, and
 * each range element adds its no attribute and editmans list to the object's edit-man table. After
 * the children parse, CheckSetLogic must confirm that all four helper logics were attached;
 * otherwise the object's error becomes lastError.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DownloadSuperLogicParserImpl の概要の説明です。
	/// </summary>
	public class DownloadSuperLogicParserImpl : Parser2Impl , IDocumentSetter 
	{
		protected IDocument doc;
		public DownloadSuperLogicParserImpl()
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
			synthesisObject = new DownloadSuperLogicImpl(doc);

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
			// Cleared so the check after MakeSeparatorArryAsString reports only that call's
			// failure.
			util.LastError = 0;
			string no = element.GetAttribute("no");
			// A missing no attribute and an empty one both read as an empty string and fail here.
			if (no.Equals(""))
			{
				SetLastError((int)ParserControl.REQUIRED_ATTRIBUTE_HAS_NO_DESCRIPTION_ERROR);
				return false;
			}
			string[] editMans = util.MakeSeparatorArryAsString(element ,"editmans");
			if (util.LastError != (int)ParserUtil.LastErrorCode.ERROR_NON)
			{
				lastError = util.LastError;
				return false;
			}
			bool ret = ((DownloadSuperLogicImpl)synthesisObject).AddEditManTable(no, editMans);
			if (ret == false)
			{
				lastError = ((DownloadSuperLogicImpl)synthesisObject).LastError;
			}
			return ret;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + LogManager.DOWNLOAD_SUPERLOGIC_PARSE_ERROR + 
				LogManager.GENERAL;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
