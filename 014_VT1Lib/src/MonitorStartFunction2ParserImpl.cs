/*
 * Creates a MonitorStartFunction2Impl for the data manager that the dataman attribute names in gm.
 * It then runs the base parsing and, only when that succeeds, requires CheckSetLogic on the
 * created object to pass. A parse that succeeds therefore yields an object whose required logic
 * has all been supplied.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Monitor開始処理クラス2のパースクラス
    /// </summary>
    public class MonitorStartFunction2ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MonitorStartFunction2ParserImpl()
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
            // 属性チェック
            if (dataManKey.Equals(""))
            {
                // datamanがないかカラのとき、最終エラーを設定しエラーを返す
                SetLastError(290);
                // Missing or empty dataman fails with 290 before any object is created.
                return false;
            }

            // A direct cast, so a property of another type throws, and that exception is not
            // caught in this method.
            BasicDataManager dataMan = (BasicDataManager)gm.GetProperty(dataManKey);    // 引き渡すデータマネージャー

            // Created before base.Parse so the child handlers have an object to work on.
            synthesisObject = new MonitorStartFunction2Impl(dataMan);                   // 合成オブジェクト生成
            util = new ParserUtil(gm);                                                  // パーサユーティリティオブジェクト生成

            // パース登録実行
            bool ret = base.Parse(element);
            // 戻り値の判定
            if (ret == true)
            {
                // 引継条件のチェック
                ret = ((IAddLogic)synthesisObject).CheckSetLogic();
                // The created object's code is copied; for example, 0x1BD40320 means no
                // MonitorDisableLogicImpl was added.
                if (ret == false)
                {
                    // 失敗した時、エラー情報をパースクラスにコピー
                    lastError = ((ILastError)((IAddLogic)synthesisObject)).LastError;
                }
            }
            // 戻り値を返して終了
            return ret;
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
            // The prefix is 0x1BD50000; 290 becomes 0x1BD50122.
            return errorCode + 0x18000000 + 0x03D50000;
        }

        // 最終エラーコードレベルのセットメソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
