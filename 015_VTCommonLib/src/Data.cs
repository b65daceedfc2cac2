/*
 * Holds one command's 32-bit value, its allowed range and its default, on top of the header,
 * command and option bytes kept by CommandDataBase. SetValue and InitValue write the value and
 * raise two modified flags, one for sending and one for storing, which callers clear separately
 * once they have acted on them. The value lives in an explicit-layout union, so the same four
 * bytes can be read or written as an int, two shorts or four bytes. The command and response views
 * are aliases of one another. A formatter given at construction is exposed through Protocol, and
 * Clone returns a shallow copy.
 */
using System;
using System.Runtime.InteropServices;
using MEXE02CommonLib;

namespace VTCommonLib
{
	/////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// コマンドを格納するクラス
	/// </summary>
	/////////////////////////////////////////////////////////////////////////
	public class Data : CommandDataBase ,ICloneable,ILastError,ICommandData
	{
		protected int lastError = 0;

		/// <summary>
		/// Fixed at construction because it is readonly; a clone shares the same formatter
		/// instance.
		/// </summary>
		protected readonly ICommandProtocolFormatter pf = null;

		/// <summary>
		/// Inclusive bounds for SetValue; both start at 0, so until Min or Max is set only the
		/// value 0 is accepted.
		/// </summary>
		protected int max = 0;
		protected int min = 0;
		/// <summary>
		/// The value that InitValue writes back into the union, with no range check.
		/// </summary>
		protected int defaultVal = 0;
		protected UnionData data;
		/// <summary>
		/// SetValue and InitValue raise both flags; each flag has its own clear, so sending and
		/// storing can be acknowledged independently.
		/// </summary>
		protected bool isDownloadModify = false;
		protected bool isSaveModify = false;
          
