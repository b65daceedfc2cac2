/*
 * Base for the masked monitor data manager parsers; it registers handlers for "exvariablemask",
 * "variablemask" and "monmask". Each handler passes its element, with vdataMan and dataMan, to
 * VT1ParserMaskedUtil. A derived Parse must first set util to a VT1ParserMaskedUtil and fill
 * vdataMan and dataMan, or the handlers fail. After a successful build, the utility's object
 * becomes synthesisObject, and parsing continues through base.Parse.
 */
using MEXE02CommonLib;
using VTCommonLib;
using System.Xml;
using System.Windows.Forms;

namespace VT1Lib
{
	/// <summary>
	/// マスク付きでのモニタ用のパーサー
	/// </summary>
	public class VariableMaskedMonitorViewDataManagerBaseParserImpl : MonitorTestViewDataManagerBaseParserImpl
	{
		/// <summary>
		/// 派生パーサーごとのエラーコードオフセット
		/// </summary>
		protected const int LP_VAR_MASK_MON_VIEW_DATA_MAGER = 771 << 16;
		/// <summary>
		/// Each derived parser uses its own constant, so codes from different parsers land in
		/// separate ranges; 772 &lt;&lt; 16 is 50593792.
		/// </summary>
		protected const int LP_VAR_MASK_MON_VIEW_DATA_MAGER_V2 = 772 << 16;
		protected const int LP_VAR_MASK_IO_MON_VIEW_DATA_MAGER = 773 << 16;
		protected const int LP_VAR_MASK_IO_MON_VIEW_DATA_MAGER2 = 774 << 16;
		protected const int LP_VAR_MASK_IO_MON_VIEW_DATA_MAGER3 = 775 << 16;
		protected const int LP_VAR_MASK_IO_MON_VIEW_DATA_MAGER_V2 = 778 << 16;

        /// <summary>
        /// 初期化処理をします。
        /// </summary>
        public VariableMaskedMonitorViewDataManagerBaseParserImpl()
        {
            parseElementTable.Add("exvariablemask", new ParseElement(ParseMaskedExVariable));	//	マスク付可変倍率（双方向）
            parseElementTable.Add("variablemask", new ParseElement(ParseMaskedVariable));		//	マスク付可変倍率（通知系）
			parseElementTable.Add("monmask", new ParseElement(ParseMaskedMon));					//	モニタ用マスク付表示（通知系）
        }

		/// <summary>
		/// マスク付可変倍率（双方向）用パース処理
		/// </summary>
		/// <param name="element">可変数値要素を含む階層要素</param>
		protected virtual bool ParseMaskedExVariable(System.Xml.XmlElement element)
		{
			// On failure the utility's error code is copied without adding any offset.
			if (((VT1ParserMaskedUtil)util).ParseMaskedExVariable(element, vdataMan, dataMan) == false)
			{
				lastError = util.LastError;
				return false;
			}

			// The built object replaces synthesisObject, so handlers for later elements act on it.
			synthesisObject = ((VT1ParserMaskedUtil)util).SynthesisObject;

			return base.Parse(element);
		}

		/// <summary>
		/// モニタ用マスク付表示（通知系）
		/// </summary>
		/// <param name="element">画面制御要素</param>
		protected virtual bool ParseMaskedMon(System.Xml.XmlElement element)
		{
			// Same flow as ParseMaskedExVariable through the utility's monitor variant.
			if (((VT1ParserMaskedUtil)util).ParseMaskedMon(element, vdataMan, dataMan) == false)
			{
				lastError = util.LastError;
				return false;
			}

			synthesisObject = ((VT1ParserMaskedUtil)util).SynthesisObject;

			return base.Parse(element);
		}

		/// <summary>
		/// マスク付可変倍率（通知系）
		/// </summary>
		/// <param name="element">可変数値要素を含む階層要素</param>
		protected virtual bool ParseMaskedVariable(System.Xml.XmlElement element)
		{
			// Same flow through the utility's notify-type variable variant.
			if (((VT1ParserMaskedUtil)util).ParseMaskedVariable(element, vdataMan, dataMan) == false)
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
            // Adds LOADLOGIC_ERRORCODE and a fixed offset to the code.
            return (errorCode + LOADLOGIC_ERRORCODE) + 50462720;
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
