/*
 * Creates a ParametersCompareLogicImpl on gm, passes the element to base.Parse, and succeeds only
 * when the created object then passes CheckSetLogic. On failure it copies that object's own error
 * code. This parser adds no element handlers of its own.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// ..通信パラメーター群比較処理XMLの内容を解析後、通信パラメーター群比較処理クラスインスタンスを生成する
    /// </summary>
    public class ParametersCompareLogicParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ParametersCompareLogicParserImpl()
        {
        }

        /// <summary>
        /// lastError is cleared and a new synthesis object is created on every call, so a second
        /// Parse replaces the first object.
        /// </summary>
        public override bool Parse(XmlElement element)
        {
            //　ローカル変数初期化
            this.lastError = 0;

            // 通信パラメーター群比較処理クラスを生成する。
            this.synthesisObject = new ParametersCompareLogicImpl(this.gm);

            // VT1解析処理用ユーティリティクラスを生成する。
            this.util = new VT1ParserUtil(this.gm);

            // 子要素を解析する
            bool ret = base.Parse(element);

            // ロジック構成の妥当性を判定する。
            if (ret)
            {
                // CheckSetLogic fails when no comparison logic was added. The code it sets on the
                // created object, 0x1A6E0320 for its code 800, is copied here.
                ret = ((IAddLogic)this.synthesisObject).CheckSetLogic();
                if (!ret)
                {
                    // 要素解析処理にて設定された拡張エラーコードをローカル変数に設定
                    this.lastError = ((ILastError)(IAddLogic)this.synthesisObject).LastError;
                    return ret;
                }
            }
            return ret;
        }

        /// <summary>
        /// 合成処理で使用するオブジェクトを返す。
        /// </summary>
        /// <returns>合成処理で使用する自動オブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        /// <summary>
        /// エラーコードを拡張エラーコードに変換する
        /// </summary>
        /// <param name="errorCode">VT1Labライブラリのエラーコード</param>
        /// <returns>拡張エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // For example, 290 (0x122) becomes 0x18000000 + 0x026D0000 + 0x122 = 0x1A6D0122.
            return errorCode + 0x18000000 + 0x026D0000;
        }

        /// <summary>
        /// 拡張エラーコードを設定
        /// </summary>
        /// <param name="errorCode">VT1Labライブラリのエラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
