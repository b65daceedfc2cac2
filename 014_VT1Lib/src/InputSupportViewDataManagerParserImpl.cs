/*
 * Builds an InputSupportViewDataManager from a vdataman element and registers it in the shared
 * document under the element's keyname. Parse checks the tag name and the keyname and dataman
 * attributes, and looks up the existing data manager in the document. It then creates and
 * registers the new manager, and only after that hands the element to the base parser. The
 * handlers keyed in the constructor for loadlogic, eventtofunctionkey, datadef and data fill in
 * that manager. SetDocument must run before Parse, since Parse reads doc and ParseData reads
 * xmlRootPath. Failures return false and leave a code in lastError.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// 入力サポート画面データマネージャの構築処理を代行するクラスの実装です.
	/// </summary>
	public class InputSupportViewDataManagerParserImpl
			: ParserImpl
			, IDocumentSetter
	{
		/// <summary>
		/// ドキュメントです.
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// 正常系の処理結果を表現する、入力サポートデータマネージャです.
		/// </summary>
		protected InputSupportViewDataManager vdataMan;

		/// <summary>
		/// コンストラクタです.
		/// </summary>
		public InputSupportViewDataManagerParserImpl()
		{
			// Child tags are matched to handlers by these names. Each handler writes into
			// vdataMan, so they only work after Parse has created it.
			parseElementTable.Add( "loadlogic", new ParseElement( ParseLoadLogic ) );
			parseElementTable.Add( "eventtofunctionkey", new ParseElement( ParseEventToFunctionKey ) );
			parseElementTable.Add( "datadef", new ParseElement( ParseDataDef ) );
			parseElementTable.Add( "data", new ParseElement( ParseData ) );
		}

		/// <summary>
		/// ドキュメントを設定します.
		/// </summary>
		/// <param name="doc">IDocument</param>
		public void SetDocument( IDocument doc )
		{
			this.doc = doc;
			// xmlRootPath is the folder that ParseData puts in front of each data file name.
			xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// 入力サポート画面データマネージャの構築を行います.<br>
		/// doc.SetProperty(key, value)により、viewを設定します.<br>
		/// 
		/// このメソッドの順番：<br>
		/// (1) 大本の入力サポート画面データマネージャの作成および登録<br>
		/// (2) 利用するデータマネージャの登録<br>
		/// (3) 基本的な中味の構築<br>
		/// 
		/// マネージャのタグ内の記述は、下記の順番とする<br>
		/// (1) loadlogic<br>
		/// (2) eventtofunctionkey<br>
		/// (3) datadef<br>
		/// (4) data
		/// </summary>
		/// <param name="element">マネージャのタグにあたるエレメント<br>
		/// 必須属性：keyname およびdataman</param>
		/// <returns>true：成功、 false：失敗</returns>
		/// <exception cref="System.Xml.XmlException">記述方法が間違っていて、エレメントが取れなかった</exception>
		/// <exception cref="System.NullReferenceException">データマネージャがなかった</exception>
		/// <exception cref="System.Exception">内部で予期しない動作が発生した</exception>
		public override bool Parse( XmlElement element )
		{
			if(element.Name != "vdataman")
			{
				SetLastError(289);
				return false;
			}

			// タグに指定された必須属性を取得します.
			string keyname = element.GetAttribute( "keyname" );
			string dataManKeyname = element.GetAttribute( "dataman" );
			// GetAttribute returns an empty string for a missing attribute, so absent and empty
			// values both end here with code 290.
			if( keyname.Equals("") || dataManKeyname.Equals("") )
			{
				SetLastError(290);
				return false;
			}
			// The dataman attribute is the key of an object already stored in the document. If
			// that entry is null, the parse fails with code 384.
			BasicDataManager dataMan = (BasicDataManager) doc.GetProperty( dataManKeyname );
			if(dataMan == null)
			{
				SetLastError(384);
				return false;
			}

			// 正常な場合の処理のため、作成と登録を開始します.
			vdataMan = new InputSupportViewDataManager( dataMan );
			// The manager is created and registered before the children are parsed, so the child
			// handlers can fill it in. If the document refuses the registration, the code is 362.
			if(! doc.SetProperty( keyname, vdataMan ) )
			{
				SetLastError(362);
				return false;
			}
			// util must exist before base.Parse because ParseLoadLogic hands logic creation to it.
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		/// <summary>
		/// loadlogicタグを解析します.<br>
		/// facadeタグをはじめ、service、control、lineview、pageview、buttonview、selectview、dataのそれぞれのタグを意味します.
		/// </summary>
		/// <param name="element">loadlogicタグにあたるエレメント<br>
		/// 必須属性：keyname</param>
		/// <returns>true：成功、 false：失敗</returns>
		/// <exception cref="System.Exception">内部で予期しない動作が発生した</exception>
		protected virtual bool ParseLoadLogic( XmlElement element )
		{
			string name = element.GetAttribute( "keyname" );

			if( name.Equals("") )
			{
				SetLastError(290);
				return false;
			}
			// 他のviewパーサとの共通部分を処理するUtilへのロジック作成の委譲.
			object lgc = util.LoadLogic(element);
			// On failure the error code from util is copied as it is, without going through
			// SetLastError.
			if( lgc == null )
            {
                lastError = util.LastError;
				return false;
            }

			// 作成したロジックの登録に失敗すれば、エラーです.
			if( lgc != null && !vdataMan.AddLogic( name, lgc ) )
            {
                lastError = vdataMan.LastError;
				return false;
            }
			return true;
		}

		/// <summary>
		/// EventToFunctionKeyタグを解析します.
		/// </summary>
		/// <param name="element">EventToFunctionKeyタグにあたるエレメント</param>
		/// <returns>true：成功、 false：失敗</returns>
		/// <exception cref="System.Exception">内部で予期しない動作が発生した</exception>
		protected virtual bool ParseEventToFunctionKey(XmlElement element)
		{
			try
			{
				string eventname = element.GetAttribute("eventname");
				string funcKey = element.GetAttribute("functionkey");
			
				if(eventname.Equals("") || funcKey.Equals(""))
				{
					SetLastError(290);
					return false;
				}
			
				// If the data manager returns false, that result is passed back without setting an
				// error code here.
				return vdataMan.AddEventNameToFunctionKeyNameTable(eventname, funcKey);
			}
			catch{}
			// This line is reached only when something in the try block threw, and every such
			// exception becomes code 864.
			SetLastError(864);
			return false;
		}

		/// <summary>
		/// dataDefタグを解析します.
		/// </summary>
		/// <param name="element">dataDefタグにあたるエレメント<br>
		/// 必須属性：funcname</param>
		/// <returns>true：成功、 false：失敗</returns>
		/// <exception cref="System.Exception">内部で予期しない動作が発生した</exception>
		protected virtual bool ParseDataDef( XmlElement element )
		{
			string funcname = element.GetAttribute("funcname");

			if( funcname.Equals("") )
			{
				SetLastError(290);
				return false;
			}

			// A later datadef element overwrites FuncName rather than failing.
			vdataMan.FuncName = funcname;
			return true;
		}

		/// <summary>
		/// dataタグを解析します.
		/// </summary>
		/// <param name="element">dataタグにあたるエレメント</param>
		/// <returns>true：成功、 false：失敗</returns>
		/// <exception cref="System.Exception">内部で予期しない動作が発生した</exception>
		protected virtual bool ParseData( XmlElement element )
		{
			XmlElement eleData = null;

			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, external references in the data file, such as a DTD, are not
			// fetched.
			xmlDoc.XmlResolver = null;
			// The file attribute is joined to xmlRootPath with a backslash, so root R and file
			// d.xml load R\d.xml.
			string filePath = xmlRootPath + @"\" + element.GetAttribute( "file" );
			try
			{
				xmlDoc.Load( filePath );
			}
			catch
			{
				// Any load failure, whether the file is missing or the XML is malformed, gives
				// code 288.
				SetLastError(288);
				return false;
			}

			// The root element of the file is taken as the data element.
			eleData = xmlDoc.DocumentElement;

			// LocalName ignores any namespace prefix, so only the root's local name has to be
			// data.
			if( eleData.LocalName != "data" )
			{
				SetLastError(289);
				return false;
			}

			// The loaded root goes through the same base parser and handler table as the vdataman
			// element itself.
			return base.Parse( eleData );
		}
		private int GetLastError( int errorCode)
		{
			// The code is offset by two constants. For 290 the sum is 0x1ADA0122, and that value
			// is stored in lastError.
			return ( errorCode + 0x18000000 + 0x02DA0000 );
		}

		private void SetLastError( int errorCode)
		{
			lastError = GetLastError( errorCode);
		}
	}
}
