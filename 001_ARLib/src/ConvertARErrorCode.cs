using System.Windows.Forms;
using MEXE02CommonLib;
using VT1Lib;

namespace ARLib
{
	/// <summary>
	/// エラーコード
	/// </summary>
	public enum AR_ERROR
	{
		/// <summary>
		/// ｽﾄﾛｰｸ原点確立完了
		/// </summary>
		INFO_POSITION_RESET			= 6256,

		/// <summary>
		/// ｽﾄﾛｰｸ原点ｽﾀｰﾄ ｷﾘｶｴｼ
		/// </summary>
		INFO_RETURNDRIVE_START		= 6257,

		/// <summary>
		/// 返送ドライブ起動失敗
		/// </summary>
		RETURNDRIVE_FAIL			= 6304,
	}

	/// <summary>
	/// 各クラスを識別するクラスコード(ARLIB_DLL内でユニークなものにすること)
	/// </summary>
	enum ClassCode
	{
		/// <summary>
		/// 無振動試験モード画面(MonitorView)
		/// </summary>
		IOMONITORVIEW					= 0x00000000,
		/// <summary>
		/// 無振動試験モード画面マネージャ実装クラス(MonitorViewManagerImpl)
		/// </summary>
		IOMONITORVIEWMANAGERIMPL		= 0x00010000,
		/// <summary>
		/// 無振動試験モード画面マネージャパーサー実装クラス(MonitorViewManagerParserImpl)
		/// </summary>
		IOMONITORVIEWMANAGERPARSERIMPL	= 0x00020000,
		/// <summary>
		/// 無振動試験開始機能実装クラス(IOTestStartFunctionImpl)
		/// </summary>
		IOTESTSTARTFUNCTIONIMPL			= 0x00030000,
		/// <summary>
		/// 無振動試験開始機能実装パーサークラス(IOTestStartFunctionParserImpl)
		/// </summary>
		IOTESTSTARTFUNCTIONPARSERIMPL	= 0x00040000,
		/// <summary>
		/// 無振動試験モード画面(IOTestView)
		/// </summary>
		IOTESTVIEW						= 0x00050000,
		/// <summary>
		/// 無振動試験モード画面マネージャ実装クラス(IOTestViewManagerImpl)
		/// </summary>
		IOTESTVIEWMANAGERIMPL			= 0x00060000,
		/// <summary>
		/// 無振動試験モード画面マネージャパーサー実装クラス(IOTestViewManagerParserImpl)
		/// </summary>
		IOTESTVIEWMANAGERPARSERIMPL		= 0x00070000,
		/// <summary>
		/// ストローク返送機能実装クラス(返送ドライブ起動)(ReturnDriveFunctionImpl)
		/// </summary>
		RETURNDRIVEFUNCTIONIMPL			= 0x00080000,
		/// <summary>
		/// ストローク返送機能実装パーサークラス(返送ドライブ起動)(ReturnDriveFunctionParserImpl)
		/// </summary>
		RETURNDRIVEFUNCTIONPARSERIMPL	= 0x00090000,
		/// <summary>
		/// テストドライブ画面(TestDriveView)
		/// </summary>
		TESTDRIVEVIEW					= 0x000A0000,
		/// <summary>
		/// テストドライブ画面マネージャ実装クラス(TestDriveViewManagerImpl)
		/// </summary>
		TESTDRIVEVIEWMANAGERIMPL		= 0x000B0000,
		/// <summary>
		/// テストドライブ画面マネージャパーサー実装クラス(TestDriveViewManagerParserImpl)
		/// </summary>
		TESTDRIVEVIEWMANAGERPARSERIMPL	= 0x000C0000,
		/// <summary>
		/// 機能実行状態判定処理クラス
		/// </summary>
		CONVERTARERRORCODELOGIC			= 0x000D0000,
	}

	/// <summary>
	/// ライブラリを識別するためのコード(アプリケーション内でユニークなものにすること)
	/// </summary>
	enum LibraryCode
	{
		/// <summary>
		/// ARLIB_DLL
		/// </summary>
		ARLIB_DLL						= 0x20000000,
	}
}
