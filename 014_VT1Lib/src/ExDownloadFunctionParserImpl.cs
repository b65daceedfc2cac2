/*
 * Builds an ExDownloadFunctionImpl from a "loadfunc" element and registers it in the document
 * under the element's keyname before its children are parsed. The children are dispatched by name:
 * "rangeinfo" recurses through base.Parse, "range" adds a range number with its editor keys, and
 * "downloadpermitgroup" expands hex Pid and Sid ranges into the permit table. SetDocument must run
 * first, because Parse and the permit handler use doc. After the children, CheckSetLogic confirms
 * that the function received its required logics.
 */
using System;
using System.Xml;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{

	/// <summary>
	/// ExDownloadFunctionParserImpl の概要の説明です。
	/// </summary>
	public class ExDownloadFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		/// <summary>
		/// このパーサが属するドキュメント
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// パーサ。Implのパーサ
		/// </summary>
		public ExDownloadFunctionParserImpl() : base()
		{
			// Handler keys are element names; range elements inside rangeinfo are reached through
			// the recursive base.Parse.
			parseElementTable.Add("rangeinfo", new ParseElement( ParseRangeInfo ) );
			parseElementTable.Add("range", new ParseElement( ParseRangeInfoParts ) );
			parseElementTable.Add("downloadpermitgroup", new ParseElement( ParseDownloadPermitGroup ) );
		}

		/// <summary>
		/// ドキュメントを登録する。作る機能がドキュメント属なので引数に取る
		/// </summary>
		/// <param name="doc">このパーサが属するドキュメント</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// 機能構成要素を解析して、Engine実行可能な機能を作って、ドキュメントクラスに登録します
		/// </summary>
		/// <param name="element">１機能構成要素</param>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			if(element.Name != "loadfunc") {
				SetLastError(289);
				return false;
			}

			// キー名属性値の文字列
			string keyName = element.GetAttribute("keyname");
			if(keyName.Equals("")) {
				SetLastError(290);
				return false;
			}

			// Created and registered first, because every handler casts synthesisObject to add its
			// data.
			synthesisObject = (object) new ExDownloadFunctionImpl(doc);

			bool rslt;
			rslt = doc.AddFunction(keyName, (IFunction)synthesisObject);
			if(!rslt) {
				lastError = ((ILastError)doc).LastError;
				return false;
			}

			// Created before base.Parse so the handlers can use it.
			util = new ParserUtil(doc);

			rslt = base.Parse(element);
			if(rslt)
			{
				// Missing logics are reported with the function's own error code.
				rslt = ((IAddLogic)((IFunction)synthesisObject)).CheckSetLogic() ;
				if(!rslt)
				{
					lastError = ((ILastError)((IFunction)synthesisObject)).LastError;
				}
			}

			return rslt;
		}

		/// <summary>
		/// ドキュメントに登録された機能を返します。
		/// </summary>
		/// <returns>ドキュメントに登録された機能</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}


		/// <summary>
		/// エレメント<code>rangeinfo</code>の解析を行います
		/// </summary>
		/// <param name="element">rangeinfoエレメント</param>
		protected virtual bool ParseRangeInfo(XmlElement element)
		{
			return base.Parse(element);
		}

		/// <summary>
		/// エレメント<code>range</code>の解析を行います
		/// </summary>
		/// <param name="element">rangeエレメント</param>
		protected virtual bool ParseRangeInfoParts(XmlElement element)
		{
			// Resetting util's error keeps an earlier failure from being taken for this one.
			util.LastError = 0;
			string rgno = element.GetAttribute("no");
			if(rgno.Equals(""))
			{
				SetLastError(290);
				return false;
			}
		
			// Any error from splitting the "editmans" attribute is passed on as is.
			string[] edManKeys = util.MakeSeparatorArryAsString(element,"editmans");
			if(util.LastError != 0)
			{
				lastError = util.LastError;
				return false;
			}

			bool rslt;
			rslt = ((DataCommunicationFunctionImpl)(object)synthesisObject).
				AddEditManTable(rgno, edManKeys);
			if(!rslt)
			{
				lastError = ((DataCommunicationFunctionImpl)(object)synthesisObject).LastError;
			}

			return rslt;
		}


		/// <summary>
		/// XMLエレメントの解析を行う。
		/// </summary>
		/// <param name="element">エレメント</param>
		/// <returns>正常ならtrue,異常ならfalse</returns>
		protected virtual bool ParseDownloadPermitGroup(XmlElement element)
		{
			// The document's own Pid/Sid pair is excluded from the table.
			uint pid = doc.GetSystem().Pid;
			uint sid = doc.GetSystem().Sid;

			ArrayList permitTbl = new ArrayList();

			// 表の解析
			if(element.GetAttribute("datatbl").Equals(""))
			{
				SetLastError(290);
				return false;
			}

			string[] strTbl = util.MakeSeparatorArryAsString(element,"datatbl");

			try
			{
				// The first entry must be a Pid range and the second a Sid range, each with '-'
				// after at least one character, for example "20-21" and "3-3". Fewer than two
				// entries throws and is caught as 2562.
				if(strTbl[0].IndexOf("-") > 0
					&& strTbl[1].IndexOf("-") > 0)
				{
					string[] pidStrArry = strTbl[0].Split('-');
					string[] sidStrArry = strTbl[1].Split('-');
				
					// Example: "20-21" and "3-3" give the pairs (0x20,3) and (0x21,3), minus the
					// document's pair. A begin value above its end gives an empty table, which is
					// still passed on.
					uint pidBegin = util.UInt32ParseHex(pidStrArry[0]);
					uint pidEnd = util.UInt32ParseHex(pidStrArry[1]);
					uint sidBegin = util.UInt32ParseHex(sidStrArry[0]);
					uint sidEnd = util.UInt32ParseHex(sidStrArry[1]);

					// すべての値を調べる
					for(uint i = pidBegin; 	i <= pidEnd; i++)
					{
						for(uint k = sidBegin; k <= sidEnd; k++)
						{
							// 一つでも調べる
							Hashtable ht = new Hashtable();
							ht.Add("pid", i);
							ht.Add("sid", k);
						
							// Pid ，Sid と一致しないものを追加してみる
							if( !(i == pid && k == sid) )
							{
								permitTbl.Add(ht);
							}
							// Breaking at the end value keeps k++ from wrapping past 0xFFFFFFFF
							// back to 0; the i loop is guarded in the same way.
							if(k == sidEnd) break;
						}
						if(i == pidEnd) break;
					}

					((ExDownloadFunctionImpl)(object)synthesisObject).SetDownloadPermitTbl(permitTbl);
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


		/// <summary>
		/// エラーコードを返します
		/// </summary>
		/// <param name="errorCode">エラーコード。0x????</param>
		/// <returns>エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Example: 2562 becomes 2562 + 0x19F10000 = 0x19F10A02.
			return errorCode + 0x18000000 + 0x01F10000;
		}

		/// <summary>
		/// エラーコードをセットします
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError =  GetLastError(errorCode);
		}

	}
}
