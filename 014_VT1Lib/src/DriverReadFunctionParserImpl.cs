/// <summary>VAコード(バージョン) 1.0.10</summary>
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ドライバ上→下読込みのパーサーのクラス
	/// </summary>
	public class DriverReadFunctionParserImpl: Parser2Impl,IDocumentSetter
	{
		protected		IDocument				doc;
						
		#region コンストラクタ

		public DriverReadFunctionParserImpl()
		{
		}
		#endregion

		/// <summary>
		/// ドキュメントをセットする
		/// </summary>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// Copies the document's root path into the base parser, and Parse reads doc, so
			// SetDocument has to run before Parse.
			xmlRootPath = doc.XmlRootPath;		//基底クラスに設定する
		}

		/// <summary>
		/// 解析する
		/// </summary>
		public override bool Parse(System.Xml.XmlElement element) 
		{
			// Cleared first, so a successful parse leaves 0 and each failure path below overwrites
			// it.
			lastError =0;
			// Only a loadfunc element is accepted; any other name fails with 289, stored as 289
			// (0x121) + 0x183B0000 = 0x183B0121.
			if(element.Name != "loadfunc")
			{
				SetLastError(289);
				return false;
			}

			//１属性の読込み
			string cmdDataManName = element.GetAttribute("dataman");			//コマンドデータマネージャ名

			// GetAttribute returns an empty string when the attribute is absent, so a missing
			// dataman and an empty one both fail with 290 (0x183B0122).
			if(cmdDataManName.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			CmdDataManagerImpl cmdDataMan=(CmdDataManagerImpl)( doc.GetProperty(cmdDataManName));

			//解析後に合成するオブジェクトを先に作る
			synthesisObject = new DriverReadFunctionImpl(cmdDataMan);
				

			//ツール群の作成
			util = new ParserUtil(doc);

			//親の解析
			//属性は、パーサーごとに解析
			bool r = base.Parse(element);		//引数のオブジェクトへの参照を基底クラスへメンバーに代入

			// The function object is checked only after the base parse succeeded, and its own
			// error code is copied so the caller reads it from this parser.
			if(r == true ) 
			{
				r = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if(r==false) 
				{
					lastError = ((ILastError)(IFunction)synthesisObject).LastError;
				}
			}

			return r;
		}

		/// <summary>
		/// 解析した結果のモデルを返す
		/// 1.親クラスの取り出し
		/// 2.初期値の設定
		/// 3.返す
		/// </summary>
		public override object GetParseSynsesisObject() 
		{
			return synthesisObject;
		}

		private int GetLastError(int errorCode)
		{
			// Adds this parser's offset to a local code, for example 290 (0x122) becomes
			// 0x183B0122.
			return errorCode + 0x18000000 + 0x3B0000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
