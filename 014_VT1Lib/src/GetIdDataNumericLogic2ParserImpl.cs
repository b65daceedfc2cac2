/*
 * Changes the parent parser's setparam handling. Instead of an explicit datatbl list, the id list
 * is generated from a start id, a step and a count, and then handed to the logic as before.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>数値から画面情報を取得するロジックパーサーを少し変更したモノ</summary>
    public class GetIdDataNumericLogic2ParserImpl : GetIdDataNumericLogicParserImpl
    {
        /// <summary>コンストラクタ</summary>
        public GetIdDataNumericLogic2ParserImpl()
        { }

        /// <summary>ドライアドレスとＩＤのコンバート情報を設定する</summary>
        /// <remarks>ひとまずIDのリストを作成して 先の処理を使う </remarks>
        protected override bool ParseSetParam(XmlElement element)
        {
            string topId = element.GetAttribute("topid");                   // ドライアドレスの始点
            string step = element.GetAttribute("step");                     // IDのあいだの数値
            string amount = element.GetAttribute("amount");                 // 個数
            // All three attributes are required. Any one missing gives 290: 0x18000000 + 0x1180000
            // + 0x122 = 0x19180122.
            if (topId.Equals("") || step.Equals("") || amount.Equals(""))   { SetLastError(290); return false; }

            int wkTopId = util.Int32ParseHex(topId);
            int wkstep = util.Int32ParseHex(step);
            int wkamount = util.Int32ParseHex(amount);

            int[] dataTbl = new int[wkamount];
            int wk = wkTopId;
            // Builds an arithmetic run: a parsed start of 256, step 2 and count 3 give 256, 258
            // and 260. A count of zero gives an empty list.
            for (int i = 0; i < wkamount; i++)
            {
                dataTbl[i] = wk;
                wk += wkstep;
            }

            getIdDataLgc.SetIdTbl(dataTbl);
            return true;    // 正常処理
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x1180000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
