/*
 * Builds a CmdViewDataManager2 on the data manager named by the dataman attribute and registers it
 * in the document under keyname. It then leaves the rest of the element to the base view data
 * manager parser. Both attributes are required, and SetDocument must run first.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// ビューデータマネージャV2の構築の代行を行うクラスです.
    /// </summary>
    public class IoViewDataManagerV2ParserImpl
		: IoMonitorTestViewDataManagerBaseParserImpl
		, IDocumentSetter
    {
		/// <summary>
		/// ドキュメントです.
		/// </summary>
		protected IDocument doc;

        /// <summary>
        /// コンストラクタです.
        /// </summary>
        public IoViewDataManagerV2ParserImpl()
        {
        }

		/// <summary>
		/// ドキュメントを設定します.
		/// </summary>
		/// <param name="doc">IDocument</param>
		public void SetDocument( IDocument doc )
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

        /// <summary>
        /// ビューデータマネージャの構築を行います.
        /// </summary>
        /// <param name="element">viewDataManagerタグにあたるエレメント<br>
        /// must属性[key]を取り出す</param>
        /// <returns>true：成功、 false：失敗</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

			string keyname = element.GetAttribute( "keyname" );
			string commDataKeyname = element.GetAttribute( "dataman" );
			if( keyname.Equals("") || commDataKeyname.Equals("") )
			{
				SetLastError(290);
				return false;
			}
			// The looked-up object is kept in the inherited dataMan field, where the base parser
			// can use it.
			dataMan = (CmdDataManagerImpl) doc.GetProperty( commDataKeyname );

            // ビューデータマネージャの生成
            vdataMan = new CmdViewDataManager2(dataMan);

            // ビューデータマネージャをプロパティに格納します.
            bool ret = doc.SetProperty(keyname, vdataMan);
            // Registration happens before base.Parse so the manager is already in the document
            // while the rest is built. If the document refuses it, the document's own code is
            // returned.
            if (!ret)
            {
				lastError = doc.LastError;
                return ret;
            }

			// 操作環境コースを作る前に、このViewDataManagerを作成を完了させます.
			util = new VT1ParserUtil( doc );

			// その他の共通のViewデータマネージャの構築をまかせます.
			ret = base.Parse( element );

            return ret;
        }

		private int GetLastError( int errorCode)
		{
			// For 290 this gives 0x1AD70122.
			return ( errorCode + 0x18000000 + 0x02D70000 );
		}

		private void SetLastError( int errorCode)
		{
			lastError = GetLastError( errorCode);
		}
    }
}
