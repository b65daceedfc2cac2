using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// AccessKeyFunctionImplをxml定義から生成するクラス
	/// <FUNCTION
	///	key="DEF_ACKYFNCIMP"
	///	clsname="VT1Lib.AccessKeyFunctionParserImpl"
	///	keyname="AKF510"
	///	dataman="DM510"
	/// </FUNCTION>
	/// プロパティ
	///	keyname:機能名
	///	dataman:DataManagerImplの名前
	/// </summary>
	public class AccessKeyFunctionParserImpl : Parser2Impl ,IDocumentSetter
	{
		/// <summary>
		/// AckyFuncImplコンストラクタ
		/// </summary>
		public AccessKeyFunctionParserImpl()
		{
		}
		/// <summary>
		/// document登録
		/// </summary>
		/// <param name="doc">IDocument</param>
		public void SetDocument( IDocument doc )
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		/// <summary>
		/// パース処理
		/// </summary>
		/// <param name="element">XmlElement</param>
		/// <returns>成功ならtrue</returns>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			// GetAttribute returns an empty string for a missing attribute, so absent and empty
			// are treated alike.
			string keyname = element.GetAttribute("keyname");
			string datamanName = element.GetAttribute("dataman");
			if (keyname.Equals("") || datamanName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			//get Device
			CmdDataManagerImpl dataman = (CmdDataManagerImpl)doc.GetProperty(datamanName);

			//create object
			synthesisObject = new AccessKeyFunctionImpl( dataman );
			//call method of Parser2Impl
			util = new ParserUtil(doc);
			// The base parse registers child logic objects through IAddLogic, so the object must
			// exist before this call.
			bool bret = base.Parse( element );

			if( bret )
			{
				// Parsing only succeeds once a code logic has actually been registered.
				bret = ((IAddLogic)synthesisObject).CheckSetLogic();
				if( !bret )
				{
					lastError = ((IFunction)synthesisObject).LastError;
				}
			}
			return bret;
		}
		/// <summary>
		/// パース合成クラス戻し
		/// </summary>
		/// <returns>合成クラスのobject</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		private int	GetLastError( int errorCode )
		{
			// The offset differs from the function class so parser errors can be told apart.
			return  errorCode + 402653184 + 26083328;
		}


		private void	SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}

		/// <summary>
		/// Documentクラス
		/// </summary>
		protected IDocument		 doc;
	}
}
