/// <summary>VAコード(バージョン) 1.0.7</summary>
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ドライバ読込みスーパーロジックパーサーのクラス
	/// </summary>
	public class DriverReadSuperLogicParserImpl: ParserImpl,IDocumentSetter
	{
		#region フィールド
		protected	IDocument				doc;
		protected	DriverReadSuperLogic	driverRdSuperLgc;
		#endregion

		#region コンストラクタ
		public DriverReadSuperLogicParserImpl()
		{
			// Registers the handlers for child elements named "loadlogic" and "data" in the base
			// class's parseElementTable.
			parseElementTable.Add("loadlogic",new ParseElement(ParseLoadLogic));
			parseElementTable.Add("data",new ParseElement(ParseData));
		}
		#endregion

		#region パブリック関数
		/// <summary>
		/// ドキュメントをセットする
		/// </summary>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// Parse reads doc, so this has to be called first.
			xmlRootPath = doc.XmlRootPath;		//基底クラスに設定する
		}

		/// <summary>
		/// 解析する
		/// </summary>
		/// <returns></returns>
		public override bool Parse(System.Xml.XmlElement element)
		{
			//キー名　チェック属性なし

			if(element.GetAttribute("keyname").Equals(""))
			{
				// keyname is checked before lastError is reset, so this path leaves 290 as
				// 0x183D0122.
				SetLastError(290);
				return false;
			}
	
			// Every later path either leaves this 0 or sets its own code.
			lastError=0;

			//プロトコルマネージャを取り出す
			IProtocolManager protMan=(IProtocolManager)doc.GetProperty("ProtocolManager");


			//解析後に合成するオブジェクトを先に作る
			driverRdSuperLgc=  new DriverReadSuperLogic(protMan);

			//ツール群の作成
			util = new ParserUtil(doc);

			//ロジックのパースをする
			return base.Parse(element);
		}

		/// <summary>
		/// 解析した結果を返す
		/// 
		/// 1.親クラスの取り出し
		/// 2.初期値の設定
		/// 3.返す
		/// </summary>
		/// <returns></returns>
		public override	object GetParseSynsesisObject()
		{
			// Returns the logic built by the last Parse, filled by the loadlogic and data
			// handlers.
			return driverRdSuperLgc;
		}
		#endregion

		#region プロテクト
		/// <summary>
		/// ロジックを解析する
		/// </summary>		
		protected virtual bool ParseLoadLogic(System.Xml.XmlElement element) 
		{
			string assemblyName=element.GetAttribute("logicassembly");          //アセンブリ名
			string logicClass=element.GetAttribute("logicclass");               //クラス名

			// Creates the nested parser named by logicassembly and logicclass; it has to implement
			// IDocumentSetter, IParser and ILastError for the casts below.
			object logObj=AssemblyManager.GetInstance().CreateInstance(assemblyName,logicClass);

			//パーサーの作成
			((IDocumentSetter)logObj).SetDocument(doc);			//ドキュメント
			// The same element goes to the nested parser; on success its result is stored in
			// driverRdSuperLgc under this element's keyname, which picks the field through LgcTbl.
			if( !((IParser)logObj).Parse(element) ) 
			{
				// The nested parser's error code is passed up unchanged.
				lastError = ((ILastError)(IParser)logObj).LastError;
				return false;
			}
			//解析した結果の作成
			object o= ((IParser)logObj).GetParseSynsesisObject();

			//LogicTableに登録
			driverRdSuperLgc.AddLogic(element.GetAttribute("keyname"),o);
			return true;
		}
		/// <summary>
		/// レンジを解析する
		/// </summary>		
		protected virtual bool ParseData(System.Xml.XmlElement element)
		{
			// A missing or empty range attribute fails with 290 (0x183D0122).
			string range = element.GetAttribute("range");        //レンジ

			if(range.Equals("")) 
			{
				SetLastError(290);
				return false;
			}
			else
			{
				try
				{
					// Convert.ToInt32 throws on text such as "abc", "0x10" or a value beyond
					// Int32, and the catch turns that into 864 (0x183D0360); "128" sets range 128.
					int r =Convert.ToInt32(range);
					driverRdSuperLgc.SetRange(r);
					return true;
				}
				catch
				{
					SetLastError(864);
					return false;
				}
			}
		}
		private int GetLastError(int errorCode)
		{
			// For example 864 (0x360) becomes 0x183D0360.
			return errorCode + 0x18000000 + 0x3D0000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
