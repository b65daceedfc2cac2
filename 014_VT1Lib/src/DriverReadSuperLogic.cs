/// <summary>VAコード(バージョン) 1.0.6</summary>
using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ドライバ読込みの親ロジッククラス
	/// </summary>
	public class DriverReadSuperLogic: ICancelLogic
	{
		#region フィールド
		/// <summary>
		/// Setter shape stored in LgcTbl; each entry casts the object to the type of its field.
		/// </summary>
		private delegate void SetLogic(object o);
		protected IProtocolManager	protMan;		//プロトコルマネージャ
		private int					range;			//範囲
		private NvLogic				nvLgc;			//ＮＶロジック
		private NvLogic				shNvLgc;		//ＮＶロジック(シャットダウン用)
		private OnlineDataManageLogic onlineDataManLgc;
		private int					lastError;		//エラーコード

		/// <summary>
		/// Maps a logic key to the setter that fills the matching field; the constructor registers
		/// every entry.
		/// </summary>
		private Hashtable LgcTbl=new Hashtable();
		private CommuCommonLogic commuCommonLgc;
		/// <summary>
		/// Copy of range taken by ReadDriver, so ShutDownCancelProcess rereads the same range even
		/// if SetRange is called later.
		/// </summary>
		private int				getRange;	//read nvした範囲
		#endregion

		#region コンストラクタ
		public DriverReadSuperLogic(IProtocolManager protMan)
		{
			this.protMan=protMan;

			// Only these three keys are registered, and AddLogic looks the key up exactly as
			// given, so the keyname in the XML must match one of them.
			LgcTbl.Add("NvLogic",new SetLogic(SetNvLgc));
			LgcTbl.Add("OnlineDataManageLogic",new SetLogic(SetOnDataManLgc));
			LgcTbl.Add("ShutDownNvLogic",new SetLogic(SetShNvLgc));

			commuCommonLgc= new CommuCommonLogic(protMan);
		}
		#endregion

		#region パブリック関数
		/// <summary>
		/// ロジックを追加する
		/// </summary>
		public bool AddLogic(string key,object o)
		{
			// A null object is refused with 832, stored as 0x183C0340, and no field is changed.
			if(o==null) 
			{
				SetLastError(832);
				return false;
			}
			((SetLogic)LgcTbl[key])(o);
			return true;
		}
		/// <summary>
		/// キャンセルしたとき
		/// </summary>
		public void Cancel()
		{
			// Forwards to the NV logic, so an object has to be added under "NvLogic" before Cancel
			// is called.
			nvLgc.Cancel();
		}
		/// <summary>
		/// レンジを設定する
		/// </summary>
		/// <param name="range"></param>
		public void SetRange(int range)
		{
			this.range=range;
		}

		/// <summary>
		/// ドライバを読み込む
		/// </summary>
		public bool ReadDriver() 
		{
			lastError = 0;

			//キャンセルロジックのセット
			nvLgc.GetDialog().SetCancelLogic(this);

			getRange=range;

			// Registers this object as the dialog's ICancelLogic, then reads the NV over the
			// snapshot range.
			if(!nvLgc.ReadNv(range)) 
			{
				lastError = nvLgc.LastError;
				// Lets the protocol manager inspect the NV error; the method returns false
				// whatever that check finds.
				protMan.CheckPortError(lastError);
				return false;
			}

			//アボートボタン、キャンセルボタンはロジック
			if( nvLgc.Result == DialogResult.Cancel ) 
			{
				//キャンセル時はオフラインデータは反映させない
				return false;
			}

			// Reached only when ReadNv succeeded and the dialog was not cancelled; a cancel
			// returns false with lastError still 0, which tells it apart from an error.
			if(!onlineDataManLgc.ReflectionOfflineData()) 
			{//オフラインデータを反映させる	
				lastError=onlineDataManLgc.LastError;			//エラーコード
				return false;
			}

			return true;
		}
		#endregion

		#region プロパティ	
		public int LastError 
		{
			get                 
			{ 
				return lastError;
			}
		}
		#endregion

		#region プライベート
		private void SetNvLgc(object o) 
		{
			nvLgc=(NvLogic)o;
		}
		private void SetOnDataManLgc(object o) 
		{
			onlineDataManLgc=(OnlineDataManageLogic)o;
		}
		private void SetShNvLgc(object o) 
		{
			shNvLgc=(NvLogic)o;
		}

		private int GetLastError(int errorCode)
		{
			// For example 832 (0x340) becomes 0x183C0340.
			return errorCode + 0x18000000 + 0x3C0000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion

		#region シャットダウン用コード
		/// <summary>
		/// キャンセル処理
		/// </summary>
		public void ShutDownCancelProcess() 
		{
			// Stops the shared communication logic and clears pending send data before the
			// shutdown NV logic rereads the range.
			commuCommonLgc.Cancel() ;		//EndTimer

			//ClearSendDataする
			protMan.ClearSendData();

			// Uses getRange from the last ReadDriver; a failure is only recorded in lastError,
			// because this method returns nothing.
			if(!shNvLgc.ReadNv(getRange))
			{
				lastError = shNvLgc.LastError;
				return ;
			}
		}
		/// <summary>
		/// シャットダウン用のためしない
		/// </summary>
		public void ShutDownClearSendData() 
		{

		}
		/// <summary>
		/// シャットダウン用のためしない
		/// </summary>
		public void CancelProcess() 
		{
		}
		#endregion
	}

}
