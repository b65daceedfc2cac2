/*
 * Builds a ConfigLogicImpl from an XML element, fetching the ProtocolManager property for it. The
 * constructor registers a handler for commandlist elements. Parse runs the inherited parse step
 * and then checks that the built logic has its progress dialog. ParseCommandList splits the
 * commandkeys attribute into keys and passes them to AddCommandkey.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// コンフィグレーションロジックの解析クラス
	/// </summary>
	public class ConfigLogicParserImpl : VT1ParserImpl
	{
		public ConfigLogicParserImpl()
		{
			parseElementTable.Add( "commandlist", new ParseElement( ParseCommandList ) );
		}
		/// <summary>
		/// 要素の解析処理を行います。
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>
		/// true:正常
		/// false:異常(エラーコードはLastErrorに設定)
		/// </returns>
		public override bool Parse( XmlElement element )
		{
			lastError = 0;
			IProtocolManager	protocolMan	= (IProtocolManager)gm.GetProperty( "ProtocolManager" );
			synthesisObject	= new ConfigLogicImpl( protocolMan );
			util = new VT1ParserUtil( gm );
			bool	ret = base.Parse( element );
			if ( ret )
			{	// ロジックチェック
				ret = ((IAddLogic)this.synthesisObject).CheckSetLogic();
				if ( ! ret )
				{
					// The error code is taken from the built logic object, so it carries that
					// class's offset, not this parser's.
					lastError = ((ILastError)(IAddLogic)this.synthesisObject).LastError;
				}
			}
			return ret;
		}
		/// <summary>
		/// 合成オブジェクトを返します。
		/// </summary>
		/// <returns>合成オブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
		/// <summary>
		/// コマンドリスト要素を解析します。
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>
		/// true:正常
		/// false:異常(エラーコードはLastErrorに設定)
		/// </returns>
		protected virtual bool ParseCommandList( XmlElement element )
		{
			// A missing or empty commandkeys attribute fails with code 290 before any splitting is
			// done.
			if ( element.GetAttribute( "commandkeys" ).Equals( "" ) )
			{
				this.SetLastError( 290 );
				return false;
			}
			string[]	keys	= util.MakeSeparatorArryAsString( element, "commandkeys" );
			if ( util.LastError != 0 )
			{
				lastError = util.LastError;
				return false;
			}
			// If synthesisObject is null or not a ConfigLogicImpl, the resulting exception is
			// caught and becomes code 864.
			try
			{
				bool	ret	= ((ConfigLogicImpl)this.synthesisObject).AddCommandkey( keys );
				if ( ! ret )
				{
					lastError = ((ConfigLogicImpl)this.synthesisObject).LastError;
				}
				return ret;
			}
			catch
			{
				this.SetLastError( 864 );
				return false;
			}
		}
		private int GetLastError( int errorCode )
		{
			// For example, 290 becomes 290 + 402653184 + 21364736 = 424018210.
			return errorCode + 402653184 + 21364736;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
