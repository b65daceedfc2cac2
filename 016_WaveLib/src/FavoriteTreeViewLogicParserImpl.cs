/*
 * Builds a FavoriteTreeViewLogicImpl from XML. Parse requires the keyname and viewdata attributes
 * and takes the system name and registry type name from the document's system object. It looks up
 * the view data manager named by viewdata and passes all three to the new logic object before
 * Parser2Impl.Parse reads the element. keyname is only checked for being present, since the
 * registry key comes from the system object.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// FavoriteTreeViewLogicImpl　用のパーサー
	/// </summary>
	public class FavoriteTreeViewLogicParserImpl : Parser2Impl ,IDocumentSetter
	{
		#region メンバ
		protected IDocument doc = null;
		protected WaveFavoriteDialogViewDataManagerImpl vdataMan = null;
		protected string registryKey = "";
		#endregion
		#region public

		public FavoriteTreeViewLogicParserImpl()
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
			// RegTypeName becomes the key that the logic object passes to
			// FavoriteManager.GetPathTable when it builds the tree.
			string regKeyName  = doc.GetSystem().RegTypeName;
			vdataMan = (WaveFavoriteDialogViewDataManagerImpl)doc.GetProperty(viewDataName);

			//親クラスのProperty作る

			synthesisObject = new FavoriteTreeViewLogicImpl(vdataMan ,systemName ,regKeyName); //定義
			util = new ParserUtil(doc);

			// The base parse result is returned without a CheckSetLogic step.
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
