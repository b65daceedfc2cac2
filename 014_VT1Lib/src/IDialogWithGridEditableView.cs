using System.Drawing;
using System.Windows.Forms;
using AxMSFlexGridLib;

namespace VT1Lib {


    /// <summary>
    /// このインターフェースは,各View クラスに実装されている処理で共通化できたものを,ピックアップしたものとなる.
    /// 従って,このインターフェースで定義されたプロパティは,各Viewクラスにも定義されている.
    /// </summary>
    public interface IDialogWithGridEditableView {


        /// <summary>
        /// コンテキストメニューを指定できるようにするために実装されているプロパティである
        /// </summary>
        ContextMenu ContextMenu { get; set; }

        /// <summary>
        /// セル毎に編集可能かどうかを判定する
        /// </summary>
        /// <param name="ctrl">対象のコントロール</param>
        /// <param name="row">対象行</param>
        /// <param name="col">対象列</param>
        /// <returns>true:編集可 false:編集不可</returns>
        bool IsCellEditable(Control ctrl, int row, int col);

        /// <summary>
        /// コンテキストメニューを有効にするかどうかを判定する
        /// </summary>
        /// <param name="key">押されたボタン</param>
        /// <param name="mousePoint">クリックされた位置</param>
        /// <param name="axMSFlexGrid">呼び出しコントロール情報</param>
        /// <returns>true:コンテキストメニューを有効(表示） false:コンテキストメニュー無効(非表示)</returns>       
        bool ViewFlexGridContextMenu(MouseButtons key, Point mousePoint, AxMSFlexGrid axMSFlexGrid);

        /// <summary>
        /// 入力された文字列をセルのデータとして設定する
        /// </summary>
        /// <param name="ctrl">対象のコントロール</param>
        /// <param name="row">対象行</param>
        /// <param name="col">対象列</param>
        /// <param name="val">入力された文字列</param>
        /// <returns>true:成功 false:失敗</returns>
        bool SetGridTextData(Control ctrl, int row, int col, string val);

    }
}
