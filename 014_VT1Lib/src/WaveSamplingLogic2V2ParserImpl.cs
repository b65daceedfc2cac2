/*
 * Builds a WaveSamplingLogic2V2 from XML. Parse validates keyname and waittimer, takes the
 * ProtocolManager from gm and stores the new logic in synthesisObject before handing the element
 * to base.Parse. The constructor maps the versioncontrol element name to ParseVersionControl,
 * which registers that same object with a named VersionControl and copies its protocol version; a
 * value of "V1" makes the logic fall back to the inherited V1 sampling.
 */
using	System;
using	System.Windows.Forms;
using	MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// WaveSamplingLogic2V2Obj Parser implement class
	/// </summary>
	public class WaveSamplingLogic2V2ParserImpl:VT1ParserImpl
	{
		public WaveSamplingLogic2V2ParserImpl()
		{
			parseElementTable.Add( "versioncontrol", new ParseElement(ParseVersionControl) );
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
				// If an attribute is empty, the method returns 290 before anything is created. A
				// non-numeric waittimer, or a ProtocolManager property of the wrong type, throws
				// and becomes 2562.
				int waitTimer = System.Convert.ToInt32(waitTimerStr);
				IProtocolManager protMan = (IProtocolManager)gm.GetProperty( "ProtocolManager" );
				synthesisObject = new WaveSamplingLogic2V2( protMan, waitTimer );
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

				// This acts on the object that Parse stored, so Parse must run first. A name with
				// no matching property gives a null verCtrl, the next call throws, and the catch
				// reports 290.
				VersionControl verCtrl = (VersionControl)gm.GetProperty( verCtrlName );
				bool ret = verCtrl.AddProtocolVersionControl( (IProtocolVersion)synthesisObject );
				if( !ret )
				{
					// On a failed registration the error is taken from the logic's own LastError,
					// but the version is still copied and ret is returned.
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
		/// ドキュメントエラーコードからライブラリの最終エラーへ変換します。
		/// </summary>
		/// <param name="errorCode">ドキュメントのエラーコード</param>
		private int GetLastError( int errorCode )
		{
			return errorCode + (int)ErrorMessageManager.ID.CmdList + (int)ErrorMessageManager.AccessPoint.WaveSamplingLogic2V2Parser;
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
