using System.Windows.Forms;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 柱の支点をセットするためのインタフェースを表すクラスです。
    /// </summary>
    public interface IGridWith
    {
        /// <summary>
        /// 現在表示している一覧の支点を設定する。
        /// </summary>
        /// <param name="row">支点</param>
        void SetSelectedRow(int row);
    }

    /// <summary>
    /// 一覧表示領域
    /// </summary>
    public interface IGridView
    {
        /// <summary>固定部にデータを表示</summary>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <param name="text">テキスト文字列</param>
        /// <returns>表示に成功したら true</returns>
        bool SetFixedTextMatrix(int row , int col , string text );
        /// <summary>固定部以外にデータを表示</summary>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <param name="text">テキスト文字列</param>
        /// <returns>表示に成功したら true</returns>
        bool SetTextMatrix(int row , int col , string text );
    }

    /// <summary>
    /// 指定したセルのDocumentを取得するための処理を持つインターフェイス<br/>
    /// ※直接引数指定してデータを持ってくるので高速に動作する<br/>
    /// ※ただし、変数、その他の固定部や編集欄のテキストそのものなどは取得できない
    /// </summary>
    public interface IGetCellObject
    {
        /// <summary>
        /// 指定したセルからオブジェクトを取得する
        /// </summary>
        /// <param name="col">列番号</param>
        /// <param name="row">行番号</param>
        /// <returns>null:オブジェクトが見つからなかった場合</returns>
        object GetCellObject(int col, int row);
    }

    /// <summary>
    /// 一覧表示の追加インターフェイス
    /// </summary>
    public interface IGridView2 : IGridView
    {
        /// <summary>
        /// DocKeyが特定できないセルの処理や、
        /// 高速にデータを取得するなど別方式で取得したいセルのみ、
        /// 別インターフェイスから値を取得するように分離することにする。
        /// </summary>
        /// <param name="row">対象となるセルの行指定</param>
        /// <param name="col">対象となるセルの列指定</param>
        /// <returns>指定したセルが固定セルに対応したeditTableGidの値を返す場合はeditTableGidの値を返す。</returns>
        int GetCellDocData(int row, int col);

        /// <summary>
        /// 指定したグリッドにテキスト、及びコンボボックスの選択文字列を取得するメソッド
        /// </summary>
        /// <param name="row">行番号</param>
        /// <param name="col">列番号</param>
        /// <returns>テキスト、及びコンボボックスの選択文字列</returns>
        string GetCellViewData(int row, int col);

        /// <summary>
        /// 指定したグリッドに指定した画面に表示されているコントロールを取得するメソッド
        /// </summary>
        /// <param name="row">行番号</param>
        /// <param name="col">列番号</param>
        /// <returns>コントロール</returns>
        Control GetCellControl(int row, int col);
    }
}
