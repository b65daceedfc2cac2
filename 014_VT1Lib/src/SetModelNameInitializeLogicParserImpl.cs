/*
 * Parses a setmodelnameinitializelogic element into a TextPropatyInitializeLogicImpl and registers
 * it with a command view data manager under the keyname attribute. Parse takes the system name
 * from the document, so SetDocument must run first. No child handlers are registered and the base
 * parser is not called, so nested content is not read. The created object is kept as the synthesis
 * result.
 */
using System;
using System.Xml;
using System.Reflection;

namespace VT1Lib
{
	/// <summary>
	/// SetModelNameInitializeLogicタグの解析メソッドを持つクラスです。<br/>
	/// SetModelNameInitializeLogicタグのパース処理を行うクラスです。 <br/>
	/// タグの構造は下記をご確認ください。<br/>
	/// 
	/// <pre>
	/// タグの構造例
	/// ----------------------
	/// &lt;setmodelnameinitializeLOGIC initlogicdefine="ビューコントローラ名"
	///     vdataman="プロパティ名"&gt;
	/// &lt;/setmodelnameinitializelogic&gt;
	/// ----------------------
	/// 
	/// @book documentdef.cls
	/// </pre>
	/// </summary>
	public class SetModelNameInitializeLogicParserImpl : MEXE02CommonLib.Parser2Impl , MEXE02CommonLib.IDocumentSetter
	{

		// ドキュメントデータへのアクセスを提供するインタフェース
		protected MEXE02CommonLib.IDocument doc;

		#region コンストラクタ
		/// <summary>
		/// デフォルトコンストラクタです
		/// </summary>
		public SetModelNameInitializeLogicParserImpl()
		{
			//modelnameを渡すメソッドは下位に持たないため登録不要
		}

		#endregion

		#region メソッド

		/// <summary>
		/// ドキュメントデータへのアクセスを提供するインタフェースを利用する準備ができたときに、
		/// ドキュメントマネージャーが自動的に呼び出すメソッドです。
		/// SetModelNameInitializeLogicタグから取得したドキュメントデータを保持するオブジェクトを外部から取得するメソッドです。<br/>
		/// @book iconview.cls
		/// </summary>
		/// <param name="doc">
		/// ドキュメントデータへのアクセスを提供するインタフェース
		/// </param>
		public virtual void SetDocument(MEXE02CommonLib.IDocument doc)
		{
		
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;	
		}

		/// <summary>
		/// 解析対象のXML要素を受け取り、textPropInitializeタグのデータを解析し、
		/// 作成したオブジェクトを返すメソッドです。<br/>
		/// 親である、DocumentManager内からシステム情報を取得し、システム情報があれば、テキストプロパティの初期化メソッドを保持するオブジェクト
		/// （＝TextPropatyInitializeLogicImpl）をコンテナに登録し、登録情報を持つオブジェクトをsynthesisObjectに格納します。
		/// textPropInitializeタグの属性を持つだけのタグなので、タグ内のパースメソッドは呼び出しません。
		/// </summary>
		/// <param name="element">
		/// 解析対象を含む XMLElement 要素
		/// </param>
		/// <returns>
		/// true: 解析結果正常<br/>
		/// false: 解析結果異常
		///</returns>
		public override bool Parse(XmlElement element)
		{
			string logicName = element.GetAttribute("keyname");
			string cmdViewDataManName = element.GetAttribute("vdataman");
			// Only keyname and vdataman are read, and both must be non-empty.
			if (logicName.Equals("") || cmdViewDataManName.Equals(""))
			{
				SetLastError((int)MEXE02CommonLib.LOCALERRORS.PSR_ATTRIBUTE_FEW);
				return false;
			}
            CmdViewDataManager cmdViewDataMan
                = (CmdViewDataManager)doc.GetProperty(cmdViewDataManName);

			// The system name from the document's current system is the only value the logic
			// object is built with.
			string sysName = doc.GetSystem().SystemName;

			// synthesisObject is set before registration, so GetParseSynsesisObject returns it
			// even when AddInitializeLogic refuses it.
			synthesisObject = new TextPropatyInitializeLogicImpl(sysName);
			bool bRet = cmdViewDataMan.AddInitializeLogic(logicName, (TextPropatyInitializeLogicImpl) synthesisObject);

			if (bRet == false)
			{
				// On refusal the manager's own LastError is copied as is, without this class's
				// offset.
				lastError = cmdViewDataMan.LastError;
				return false;
			}

			return bRet;
		}

		/// <summary>
		/// textPropInitializeタグのデータを解析して、実際に処理を行う関数である、
		/// TextPropatyInitializeLogicImplオブジェクトを返します。<br/>
		/// @book iconview.cls
		/// </summary>
		/// <returns>textPropInitializeタグのデータを解析して、実際に処理を行う関数の
		/// 実体であるTextPropatyInitializeLogicImplオブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

		#endregion

		#region プロパティ

		#endregion		

		private int GetLastError(int errorCode)
		{
			// Local codes are offset the same way as in the other parsers, with a second offset
			// specific to this class.
			return errorCode + 402653184 + 65077248;
		}
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
