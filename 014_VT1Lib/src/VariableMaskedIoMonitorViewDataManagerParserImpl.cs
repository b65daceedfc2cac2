/*
 * Parses a "vdataman" element into a CmdViewDataManager over an existing command data manager,
 * registers it in the document and builds display logic from its children. Along with the base
 * masked handlers, it handles "bitdig" and "notifybitdig" through VT1ParserMaskedUtil. Each
 * success leaves the built object in synthesisObject. "animman" then looks up an animation
 * manager, keeps it in animman and makes it the notification target of the current
 * synthesisObject. "animator" adds that same object to the manager under a key, so element order
 * matters. SetDocument must run before Parse, and Parse before the handlers.
 */
using System;
using MEXE02CommonLib;
using VTCommonLib;
using System.Xml;

namespace VT1Lib
{
	/// <summary>
	///	マスク付可変倍率付モニタ画面用のデータマネジャをXMLから生成するパーサーです。
	/// </summary>
	public class VariableMaskedIoMonitorViewDataManagerParserImpl : VariableMaskedMonitorViewDataManagerBaseParserImpl, IDocumentSetter
	{
		/// <summary>
		/// Document set by SetDocument; it is used to look up the command data manager and the
		/// animation manager.
		/// </summary>
		protected IDocument doc;
		/// <summary>
		/// Set by an "animman" element and kept for later "animator" elements in this parser; null
		/// until then.
		/// </summary>
		AnimationControlManagerImpl animman;

        /// <summary>
        /// 初期化処理をします。
        /// </summary>
        public VariableMaskedIoMonitorViewDataManagerParserImpl()
        {
            parseElementTable.Add("bitdig", new ParseElement(ParseBitDig));					//	bit表示表現
			parseElementTable.Add("notifybitdig", new ParseElement(ParseNotifyBitDig));		//  bit表示表現（通知系）
			parseElementTable.Add("animator", new ParseElement(ParseAnimator));				//	アニメの登録
			parseElementTable.Add("animman", new ParseElement(ParseAnimMan));				//  アニメ管理の登録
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
        /// XML要素から「VariableMaskedIoMonitorViewDataManagerImpl」クラスを生成します。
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
			vdataMan = new CmdViewDataManager(dataMan);
			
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
		/// bit表示表現と桁設定の解析
		/// </summary>
		/// <param name="element">動的リリードデータマネジメントを解析するXmlNode</param>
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
		/// bit表示表現（通知系）と桁設定の解析
		/// </summary>
		/// <param name="element">動的リードデータマネジメントを解析するXmlNode</param>
		/// <returns>[正 ]変数型情報の取得。</returns>
		protected virtual bool ParseNotifyBitDig(System.Xml.XmlElement element)
		{
			// Same flow as ParseBitDig through the utility's notify variant. Its object is the
			// kind an "animman" element can link, because that link requires an INotifySender.
			if (((VT1ParserMaskedUtil)util).ParseNotifyBitDig(element, vdataMan, dataMan) == false)
			{
				lastError = util.LastError;
				return false;
			}

			synthesisObject = ((VT1ParserMaskedUtil)util).SynthesisObject;
			return base.Parse(element);
		}

		/// <summary>
		/// アニメ管理の登録
		/// </summary>
		/// <param name="element">アニメ管理要素を含む階層要素</param>
		/// <returns>[正 ]登録しました。</returns>
		protected virtual bool ParseAnimMan(System.Xml.XmlElement element)
		{
			// <animman key="試験画面用アニメ管理"/>

			// アニメ管理を取得し、通知先として設定する
			string animationmanager = element.GetAttribute("key");
			// The key attribute names the animation manager in the document and must be non-empty.
			if (animationmanager.Equals(""))
			{
				this.SetLastError(EC_DENIEDPARAM);
				return false;
			}

			this.animman = (AnimationControlManagerImpl)this.doc.GetProperty(animationmanager);
			if (this.animman == null)
			{
				// A key with no entry in the document gives EC_NODOCUMENT.
				this.SetLastError(EC_NODOCUMENT);
				return false;
			}

			// The object built by the most recent handler must be able to send notifications, and
			// the animation manager becomes its target.
			if ((this.synthesisObject is INotifySender) == false)
			{
				SetLastError(EC_NOSYNTHESISOBJECT);
				return false;
			}
			((INotifySender)this.synthesisObject).SetTargetObject(this.animman);

			return base.Parse(element);
		}

		/// <summary>
		/// アニメの登録
		/// </summary>
		/// <param name="element">アニメ要素を含む階層要素</param>
		/// <returns>[正 ]登録しました。</returns>
		protected virtual bool ParseAnimator(System.Xml.XmlElement element)
		{
			//	読み込むファイル
			// <animator key="3全"/>

			// コントロールをAnimation管理でキーでAddする
			string animationControlkey = element.GetAttribute("key");
			// The key attribute must be non-empty.
			if (animationControlkey.Equals(""))
			{
				this.SetLastError(EC_DENIEDPARAM);
				return false;
			}

			// An "animman" element must have been handled earlier in this parser, else
			// EC_NOSYNTHESISOBJECT.
			if (this.animman == null)
			{
				this.SetLastError(EC_NOSYNTHESISOBJECT);
				return false;
			}

			// Adds the current synthesisObject under the key; a failure keeps the animation
			// manager's error code.
			bool result = this.animman.AddCommunicatorToAnimation(animationControlkey, this.synthesisObject);
			if (result == false)
			{
				this.lastError = this.animman.LastError;
				return result;
			}

			return base.Parse(element);
		}
		
        /// <summary>
        /// 最後のエラーコードの生成
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>最後のエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Adds LOADLOGIC_ERRORCODE and the 773 << 16 offset of this parser.
            return (errorCode + LOADLOGIC_ERRORCODE) + LP_VAR_MASK_IO_MON_VIEW_DATA_MAGER;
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
