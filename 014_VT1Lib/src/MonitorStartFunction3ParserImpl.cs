/*
 * Creates a MonitorStartFunction3Impl from three required attributes: the data manager key, the
 * axis manager key and a decimal axis number. It then runs the base parsing. Unlike the version 2
 * parser, it does not call CheckSetLogic afterwards.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Monitor開始処理クラス3のパースクラス
    /// </summary>
    public class MonitorStartFunction3ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MonitorStartFunction3ParserImpl()
        {
        }

        /// <summary>
        /// パースメソッド
        /// </summary>
        /// <param name="element">パースエレメント</param>
        /// <returns>true：成功、false：失敗</returns>
        public override bool Parse(XmlElement element)
        {
            // 最終エラー情報を初期化
            lastError = 0;

            // dataman属性を参照
            String dataManKey = element.GetAttribute("dataman");
            // axisbankman属性を参照
            String axisBankManKey = element.GetAttribute("axisbankman");
            // axis属性を参照
            String axis = element.GetAttribute("axis");
            // 属性チェック 一つでもなかったなら
            if (dataManKey.Equals("") || axisBankManKey.Equals("") || axis.Equals(""))
            {
                // 属性がないかカラのとき、最終エラーを設定しエラーを返す
                SetLastError(290);
                // Code 290 is set if any one of the three attributes is missing or empty.
                return false;
            }

            BasicDataManager dataMan = (BasicDataManager)gm.GetProperty(dataManKey);    // 引き渡すデータマネージャー
            // A direct cast, so a gm property of another type throws out of Parse.
            AxisBankInfoManagerImpl axisInfoMan = (AxisBankInfoManagerImpl)gm.GetProperty(axisBankManKey); // 引き渡す軸情報マネージャー
            // Decimal parse, so "2" selects index 2. A non-numeric value throws out of Parse, and
            // there is no range check, so a bad index shows up only in DoFunction.
            int axisnum = Int32.Parse(axis);                                                                // 変換した軸指定情報番号
            // Created before base.Parse so the child handlers can reach it.
            synthesisObject = new MonitorStartFunction3Impl(dataMan, axisInfoMan, axisnum);                 // 合成オブジェクト生成

            util = new ParserUtil(gm);                                                  // パーサユーティリティオブジェクト生成
            // パース登録実行
            return base.Parse(element);
        }

        /// <summary>
        /// 合成オブジェクト取得メソッド
        /// </summary>
        /// <returns>クラスのインスタンスを返す</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        // 最終エラーコードレベル取得メソッド
        private int GetLastError(int errorCode)
        {
            // The prefix is 0x1BD70000; 290 becomes 0x1BD70122.
            return errorCode + 0x18000000 + 0x03D70000;
        }

        // 最終エラーコードレベルのセットメソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
