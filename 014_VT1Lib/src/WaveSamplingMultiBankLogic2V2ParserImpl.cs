/*
 * Builds a WaveSamplingMultiBankLogic2V2Impl from XML. Parse checks keyname and waittimer, creates
 * the logic with gm's ProtocolManager and passes the element on to base.Parse. The constructor
 * maps the versioncontrol and axisname element names to ParseVersionControl and ParseAxisName.
 * Both handlers act on the object Parse stored in synthesisObject, so they depend on it being
 * created first.
 */
using	System;
using	System.Windows.Forms;
using	MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// WaveSamplingMultiBankLogic2V2Obj Parser implement class
	/// </summary>
	public class WaveSamplingMultiBankLogic2V2ParserImpl:VT1ParserImpl
	{
		public WaveSamplingMultiBankLogic2V2ParserImpl()
		{
			parseElementTable.Add( "versioncontrol", new ParseElement(ParseVersionControl) );
			parseElementTable.Add( "axisname", new ParseElement(ParseAxisName) );
		}

		public override bool Parse( System.Xml.XmlElement element )
		{
			try
			{
				// キー項目
				string keyname = element.GetAttribute( "keyname" );
				// 監視ポーリングのウエイトタイマの項目
				string waitTimerStr = element.GetAttribute( "waittimer" );
				if ( keyname.Equals("") || waitTimerStr.Equals(""))
				{
					SetLastError( 290 );
					return false;
				}

				lastError = 0;
				// An empty attribute gives 290. A non-numeric waittimer, or a ProtocolManager
				// property that is not an IProtocolManager, throws and is stored as 2562.
				int waitTimer = System.Convert.ToInt32(waitTimerStr);
				IProtocolManager protMan = (IProtocolManager)gm.GetProperty( "ProtocolManager" );
				synthesisObject = new WaveSamplingMultiBankLogic2V2Impl( protMan, waitTimer );
				util = new VT1ParserUtil( gm );
				return base.Parse ( element );
			}
			catch
			{
				SetLastError( 2562 );
				return false;
			}
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		/// <summary>
		/// 解析化されたビルダーへバージョンチェックロジックを登録する
		/// </summary>
		/// <param name="element">Xmlデータ</param>
		/// <returns>成功したとき<c>true</c></returns>
		protected virtual bool ParseVersionControl( System.Xml.XmlElement element )
		{
			try
			{
				// バージョンチェックロジックオブジェクト
				string verCtrlName = element.GetAttribute( "name" );
				if ( verCtrlName.Equals(""))
				{
					SetLastError( 290 );
					return false;
				}

				// An empty name gives 290. A lookup that yields null or a non-VersionControl also
				// throws into the catch and gives 290. The copied version turns on the V1 fallback
				// when it equals "V1".
				VersionControl verCtrl = (VersionControl)gm.GetProperty( verCtrlName );
				bool ret = verCtrl.AddProtocolVersionControl( (IProtocolVersion)synthesisObject );
				if( !ret )
				{
					lastError = ((IProtocolVersion)synthesisObject).LastError;
				}
				((IProtocolVersion)synthesisObject).ProtocolVersion = verCtrl.ProtocolVersion;
				return ret;
			}
			catch
			{
				SetLastError( 290 );
				return false;
			}
		}

		/// <summary>
		/// 解析化されたビルダーへ軸名を登録する
		/// </summary>
		/// <param name="element">Xmlデータ</param>
		/// <returns>成功したとき<c>true</c></returns>
		protected virtual bool ParseAxisName( System.Xml.XmlElement element )
		{
			try
			{
				// 軸名
				string name = element.GetAttribute( "name" );
				// The name becomes the prefix of every commandTable lookup; "Y" turns the start
				// command key into "YWaveContStart". An empty name gives 290.
				if ( name.Equals(""))
				{
					SetLastError( 290 );
					return false;
				}
				((WaveSamplingMultiBankLogic2V2Impl)synthesisObject).SetAxisName( name );
			}
			catch
			{
				// Reached when synthesisObject is not a WaveSamplingMultiBankLogic2V2Impl and the
				// cast throws.
				SetLastError( 864 );
				return false;
			}
			return true;
		}

		/// <summary>
		/// ドキュメントエラーコードからライブラリの最終エラーへ変換します。
		/// </summary>
		/// <param name="errorCode">ドキュメントのエラーコード</param>
		private int GetLastError( int errorCode )
		{
			return errorCode + (int)ErrorMessageManager.ID.CmdList + (int)ErrorMessageManager.AccessPoint.WaveSamplingMultiBankLogic2V2Parser;
		}

		/// <summary>
		/// ドキュメントエラーコードからライブラリの最終エラーへ変換して格納する。
		/// </summary>
		/// <param name="errorCode">ドキュメントのエラーコード</param>
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
