using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// システム検出ロジッククラスのインタフェース
    /// </summary>
    public interface ISystemSearchLogic : ILastError
    {

        /// <summary>
        /// 対象軸をセットする。
        /// </summary>
        /// <param name="axisList">対象軸が格納されたリスト</param>
        /// <returns>設定出来たらtrue</returns>
        bool SetSearchAxisList(ArrayList axisList);

        /// <summary>
        /// 通信可能なシステムを検索する (SetSearchAxisListメソッドにより設定した軸を対象)
        /// </summary>
        /// <returns>システム検索に失敗したらfalse</returns>
        bool SearchSystem();

        /// <summary>
        /// 指定した軸にサーボがつながっているかを調べる。
        /// </summary>
        /// <param name="axis">検索対象の軸</param>
        /// <returns>通信可能時 true</returns>
        bool SearchSystem(int axis);

        /// <summary>
        /// システム検索結果の取得
        /// </summary>
        /// <returns>検索できた軸数分のシステム検索結果<br />
        /// 検索失敗、軸が一つもつながっていない場合はnull</returns>
        Hashtable GetSearchResult();

        /// <summary>
        /// ログインコマンドキーを使用するかどうかのセット用プロパティ
        /// </summary>
        bool UseLoginCommandKey { set;}

        /// <summary>
        /// 取得した結果を使用するかどうかのセット用プロパティ
        /// </summary>
        bool UseID { set; }

        /// <summary>
        /// サーボ検索時のプロトコルのインターフェース名
        /// </summary>
        string ProtocolManagerName { get;}

        /// <summary>
        /// OnLineMode開始合図
        /// </summary>
        System.Windows.Forms.DialogResult Result { get;}

        /// <summary>
        /// システム検索ロジック終了の合図
        /// </summary>
        bool IsFined { get;}
    }
}
