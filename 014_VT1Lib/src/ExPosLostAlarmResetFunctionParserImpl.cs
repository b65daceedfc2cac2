/*
 * Builds an ExPosLostAlarmResetFunctionImpl from an XML element, using the data manager named by
 * its dataman attribute, and lets Parser2Impl parse the children into it. After a successful
 * parse, the function's CheckSetLogic decides the final result, so a definition whose children
 * parse but leave the function incomplete still fails. SetDocument must be called first.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ExPosLostAlarmResetFunctionImplクラスを読み込むクラスです。
	/// </summary>
	public class ExPosLostAlarmResetFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		/// <summary>
		/// IDocument型のオブジェクト
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// ExPosLostAlarmResetFunctionParserImplクラスのコンストラクタです。
		/// </summary>
		public ExPosLostAlarmResetFunctionParserImpl()
		{
		}

		/// <summary>
		/// オブジェクトを追加します。
		/// </summary>
		/// <param name="doc">オブジェクト</param>
		public void SetDocument(IDocument doc)
		{
			this.doc			= doc;
			xmlRootPath         = doc.XmlRootPath;
		}

		#region IParser メンバ
		/// <summary>
		/// 各属性の値をチェック
		/// </summary>
		/// <returns>成功時にはtrue、そうでなければfalse</returns>
		/// <param name="element">読みこんだxmlデータ配列</param>
		public override bool Parse(XmlElement element)
		{
			#region Initialize Param
			lastError = 0;
			#endregion

			#region Get Properties from DataManager
			// KeyName
			string keyname  = element.GetAttribute("keyname");
			// DataManager
			string datamanStr  = element.GetAttribute("dataman");

			// keyname is only checked for presence here. An empty keyname or dataman gives 290 +
			// (24<<24) + (236<<16) = 418119970.
			if(keyname.Equals("") || 
				datamanStr.Equals("")) {
				SetLastError(290);
				return false;
			}
			#endregion

			#region Set Arguments
			// A non-null property of another type makes this cast throw.
			CmdDataManagerImpl dataman = (CmdDataManagerImpl)doc.GetProperty(datamanStr);

			#endregion

			// GetParseSynsesisObject hands out this new function even when the later steps fail.
			synthesisObject = new ExPosLostAlarmResetFunctionImpl(dataman);
				
			util = new MEXE02CommonLib.ParserUtil(doc);
			
			// Parse start
			bool retParse = base.Parse(element);

			// ロジックのチェック
			if(retParse) {
                // Runs only when parsing succeeded, so a parse error is not overwritten by the
                // logic check's error.
                retParse = ((IFunction)synthesisObject).CheckSetLogic();
				if(retParse == false) {
					lastError = ((IFunction)synthesisObject).LastError;
				} 
			}

			return retParse;
		}


		/// <summary>
		/// 解析したオブジェクトを取得します。
		/// </summary>
		/// <returns>解析したオブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
		#endregion

		/// <summary>
		/// 最終エラーの取得
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{ return errorCode + (24<<24) + (236<<16); }

		/// <summary>
		/// 最終エラーの設定
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{ lastError = GetLastError(errorCode); }
		
	}
}
