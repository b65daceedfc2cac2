/*
 * Builds a FavoriteListViewLogicImpl from XML. Parse requires both the keyname and viewdata
 * attributes. It looks up the WaveFavoriteDialogViewDataManagerImpl named by viewdata in the
 * document and gives it to the new logic object, then leaves the rest to Parser2Impl.Parse.
 * keyname is only checked for being present.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// FavoriteListViewLogicImpl　用のパーサー
	/// </summary>
	public class FavoriteListViewLogicParserImpl : Parser2Impl ,IDocumentSetter
	{
		#region メンバ
		protected IDocument doc = null;
		protected WaveFavoriteDialogViewDataManagerImpl vdataMan = null;
		protected string registryKey = "";
		#endregion
		#region public

		public FavoriteListViewLogicParserImpl()
		{
		}

		#region IDocumentSetter メンバ

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		#endregion

		#region IParse メンバ

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			string dataKeyName = element.GetAttribute("keyname");
			string viewDataName = element.GetAttribute("viewdata");

			// If either attribute is empty, the result is 0x10000000 + 0xAB0000 + 290 =
			// 0x10AB0122.
			if(dataKeyName.Equals("") || viewDataName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			
			//初期化オブジェクトをセット
			string systemName  = doc.GetSystem().SystemName;
			// The view data manager is also kept in the vdataMan field. A property of another
			// non-null type makes the cast throw.
			vdataMan = (WaveFavoriteDialogViewDataManagerImpl)doc.GetProperty(viewDataName);

			//親クラスのProperty作る

			synthesisObject = new FavoriteListViewLogicImpl(vdataMan); //定義
			util = new ParserUtil(doc);

			// The base parse result is returned as is; no further check is made on the logic
			// object.
			return base.Parse(element); //親で読み込む
		}
		
		//パースして作ったオブジェクトを返す
		public override object GetParseSynsesisObject()
		{
			// Returns the object from the latest Parse call that passed the attribute check.
			return synthesisObject;
		}

		#endregion
		
		#endregion

		#region protected

		#endregion
		#region LastError
		/// <summary>
		/// 自分のライブラリ上で発生した場合のエラーコードを作って返す
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0xAB0000;
		}

		/// <summary>
		/// 自分のライブラリ上で発生した場合のエラーコードを作り、lastError の保存を行う
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion

	}
}
