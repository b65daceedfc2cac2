/// <summary>VAコード(バージョン) 1.0.6</summary>
using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ドライバ書込みスーパーロジッククラス
	/// </summary>
	public class DriverWriteSuperLogic: ICancelLogic,ISwapMessageCode
	{
		#region フィールド
		/// <summary>
		/// Setter shape stored in LgcTbl; each entry casts the object to the type of its field.
		/// </summary>
		private delegate void SetLogic(object o);
		protected IProtocolManager protMan;          //プロトコルマネージャ
		protected int range;                         //レンジ
		protected DriveManageLogic driveManLgc;      //駆動管理ロジック(ドライバのための構成)
		protected NvLogic nvLgc;                     //NVロジック
		protected NvLogic shNvLgc;                     //NVロジック  シャットダウン用
		protected OnlineDataManageLogic onlineDataManLgc;
		protected int lastError;                     //エラーコード

		/// <summary>
		/// Maps a logic key to its setter; only the four keys registered in the constructor are
		/// present.
		/// </summary>
		protected Hashtable LgcTbl=new Hashtable();
		/// <summary>
		/// Maps a low 16-bit error code to a replacement code; AddSwapMessageCode fills it and
		/// WriteDriver reads it.
		/// </summary>
		protected Hashtable swapMessageCodeTbl=new Hashtable();

		protected CommuCommonLogic commuCommonLgc;
		/// <summary>
		/// Copy of range taken by WriteDriverCore, so ShutDownCancelProcess writes the same range
		/// even if SetRange is called later.
		/// </summary>
		protected int getRange;	//write nvや read nvした範囲

		#endregion

		#region コンストラクタ

		/// <summary>
		/// ドライバ書込みスーパーロジッククラスを生成する
		/// </summary>
		/// <param name="protMan">プロトコルマネージャ</param>
		public DriverWriteSuperLogic( IProtocolManager protMan)
		{
			this.protMan = protMan;

			// AddLogic looks keys up exactly as given, so the XML keyname must be one of these
			// four.
			LgcTbl.Add("DriveManageLogic",new SetLogic(SetDriveManLgc));
			LgcTbl.Add("NvLogic",new SetLogic(SetNvLgc));
			LgcTbl.Add("OnlineDataManageLogic",new SetLogic(SetOnDataManLgc));
			LgcTbl.Add("ShutDownNvLogic",new SetLogic(SetShNvLgc));

			commuCommonLgc= new CommuCommonLogic(protMan);
		}
		#endregion

		#region シャットダウン用コード
		/// <summary>
		/// キャンセル処理
		/// </summary>
		public virtual void ShutDownCancelProcess() 
		{
			// Stops the shared communication logic and clears pending send data before the
			// shutdown NV logic writes again.
			commuCommonLgc.Cancel() ;		//EndTimer

			//ClearSendDataする
			protMan.ClearSendData();

			// Uses getRange from the last WriteDriverCore; a failure is only recorded in
			// lastError, because this method returns nothing.
			if(!shNvLgc.WriteNv(getRange))
			{
				lastError = shNvLgc.LastError;
				return ;
			}
		}
		/// <summary>
		/// シャットダウン用のためしない
		/// </summary>
		public virtual void ShutDownClearSendData() 
		{

		}
		/// <summary>
		/// シャットダウン用のためしない
		/// </summary>
		public virtual void CancelProcess() 
		{
		}
		#endregion

		#region パブリック関数
		/// <summary>
		/// エラーコードの置換えをする
		/// 一つ目の引数のエラーが出たときに、2つ目の引数で組み立てたエラーに表示を変える
		/// </summary>
		/// <returns></returns>
		public virtual bool AddSwapMessageCode(int orgCode,int newCode) 
		{
			// The first mapping for a code is kept; a second one for the same code is refused with
			// 833 (0x18400341).
			if(swapMessageCodeTbl.ContainsKey(orgCode)) 
			{
				SetLastError(833);
				return false;
			}
			swapMessageCodeTbl.Add(orgCode,newCode);
			return true;
		}

		/// <summary>
		/// ロジックを追加する
		/// </summary>
		public virtual bool AddLogic(string key,object o) 
		{
			// A null object is refused with 832 (0x18400340) and no field is changed.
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
		public virtual void Cancel()
		{
			// Requires an object added under "NvLogic" first.
			nvLgc.Cancel();
		}
		/// <summary>
		/// レンジを設定する
		/// </summary>
		/// <param name="range"></param>
		public virtual void SetRange(int range)
		{
			this.range=range;
		}

		/// <summary>
		/// ドライバを書き込む
		/// </summary>
		public virtual bool WriteDriver() 
		{
			bool r=false;
			lastError=0;

			//駆動止め
			r = driveManLgc.ProhibitionDrive();
			// A failed drive stop skips the NV write and keeps the drive logic's code.
			if(!r) 
			{//NG
				lastError =driveManLgc.LastError;
			}
			else 
			{//OKの場合はドライバ書込みまで流す
				r=WriteDriverCore();
			}

			//エラーコードの差替えを行う
			if(r==false)
			{
				// Only the low 16 bits are compared, so 0x183E0320 and 0x18400320 both look up
				// 800; with a mapping from 800 to 900 the code becomes 900 + 0x18400000 =
				// 0x18400384.
				int orgCode=lastError & 0xFFFF;
				if(swapMessageCodeTbl.ContainsKey(orgCode)) 
				{
					SetLastError( (int)swapMessageCodeTbl[orgCode]);
				}
			}
			return r;
		}

		protected virtual bool WriteDriverCore() 
		{ 
			//キャンセルロジックのセット
			nvLgc.GetDialog().SetCancelLogic(this);
			// Registers this object as the dialog's ICancelLogic and snapshots the range for the
			// shutdown path.
			getRange=range;

			//初めの駆動止めは、WriteNV処理の最後にDriveManageLogics.PermissionDriveで永久に行われなくしてしまう
			//再駆動許可は、WriteNV処理の最後にDriveManageLogics.PermissionDriveで行われる
			if(!nvLgc.WriteNv(range))
			{
				lastError = nvLgc.LastError;

				// On a port error the drive is left stopped; after any other WriteNv failure
				// PermissionDrive is tried, and if that fails its code replaces the NV code.
				if(!protMan.CheckPortError(lastError)) 
				{//通信エラーの場合と違って、キャンセルやCPUビジーでも書込みが止まる
					if (!driveManLgc.PermissionDrive()) 
					{//駆動許可
						lastError = driveManLgc.LastError;					
					}
				}
				return false;
			}

			// During shutdown the method returns true before drive permission and before the
			// online data is updated.
			if(nvLgc.ShutDownStatus) 
			{//シャットダウン処理中
				return true;
			}

			if(!driveManLgc.PermissionDrive()) 
			{//駆動許可
				lastError = driveManLgc.LastError;					
				return false;
			}

			// Checked after PermissionDrive, so a cancelled dialog still allows the drive again;
			// it returns false with lastError 0, which DriverWriteFunctionImpl treats as nothing
			// to report.
			if( nvLgc.Result == DialogResult.Cancel ) 
			{
				//キャンセル時はオンラインデータは反映させない
				return false;
			}

			//オンラインデータに反映
			//オンラインデータ処理
			if(!onlineDataManLgc.ReflectionOnlineData()) 
			{//オンラインデータを反映させる
				// Reached only after a completed, uncancelled write.
				lastError=onlineDataManLgc.LastError;			//エラーコード
				return false;
			}

			return true;
		}
		#endregion

		#region プロパティ	
		public virtual int LastError 
		{
			get                 
			{ 
				return lastError;
			}
		}
		#endregion

		#region プロテクト
		protected virtual void SetDriveManLgc(object o) 
		{
			driveManLgc=(DriveManageLogic)o;
		}
		protected virtual void SetNvLgc(object o) 
		{
			nvLgc=(NvLogic)o;
		}
		protected virtual void SetOnDataManLgc(object o) 
		{
			onlineDataManLgc=(OnlineDataManageLogic)o;
		}
		protected virtual void SetShNvLgc(object o) 
		{
			shNvLgc=(NvLogic)o;
		}
		#endregion
		private int GetLastError(int errorCode)
		{
			// For example 833 (0x341) becomes 0x18400341.
			return errorCode + 0x18000000 + 0x400000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
