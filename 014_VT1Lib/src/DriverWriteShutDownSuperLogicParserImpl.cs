/// <summary>VAコード(バージョン) 1.0.4</summary>
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ドライバ書込みシャットダウンスーパーロジックパーサークラス
	/// </summary>
	public class DriverWriteShutDownSuperLogicParserImpl :Parser2Impl,IDocumentSetter
	{
		#region フィールド
		protected IDocument doc;
		#endregion
		
		#region コンストラクタ
		public DriverWriteShutDownSuperLogicParserImpl()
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
			this.doc = doc;
			// Parse reads doc, so this has to be called first.
			xmlRootPath = doc.XmlRootPath;		//基底クラスに設定する
		}

		/// <summary>
		/// 解析する
		/// </summary>
		public override bool Parse(System.Xml.XmlElement element) 
		{

			// keyname is checked before lastError is reset; a missing or empty keyname fails with
			// 290, stored as 0x19330122.
			if(element.GetAttribute("keyname").Equals(""))
			{
				SetLastError(290);
				return false;
			}
	
			// Every later path either leaves this 0 or sets its own code.
			lastError = 0;

			//プロトコルマネージャを取り出す
			IProtocolManager protMan=(IProtocolManager)doc.GetProperty("ProtocolManager");

			//解析後に合成するオブジェクトを先に作る
			synthesisObject = new DriverWriteShutDownSuperLogic(protMan);


			//ツール群の作成
			util = new ParserUtil(doc);

			//親の解析
			//属性は、パーサーごとに解析
			return base.Parse(element);		//引数のオブジェクトへの参照を基底クラスへメンバーに代入
		}

		/// <summary>
		/// 解析した結果を返す
		/// 1.親クラスの取り出し
		/// 2.初期値の設定
		/// 3.返す
		/// </summary>
		public override object GetParseSynsesisObject() 
		{
			// Returns the DriverWriteShutDownSuperLogic built by the last Parse.
			return synthesisObject;
		}
		#endregion

		#region プロテクト
		/// <summary>
		/// ロジックを解析する
		/// MDM2LIBコード
		/// </summary>		
		protected override bool ParseLoadLogic(System.Xml.XmlElement element) 
		{
			string assemblyName=element.GetAttribute("logicassembly");          //アセンブリ名
			string logicClass=element.GetAttribute("logicclass");               //クラス名

			// Creates the nested parser named by logicassembly and logicclass; it has to implement
			// IDocumentSetter, IParser and ILastError for the casts below.
			object logObj=AssemblyManager.GetInstance().CreateInstance(assemblyName,logicClass);

			//パーサーの作成
			((IDocumentSetter)logObj).SetDocument(doc);		//ドキュメント
			// The same element goes to the nested parser; on success its result is added to the
			// shutdown logic under this element's keyname, which picks the field through LgcTbl.
			if(  ! ((IParser)logObj).Parse(element) ) 
			{
				// The nested parser's error code is passed up unchanged.
				lastError = ((ILastError)(IParser)logObj).LastError;
				return false;
			}
			//解析した結果の作成
			object o= ((IParser)logObj).GetParseSynsesisObject();

			//LogicTableに登録
			((DriverWriteShutDownSuperLogic)synthesisObject).AddLogic(element.GetAttribute("keyname"),o);
			return true;
		}
		/// <summary>
		/// レンジを解析する
		/// </summary>		
		protected override bool ParseData(System.Xml.XmlElement element)
		{
			// A missing or empty range fails with 290 (0x19330122).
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
					// Convert.ToInt32 throws on non-numeric or out-of-range text, and the catch
					// turns that into 864 (0x19330360); "64" sets range 64.
					int r =Convert.ToInt32(range);

					((DriverWriteShutDownSuperLogic)synthesisObject).SetRange(r);

					return true;
				}
				catch
				{
					SetLastError(864);
					return false;
				}
			}
		}
		#endregion
		private int GetLastError(int errorCode)
		{
			// 0x18000000 + 0x1330000 = 0x19330000 is added, so 290 (0x122) becomes 0x19330122.
			return errorCode + 0x18000000 + 0x1330000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}

}
