/*
 * Turns an XML element into a MonitorLogic4Impl. Parse reads axisbankman, looks up that axis
 * manager in gm, creates the logic object and utility, then hands the element to the shared base
 * parsing. The constructor adds an "axisorder" handler that passes its commandky attribute to
 * SetAxisOrder on the object Parse created.
 */
using System;
using VTCommonLib;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// 軸監視ロジックパーサークラス
    /// </summary>
    public class MonitorLogic4ParserImpl : MonitorLogicBaseParserImpl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MonitorLogic4ParserImpl()
        {
            // 軸順のパース定義を登録する
            parseElementTable.Add("axisorder", new ParseElement(ParseAxisOrder));
        }

        /// <summary>
        /// パースメソッド
        /// </summary>
        /// <param name="element">パースエレメント</param>
        /// <returns>処理結果</returns>
        public override bool Parse(XmlElement element)
        {
            // 最終エラー情報を初期化
            lastError = 0;

            // axisbankman属性を参照
            String dataManKey = element.GetAttribute("axisbankman");
            // 属性チェック
            if (dataManKey.Equals(""))
            {
                // 軸情報管理クラスが指定されていないとき、最終エラーを設定しエラーを返す
                SetLastError(393);
                // An absent attribute also reads as "", so a missing or empty axisbankman both end
                // here with code 393.
                return false;
            }

            // 軸情報管理クラスを参照
            AxisBankInfoManagerImpl axisInfoMan = gm.GetProperty(dataManKey) as AxisBankInfoManagerImpl;
            
            // The object must exist before base.Parse runs, because the axisorder and command
            // handlers cast synthesisObject to MonitorLogic4Impl or MonitorLogic2Impl.
            synthesisObject = new MonitorLogic4Impl((IProtocolManager)gm.GetProperty("ProtocolManager"), axisInfoMan);    // 合成オブジェクト生成
            // A VT1ParserUtil is needed here because the base class's ParseBaseCommand casts util
            // to that type.
            util = new VT1ParserUtil(gm);       // パーサユーティリティオブジェクト生成

            return base.Parse(element);
        }

        /// <summary>
        /// 軸順パースメソッド
        /// </summary>
        /// <param name="element">パースエレメント</param>
        /// <returns>処理結果</returns>
        protected virtual bool ParseAxisOrder(XmlElement element)
        {
            try
            {
                // 属性をパース
                String command = element.GetAttribute("commandky");

                // コマンド設定
                bool ret = ((MonitorLogic4Impl)synthesisObject).SetAxisOrder(command);
                // SetAxisOrder fails only when its own split throws, and in that case the logic
                // object's LastError is copied.
                if (ret == false)
                {
                    // 失敗した時、エラー情報をパースクラスにコピー
                    lastError = ((MonitorLogic4Impl)synthesisObject).LastError;
                }

                return ret;
            }
            catch
            {
                // 軸順文字列が抽出できないとき
                SetLastError(290);
                // Any exception here, such as synthesisObject not being a MonitorLogic4Impl, is
                // reported as 290 with this parser's prefix.
                return false;
            }
        }
        
        // 最終エラーコードレベル取得メソッド
        private int GetLastError(int errorCode)
        {
            // The prefix is 0x1BC00000; 290 (0x122) becomes 0x1BC00122, and 393 (0x189) becomes
            // 0x1BC00189.
            return errorCode + 0x18000000 + 0x03C00000;
        }

        // 最終エラーコードレベルのセットメソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
