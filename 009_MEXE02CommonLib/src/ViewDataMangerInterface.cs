using System;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 画面定義データを管理するインターフェース
    /// </summary>
	public interface IViewDataManager : ILastError
	{
        /// <summary>
        /// ボタンイベントに対応するメソッド名を取得する。
        /// </summary>
        /// <param name="eventName">メソッド名が格納されていたViewDataの要素名</param>
        /// <returns>メソッド名</returns>
        string GetFunctionName(string eventName);

		/// <summary>
		/// ファンクションキー名にイベントをセットするメソッド。
		/// </summary>
		/// <param name="eventName">イベント名</param>
		/// <param name="funcKeyName">メソッド名</param>
		/// <returns>成功:true</returns>
		bool AddEventNameToFunctionKeyNameTable(string eventName,string funcKeyName);
	}

    /// <summary>
    /// 画面定義データを管理するインターフェース(ver2用)
    /// </summary>
    public interface IViewDataManager2
    {
        /// <summary>
        /// 画面を初期化する
        /// </summary>
        /// <param name="ctrl">初期化ロジックに渡すオブジェクト</param>
        /// <returns>正常終了:TRUE</returns>
        bool InitializeView(Control ctrl);
    }

    /// <summary>
    /// 柱にセットされた自動実行メソッドごとに1行選択ごとに1回
    /// 実行できる追加自動実行メソッドを持てるようにする拡張。
    /// </summary>
    public interface IViewDataManager3
    {
        /// <summary>
        /// 行選択ごとに設定されたメソッドを実行して画面を初期化する
        /// </summary>
        /// <param name="ctrl">初期化ロジックに渡すオブジェクト</param>
        /// <param name="selectRow">選択行</param>
        /// <returns>正常終了:TRUE</returns>
        bool InitializeView(Control ctrl , int selectRow);
    }

    /// <summary>
    /// IViewDataManager機能のうち、IPartsView2が使用する<br/>
    /// 機能をまとめて取り出した物
    /// </summary>
    public interface IViewDataManagerForIPartsView2
    {
        /// <summary>
        /// Viewデータの条件を満たすボタンイベントに対して、
        /// IInitializeLogicを追加する
        /// </summary>
        /// <param name="ctrlName">ボタン コントロール名</param>
        /// <param name="location">ボタンがある親コントロール</param>
        /// <param name="initializeLgc">IInitializeLogicを継承したオブジェクト</param>
        /// <returns>正常に追加できたかどうか</returns>
        bool AddInitializeLogic(String ctrlName , String location , IInitializeLogic initializeLgc);

        /// <summary>
        /// Viewデータの条件を満たすボタンイベントに対して、
        /// IUpdateLogicを追加する
        /// </summary>
        /// <param name="ctrlName">ボタン コントロール名</param>
        /// <param name="location">ボタンがある親コントロール</param>
        /// <param name="updateLgc">IUpdateLogicを継承したオブジェクト</param>
        /// <returns>正常に追加できたかどうか</returns>
        bool AddUpdateLogic(String ctrlName , String location , IUpdateLogic updateLgc );
    }
}