		/// <summary>
		/// Every member lies within byte offsets 0 to 3, so the struct is four bytes wide and all
		/// members overlay the same storage.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		protected struct UnionData
		{
			/// <summary>
			/// On a little-endian machine, offset 0 is the least significant byte; for example,
			/// CmdData = 0x12345678 gives CmdData0 = 0x78, CmdData3 = 0x12, CmdData01 = 0x5678 and
			/// CmdData23 = 0x1234.
			/// </summary>
			[FieldOffset(0)]public int      CmdData;
			[FieldOffset(0)]public short    CmdData01;
			[FieldOffset(2)]public short    CmdData23;
			[FieldOffset(0)]public byte     CmdData0;
			[FieldOffset(1)]public byte     CmdData1;
			[FieldOffset(2)]public byte     CmdData2;
			[FieldOffset(3)]public byte     CmdData3;
			/// <summary>
			/// The Res members repeat the Cmd offsets exactly, so they name the same bytes rather
			/// than separate response storage; writing ResData also changes CmdData, and vice
			/// versa.
			/// </summary>
			[FieldOffset(0)]public int      ResData;
			[FieldOffset(0)]public short    ResData01;
			[FieldOffset(2)]public short    ResData23;
			[FieldOffset(0)]public byte     ResData0;
			[FieldOffset(1)]public byte     ResData1;
			[FieldOffset(2)]public byte     ResData2;
			[FieldOffset(3)]public byte     ResData3;
		};

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="pf">送受信コマンドフォーマットクラス</param>
		/// <param name="cmdHeader">送信コマンドヘッダ</param>
		/// <param name="cmd">送信コマンド</param>
		/// <param name="opt">送信引数</param>
		/// <param name="resHeader">受信コマンドフォーマットクラス</param>
		/////////////////////////////////////////////////////////////////////////
		public Data(ICommandProtocolFormatter pf,byte cmdHeader,byte cmd,byte opt,byte resHeader) : base(cmdHeader,cmd,opt,resHeader)
		{
			// Only the formatter is stored here; the base constructor keeps the header, command,
			// option and response header bytes.
			this. pf = pf;
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// データ取得
		/// </summary>
		/// <returns>コマンドデータ</returns>
		/////////////////////////////////////////////////////////////////////////
		public virtual int GetValue()
		{
			// Reads the four union bytes as one int, so any earlier byte, short or Res write shows
			// up in the result.
			return data.CmdData;
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// データセット
		/// </summary>
		/// <param name="dat">データ</param>
		/// <returns>成功／失敗</returns>
		/////////////////////////////////////////////////////////////////////////
		public virtual int SetValue(int dat)
		{
			// Inclusive range test: with Min 0 and Max 100, 100 passes and 101 returns 0x1400 +
			// 0x14000000 + 0x00090000 = 0x14091400, leaving the value, both flags and lastError
			// unchanged.
			if( dat < min || max < dat )
			{
				return GetLastError(0x00001400);
			}

			// Only an in-range value reaches here; both flags go up so that the send path and the
			// store path each see the change, and 0 means success.
			data.CmdData = dat;
			isDownloadModify = true;
			isSaveModify = true;
			return 0;
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 送信変更フラグの消去
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual void ClearDownloadModify()
		{
			// Clears only the send flag; the store flag stays set until ClearSaveModify.
			isDownloadModify = false;
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 送信変更フラグのセット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual void SetDownloadModify()
		{
			isDownloadModify = true;
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// ストア変更フラグの消去
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual void ClearSaveModify()
		{
			isSaveModify = false;
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 初期化
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual void InitValue()
		{
			// Writes Default without checking it against Min and Max, so an out-of-range default
			// is stored as is; both flags are raised as in SetValue.
			data.CmdData = defaultVal;
			isDownloadModify = true;
			isSaveModify = true;
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// プロトコルフォーマット取得
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual ICommandProtocolFormatter Protocol
		{
			get
			{
				return pf;
			}
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// データ最小値取得／セットプロパティ
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual int Min
		{
			get
			{
				// Neither setter validates against the other bound or against the stored value; a
				// value already outside a newly set range stays until the next SetValue or
				// InitValue.
				return min;
			}
			set
			{
				min = value;
			}
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// データ最大値取得／セットプロパティ
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual int Max
		{
			get
			{
				return max;
			}
			set
			{
				max = value;
			}
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// データ初期値／セットプロパティ
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual int Default
		{
			get
			{
				return defaultVal;
			}
			set
			{
				defaultVal = value;
			}
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 送信変更フラグのセット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual bool DownloadModifyFlag
		{
			get
			{
				// The setter changes only this flag; no other member is affected.
				return isDownloadModify;
			}
			set
			{
				isDownloadModify = value;
			}
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// ストア変更フラグの設定
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual bool SaveModifyFlag
		{
			get
			{
				return isSaveModify;
			}
			set
			{
				isSaveModify = value;
			}
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドデータ取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual int CmdData
		{
			get
			{
				return data.CmdData;
			}
			// A raw write with no range check and no flag change, unlike SetValue; the same holds
			// for the short, byte and Res setters below.
			set
			{
				data.CmdData = value;
			}
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドデータ取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual short CmdData01
		{
			get
			{
				// Lower two bytes of the value on a little-endian machine; CmdData23 holds the
				// upper two.
				return data.CmdData01;
			}
			set
			{
				data.CmdData01 = value;
			}
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドデータ取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual short CmdData23
		{
			get
			{
				return data.CmdData23;
			}
			set
			{
				data.CmdData23 = value;
			}
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドデータ0取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual byte CmdData0
		{
			get
			{
				return data.CmdData0;
			}
			set
			{
				data.CmdData0 = value;
			}
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドデータ1取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual byte CmdData1
		{
			get
			{
				return data.CmdData1;
			}
			set
			{
				data.CmdData1 = value;
			}
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドデータ2取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual byte CmdData2
		{
			get
			{
				return data.CmdData2;
			}
			set
			{
				data.CmdData2 = value;
			}
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドデータ3取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual byte CmdData3
		{
			get
			{
				return data.CmdData3;
			}
			set
			{
				data.CmdData3 = value;
			}
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドオプション取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual byte CmdOpt
		{
			get
			{
				// CmdOpt and ResOpt both read and write the single Opt byte of the base, so
				// setting one changes what the other returns.
				return base.Opt;
			}
			set
			{
				base.Opt = value;
			}
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// レスポンスデータ取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual int ResData
		{
			get
			{
				// Same four bytes as CmdData, so storing a response value replaces the command
				// value held in this object.
				return data.ResData;
			}
			set
			{
				data.ResData = value;
			}
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// レスポンスデータ取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual short ResData01
		{
			get
			{
				return data.ResData01;
			}
			set
			{
				data.ResData01 = value;
			}
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// レスポンスデータ取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual short ResData23
		{
			get
			{
				return data.ResData23;
			}
			set
			{
				data.ResData23 = value;
			}
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// レスポンスデータ0取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual byte ResData0
		{
			get
			{
				return data.ResData0;
			}
			set
			{
				data.ResData0 = value;
			}
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// レスポンスデータ1取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual byte ResData1
		{
			get
			{
				return data.ResData1;
			}
			set
			{
				data.ResData1 = value;
			}
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// レスポンスデータ2取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual byte ResData2
		{
			get
			{
				return data.ResData2;
			}
			set
			{
				data.ResData2 = value;
			}
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// レスポンスデータ3取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual byte ResData3
		{
			get
			{
				return data.ResData3;
			}
			set
			{
				data.ResData3 = value;
			}
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// レスポンスオプション取得／セット
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual byte ResOpt
		{
			get
			{
				return base.Opt;
			}
			set
			{
				base.Opt = value;
			}
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// クローン作成
		/// </summary>
		/// <returns>コピーされたオブジェクト</returns>
		/////////////////////////////////////////////////////////////////////////
		public virtual object Clone()
		{
			// MemberwiseClone copies the union struct by value, so the clone's value, range and
			// flags change independently of the original, while pf and reference fields of the
			// base are shared.
			return this.MemberwiseClone();
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 最終エラーコード取得
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}
		
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 最終エラーコード取得
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>エラーコード</returns>
		/////////////////////////////////////////////////////////////////////////
		private int GetLastError(int errorCode)
		{
			// Adds this class's fixed offset; for example, 0x1400 becomes 0x14091400.
			return (errorCode + 0x14000000 + 0x00090000);
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 最終エラーコードセット
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/////////////////////////////////////////////////////////////////////////
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
