/*
 * Builds an UploadSuperLogicImpl from XML. "rangeinfo" elements are parsed recursively, and each
 * "range" child registers its "no" and "editmans" list on the built object. Once the parse
 * completes, the object is asked whether its upload logic was set, and its error code is copied if
 * not.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class UploadSuperLogicParserImpl : Parser2Impl , IDocumentSetter
	{
		protected IDocument doc = null;
		public UploadSuperLogicParserImpl()
		{
			// The handlers cast synthesisObject, so they depend on Parse creating it first.
			parseElementTable.Add( "rangeinfo" , new ParseElement(ParseRangeInfo) );
			parseElementTable.Add( "range" , new ParseElement(ParseRangeInfoParts) );
		}
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			synthesisObject = new UploadSuperLogicImpl(doc);
			util = new ParserUtil( doc );
			bool result = base.Parse(element);
			if( result )	//Completed
			{
				// CheckSetLogic runs only if the base parse succeeded; otherwise the parse error
				// already in lastError is kept.
				result = ((IAddLogic)synthesisObject).CheckSetLogic();
				if( !result )
					lastError = ((ILastError)synthesisObject).LastError;
			}
			return result;
		}
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
		protected virtual bool ParseRangeInfo( XmlElement element )
		{
			// Delegates to the base parser so that the nested "range" children reach
			// ParseRangeInfoParts.
			return base.Parse(element);
		}
		protected virtual bool ParseRangeInfoParts( XmlElement element )
		{
			ParserUtil uti = new ParserUtil(doc);
			uti.LastError = 0;
			string no = element.GetAttribute("no");
			if( no.Equals("") )
			{
				SetLastError(290);
				return false;
			}
			// A separate ParserUtil is created for each range element, so its LastError reflects
			// only this attribute split.
			string[] editmans = uti.MakeSeparatorArryAsString(element,"editmans");
			if( uti.LastError != 0 )
			{
				lastError = uti.LastError;
				return false;
			}
			//テーブルに登録
			bool retVal = ((UploadSuperLogicImpl)synthesisObject).AddEditManTable( no , editmans );
			if( !retVal )
				lastError = ((UploadSuperLogicImpl)synthesisObject).LastError;
			return retVal;
		}
		private int GetLastError( int errorCode )
		{
			return errorCode + ( 24 << 24 ) + ( 145 << 16 );
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
	}
}
