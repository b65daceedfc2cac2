/*
 * Turns one XML element into a configured DecimalPlacesMultiLogic, whose ReadDecimalPlaces later
 * sends every registered key in a single WriteMulti call. Parse creates a new logic object on the
 * document's "ProtocolManager" property and then runs the base parse. The "generalcommand" handler
 * appends each element's key and lets VT1ParserUtil parse the rest of the command. Because Parse
 * reads doc, SetDocument must be called first. The filled-in object is handed out by
 * GetParseSynsesisObject.
 */
using System;
using System.Xml;

using MEXE02CommonLib;
using VT1Lib;

namespace VT1Lib
{
	/// <summary>
	/// decimalplacesmultiパーサクラス
	/// </summary>
	public class DecimalPlacesMultiLogicParserImpl : ParserImpl, IDocumentSetter
	{
		#region コンストラクタ、メソッドなど

		/// <summary>小数点桁数処理</summary>
		protected DecimalPlacesMultiLogic decimalPlacesMultiLgc;
		/// <summary>MX2ドキュメント</summary>
		protected IDocument doc;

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
		/// コンストラクタ
		/// </summary>
		public DecimalPlacesMultiLogicParserImpl()
		{
			parseElementTable.Add("generalcommand", new ParseElement(ParseGeneralCommand));
		}

		/// <summary>
		/// パース処理を行う
		/// </summary>
		/// <param name="element">XMLエレメント</param>
		/// <returns>パースの結果</returns>
		public override bool Parse(System.Xml.XmlElement element)
		{
			lastError = 0;
			IProtocolManager protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
			// A fresh instance per Parse starts with an empty key list, so repeated parses do not
			// pile up keys.
			decimalPlacesMultiLgc = new DecimalPlacesMultiLogic(protMan);
			util = new ParserUtil(doc);
			return base.Parse(element);
		}
		
		/// <summary>
		/// パース処理実行後に、パース内容を実現するオブジェクトを返す
		/// </summary>
		/// <returns></returns>
		public override object GetParseSynsesisObject()
		{
			return this.decimalPlacesMultiLgc;
		}

		/// <summary>
		/// 汎用コマンドをパースする
		/// </summary>
		/// <param name="element">XMLエレメント</param>
		/// <returns>パースの結果</returns>
		protected virtual bool ParseGeneralCommand(XmlElement element)
		{
			try
			{
				string cmdKey = element.GetAttribute("commandky");
				// A missing attribute also reads as "", so both cases stop with code 290 before
				// any key is stored.
				if (cmdKey.Equals(""))
				{
					SetLastError(290);
					return false;
				}
				// Registration comes before the helper call, so a command that later fails to
				// parse still leaves its key in the list.
				decimalPlacesMultiLgc.SetCmdKey(cmdKey);

				IProtocolManager protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
				VT1ParserUtil newUtil = new VT1ParserUtil(doc);
				bool retb = newUtil.ParseGeneralCommand(element, protMan);
				if (!retb)
				{
					// A helper failure keeps the helper's own code rather than an offset code from
					// this class.
					lastError = newUtil.LastError;
				}
				return retb;
			}
			catch
			{
				// Every exception in the try block collapses to code 290.
				SetLastError(290);
				return false;
			}
		}

		/// <summary>
		/// 最終エラー取得
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError(int errorCode){ 
			return errorCode + 402653184 + 12845056;
		}
		
		/// <summary>
		/// 最終エラー設定
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode){ 
			lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
