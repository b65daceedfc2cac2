/*
 * Parses a "vdataman" element into a CmdViewDataManager2 over an existing command data manager and
 * registers it in the document under keyname. Its children can register a protocol version, link
 * the manager to a version control, or build bit display logic. SetDocument must run before Parse,
 * and Parse before the handlers, because they use vdataMan, dataMan and util. "protocol" records
 * the version in both the shared protocol manager and vdataMan. "versioncontrol" links vdataMan to
 * a VersionControl from the document and copies its current protocol version.
 */
using System;
using MEXE02CommonLib;
using VTCommonLib;
using System.Xml;

namespace VT1Lib
{
	/// <summary>
	///	マスク付き可変倍率付きモニタ画面用のデータマネジャをXMLから生成するパーサーです。
	/// </summary>
	public class VariableMaskedIoMonitorViewDataManagerV2ParserImpl : VariableMaskedMonitorViewDataManagerBaseParserImpl, IDocumentSetter
	{
		/// <summary>
		/// Document set by SetDocument; the managers and the version control are looked up in it.
		/// </summary>
		protected IDocument doc;

        /// <summary>
        /// 初期化処理をします。
        /// </summary>
        public VariableMaskedIoMonitorViewDataManagerV2ParserImpl()
        {
            parseElementTable.Add("protocol", new ParseElement(ParseProtocol));				//	プロトコルバージョンの解析
			parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl)); //  バージョンコントロールの解析
			parseElementTable.Add("bitdig", new ParseElement(ParseBitDig));					//	bit表示表現
        }

        /// <summary>
        /// IDocumentインタフェースの参照を受取っています。
        /// </summary>
        /// <param name="doc">IDocumentインタフェースの参照</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;	//	パラメータで渡されたXMLファイルのルートパスを解析時に設定を行う。（親クラスと子クラス間での生成・解析・設定値の共有化に対する変更）
        }

        /// <summary>
        /// XML要素から「VariableMaskedIoMonitorViewDataManagerV2Impl」クラスを生成します。
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>[正 ]処理成功、[偽 ]処理失敗。必要なパラメータがない 。</returns>
        public override bool Parse(System.Xml.XmlElement element)
        {
			// Clears any error from an earlier element.
			lastError = 0;

            //  生成
            if (element.Name != "vdataman")
            {
                // Any element name other than vdataman is rejected before anything is created.
                SetLastError(EC_NOVDATAMAN);
                return false;
            }

            string dataManagerKeyName = element.GetAttribute("keyname");
            string commandDataManagerKeyName = element.GetAttribute("dataman");
            // keyname names the new view manager, and dataman names the existing command data
            // manager; both are required.
            if (dataManagerKeyName.Equals("") || commandDataManagerKeyName.Equals(""))
            {
                SetLastError(EC_DENIEDPARAM);
                return false;
            }

            //  ドキュメントからコマンドデータマネジャー取得
			dataMan = (CmdDataManagerImpl)doc.GetProperty(commandDataManagerKeyName);

			//  試験画面専用データマネジャのインスタンス作成
			vdataMan = new CmdViewDataManager2(dataMan);
			
            //  ドキュメントに文字列をキーとして登録
            bool result = doc.SetProperty(dataManagerKeyName, vdataMan);
            // On a failed registration, the document's error code is kept without this parser's
            // offset.
            if (result == false)
            {
				lastError = doc.LastError;
                return result;
            }

            //  ユーティリティ
            util = new VT1ParserMaskedUtil(doc);

            //  ベースクラスの処理
            result = base.Parse(element);
            return result;
        }

		/// <summary>
        /// プロトコル管理でバージョン情報を登録
        /// </summary>
		protected virtual bool  ParseProtocol(System.Xml.XmlElement element)
		{
			// <protocol version="PROT_VER_03_00_0100_07" />

			try
			{
				//  プロトコルマネージャーを取得する
				IProtocolManager protman = (IProtocolManager)doc.GetProperty("ProtocolManager");
			
				// The protocol manager is looked up under the fixed key "ProtocolManager"; the
				// same version string is then added to it and to vdataMan.
				string Protver = element.GetAttribute("version");
				//  プロトコルバージョンのチェック
				if (Protver.Equals(""))
				{
					SetLastError(EC_DENIEDPARAM);
					return false;
				}

				//  プロトコルマネージャーにプロトコルバージョン情報を登録する
				protman.AddCommandVersionTable(Protver);
            
				// 自分のクラスを初期化
				((CmdViewDataManager2)vdataMan).AddCommandVersionTable(Protver);

				//  次のタグを処理
				return base.Parse(element);
			}
			catch
			{
				// Any exception, such as one from a missing protocol manager, is reported as
				// EC_DENIEDPARAM.
				SetLastError(EC_DENIEDPARAM);
				return false;
			}
		}

		/// <summary>
		/// バージョンコントロールの解析
		/// </summary>
		/// <param name="element">バージョンコントロールのタグ情報</param>
		/// <returns>[正 ]関連付け成功。  [偽 ]パラメータ不正もしくは関連付け失敗。</returns>
		protected virtual bool ParseVersionControl(System.Xml.XmlElement element)
		{
			// <versioncontrol name="VER_COMP" />

			try
			{
				//  バージョンコントロールのキー文字列を解析
				string versionControlKeyName = element.GetAttribute("name");
				// The name attribute is the document key of the VersionControl and must be
				// non-empty.
				if (versionControlKeyName.Equals(""))
				{
					SetLastError(EC_DENIEDPARAM);
					return false;
				}

				//  バージョンコントロール取得
				VersionControl vc = (VersionControl)doc.GetProperty(versionControlKeyName);

				//  取得した物を関連付け
				bool result = vc.AddProtocolVersionControl((IProtocolVersion)vdataMan);
				// On failure the error code is read from vdataMan, yet vc's protocol version is
				// still copied into vdataMan below.
				if (result == false)
				{
					lastError = vdataMan.LastError;
				}

				((IProtocolVersion)vdataMan).ProtocolVersion = vc.ProtocolVersion;

				// Returns without calling base.Parse.
				return result;
			}
			catch
			{
				SetLastError(EC_DENIEDPARAM);
				return false;
			}
		}

		/// <summary>
		/// bit表示表現と桁設定の解析
		/// </summary>
		/// <param name="element">動的リードデータマネジメントを解析するXmlNode</param>
		/// <returns>[正 ]変数型情報の取得。</returns>
		protected virtual bool ParseBitDig(System.Xml.XmlElement element)
		{
			// On success the utility's object becomes synthesisObject and parsing continues
			// through base.Parse.
			if (((VT1ParserMaskedUtil)util).ParseBitDig(element, vdataMan, dataMan) == false)
			{
				lastError = util.LastError;
				return false;
			}

			synthesisObject = ((VT1ParserMaskedUtil)util).SynthesisObject;
			return base.Parse(element);
		}
		
        /// <summary>
        /// 最後のエラーコードの生成
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>最後のエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Adds LOADLOGIC_ERRORCODE and the 778 << 16 offset of this parser.
            return (errorCode + LOADLOGIC_ERRORCODE) + LP_VAR_MASK_IO_MON_VIEW_DATA_MAGER_V2;
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
	}
}
