/*
 * Reads a wave upload definition from XML into a plain WaveUploadLogic. SetDocument has to run
 * before parsing, since the document supplies both the protocol manager and the root path for data
 * files. Parse checks the attributes, creates the object and hands the element to base.Parse. A
 * "data" element pulls in a separate file, and "logicdata" elements store cycle counts on the
 * object.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
	/// <summary>
	/// ウエーブアップロードのパーサーの実装        
	/// </summary>
	public class WaveUploadLogicParserImpl : ParserImpl,IDocumentSetter
    {
        #region 内部変数
		protected IDocument doc = null;
		protected WaveUploadLogic waveUploadLgc = null;
        #endregion 

        #region パブリック関数
		/// <summary>
		/// 初期化処理
		/// </summary>
		public WaveUploadLogicParserImpl()
		{
			//要素名の登録          	
			parseElementTable.Add("data", new ParseElement(ParseData));
			parseElementTable.Add("logicdata", new ParseElement(ParseLogicData));
        }

		/// <summary>
		/// ドキュメントをセットする
		/// </summary>
		/// <param name="doc">ドキュメント</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// ParseData builds file paths from this root path.
			this.xmlRootPath = doc.XmlRootPath;
		}
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// 解析する    
        /// </summary>
        /// <param name="element">解析対射するElement</param>
        /// <returns>成功(true)</returns>
        public override bool Parse(XmlElement element)
		{
			try
			{
				string keyname = element.GetAttribute("keyname");
				string samplingcycle = element.GetAttribute("samplecycle");
				string waittimer = element.GetAttribute("waittimer");
				if (keyname.Equals("") || samplingcycle.Equals("") || waittimer.Equals(""))
				{
					SetLastError((int)VT1ParserImplOffset.NODATA_ERROR_OFFSET);
					return false;
				}

				// The reset comes only after the attribute check; a missing attribute keeps the
				// no-data code.
				lastError = 0;
				int sc = Convert.ToInt32(samplingcycle);
				int time = Convert.ToInt32(waittimer);
				IProtocolManager protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");    
				// Creates a fresh object on each call, and handlers act on the newest one.
				waveUploadLgc = new WaveUploadLogic(sc, time, protMan);
				util = new ParserUtil(doc);                                
				return base.Parse(element);

			}
			catch
			{
				SetLastError((int)VT1ParserImplOffset.CONVERT_ERROR_OFFSET);
				return false;
            }
        }

		/// <summary>
		/// 完成したオブジェクトを取得する
		/// </summary>
		/// <returns>オブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return waveUploadLgc;
		}
        #endregion

        #region プロテクトメソッド
        protected virtual bool ParseData(XmlElement element)
		{
            // A missing file attribute gives an empty name, so the load fails and code 288 is set.
            string datafile = xmlRootPath + "\\" + element.GetAttribute("file");
			XmlDocument xmldoc = new XmlDocument();
			try
			{
				xmldoc.Load(datafile);
			}
			catch
			{
				SetLastError(288);
				return false;
			}

			if (xmldoc.DocumentElement.Name != "waveuploadlogicdata")
			{
				SetLastError((int)VT1ParserImplOffset.NOFORMAT_ERROR_OFFSET);
				return false;
			}
			// Going through base.Parse skips this class's attribute check and does not recreate
			// the object for the loaded root.
			return base.Parse(xmldoc.DocumentElement);
		}

		protected virtual bool ParseLogicData(XmlElement element)
		{
			try
			{
				string key = element.GetAttribute("key");
				string data = element.GetAttribute("data");
				if (key.Equals("") || data.Equals(""))
				{
					SetLastError((int)VT1ParserImplOffset.NODATA_ERROR_OFFSET);
					return false;
				}

				// A non-numeric data value, such as "x", throws and is reported as a convert
				// error.
				int caseNo = Convert.ToInt32(data);
				waveUploadLgc.AddCycleCount(key, caseNo);
				return true;
			}
			catch
			{
				SetLastError((int)VT1ParserImplOffset.CONVERT_ERROR_OFFSET);
				return false;
			}
		}
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// Combines the given code with the library offset and this parser's constant.
        /// </summary>
        private int GetLastError(int errorCode)
		{
            return errorCode + VT1LibOffset.VT1_ERROR_OFFSET + 11075584;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
        }
        #endregion
	}
}
