/// <summary>VAコード(バージョン) 1.0.7</summary>
using System;
using System.Xml;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ドライバ下→上書込みのパーサークラス
	/// </summary>
	public class DriverWriteFunctionParserImpl: Parser2Impl,IDocumentSetter
	{
		#region フィールド
		protected IDocument doc;
		#endregion
		
		#region コンストラクタ
		public DriverWriteFunctionParserImpl()
		{
		}
		#endregion

		#region パブリック関数
		/// <summary>
		/// ドキュメントをセットする
		/// </summary>
		/// <returns></returns>
		public void SetDocument(IDocument doc)
		{
			// Parse reads doc, so this has to be called first.
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;		//基底クラスに設定する
		}
		/// <summary>
		/// 解析する
		/// </summary>
		/// <returns></returns>
		public override bool Parse(System.Xml.XmlElement element) 
		{
			lastError = 0;

			// Only a loadfunc element is accepted; any other name fails with 289 (0x183F0121).
			if(element.Name != "loadfunc") 
			{
				SetLastError(289);
				return false;
			}

			//属性の読込み

			//dataman属性
			string cmdDataManName = element.GetAttribute("dataman");			//コマンドデータマネージャ名

			//オフラインビューマネージャ属性
			util =new ParserUtil(doc);
			// util is created before the attribute checks because the list of view manager names
			// is read through it; a null list counts as a missing attribute below.
			ArrayList  offVManNameList = util.MakeSeparatorArryAsArrayList(element,"offviewmans");

			//オンラインビューマネージャ属性
			string onVManName = element.GetAttribute("onviewman");             //接続中ビューマネージャ名

			//パートの属性をチェックする
			if(cmdDataManName.Equals("") ||offVManNameList==null ||onVManName.Equals(""))
			{
				// dataman, offviewmans and onviewman are all required; any missing one fails with
				// 290 (0x183F0122).
				SetLastError(290);
				return false;
			}

			//コマンドデータマネージャの取り出し
			CmdDataManagerImpl cmdDataMan=(CmdDataManagerImpl)( doc.GetProperty(cmdDataManName));

			//解析後に合成するオブジェクトを先に作る
			synthesisObject = new DriverWriteFunctionImpl(cmdDataMan);

			//解析後に合成するオブジェクトをに必要なものをセットする
			((DriverWriteFunctionImpl)synthesisObject).SetDocument(doc);
			((DriverWriteFunctionImpl)synthesisObject).SetViewManager(offVManNameList,onVManName);

			//親の解析
			//属性は、パーサーごとに解析
			bool r = base.Parse(element);		//引数のオブジェクトへの参照を基底クラスへメンバーに代入

			// The document and view manager names are already set before base.Parse; CheckSetLogic
			// then only confirms that a super logic was added, and its failure code is copied
			// here.
			if(r == true ) 
			{
				r = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();	//ドキュメントの割り当て,マネージャの割り当て,必要変数の割り当て,ロジックなどの割り当て
				if(r==false)
					lastError = ((ILastError)(IFunction)synthesisObject).LastError;
			}
			return r;
		}
		/// <summary>
		/// 解析した結果を返す
		/// 1.親クラスの取り出し
		/// 2.初期値の設定
		/// 3.返す
		/// </summary>
		/// <returns></returns>
		public override object GetParseSynsesisObject() 
		{
			return synthesisObject;
		}
		#endregion

		#region プライベート
		private int GetLastError(int errorCode)
		{
			// For example 290 (0x122) becomes 0x183F0122.
			return errorCode + 0x18000000 + 0x3F0000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
