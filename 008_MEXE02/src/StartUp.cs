/*
 * Starts the application. It creates the application object, then parses MEXE02StartUp.xml, takes
 * a named mutex, loads saved registry data and parses MEXE02.xml. Next it changes the number group
 * separator and runs the frame window. A failure before the window runs is reported through
 * ErrorMessageManager and ends Main. After the window closes, registry data is saved only by the
 * process that acquired the mutex, and the earlier culture is restored.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Xml;
using System.Globalization;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// アプリケーションの起動クラスです。
	/// </summary>
	public class StartUp
	{
		private static ApplicationImpl app;
		private static ErrorMessageManager errMesManager;

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();

			// アプリケーションクラスのインスタンスを生成
			app = new ApplicationImpl();

			// エラーメッセージ管理クラスのインスタンスを取得
			errMesManager = ErrorMessageManager.GetErrorMessageManager();
			errMesManager.OwnerWindow = (Form)app.FrameWindow;

			//メモリ上で構成XMLファイルを組み立て
			String path = app.XmlRootPath + "\\MEXE02StartUp.xml";
			XmlDocument doc = new XmlDocument();
			try
			{ 
				doc.Load(path);
			}
			catch(Exception e)
			{
				errMesManager.SetError(GetLastError(257), e.Message, MessageBoxButtons.OK);
				return;
			}

			RootParserImpl parser = new RootParserImpl();
			parser.SetApplication(app);
			if(!parser.Parse(doc.DocumentElement))
			{
				errMesManager.SetError(GetLastError(257), parser.LastError, MessageBoxButtons.OK);
				return;
			}

			//レジストリからデータを復帰
			bool isNeedUpdateRegistry = false; //レジストリの更新が必要かどうか
			Mutex mt;
			try
			{
				string mutexName = app.GetProductName();
				if(!app.MutexName.Equals(""))
					mutexName = app.MutexName;
				mt = new Mutex(false, mutexName);
				// A zero timeout means no blocking. WaitOne returns true only if this process now
				// owns the mutex, so a second instance running at the same time gets false and
				// skips the registry save on exit.
				isNeedUpdateRegistry = mt.WaitOne(0, false);
			}
			catch
			{
				// If the mutex cannot be created or waited on, Main ends without showing any
				// message.
				return;
			}

			RegistryManager regMan = RegistryManager.GetRegistryManager();
			regMan.XmlRootPath = app.XmlRootPath;
			bool isLoaded = regMan.LoadRegistoryData();
			// An error is reported even when loading succeeded, but startup stops only when
			// LoadRegistoryData returned false.
			if(regMan.LastError != 0)
				errMesManager.SetError(GetLastError(2723), regMan.LastError, MessageBoxButtons.OK);
			if(!isLoaded)
				return;

			//メモリ上で構成XMLファイルを組み立て
			string visualPath = app.XmlRootPath + "\\MEXE02.xml";
			XmlDocument subDoc = new XmlDocument();
			try
			{
				subDoc.Load(visualPath);
			}
			catch
			{
				errMesManager.SetError(GetLastError(257), GetLastError(288), MessageBoxButtons.OK);
				return;
			}

			RootParserImpl subParser = new RootParserImpl();
			subParser.SetApplication(app);
			if(!subParser.Parse(subDoc.DocumentElement))
			{
				errMesManager.SetError(GetLastError(257), subParser.LastError, MessageBoxButtons.OK);
				return;
			}

			// 書式設定
			CultureInfo oldCInfo = CultureInfo.CurrentCulture;
			CultureInfo nCInfo = (CultureInfo)(Thread.CurrentThread.CurrentCulture.Clone());
			NumberFormatInfo nfi  = (NumberFormatInfo)(nCInfo.NumberFormat.Clone());
			string groupSeparator = ",";
			// Keeps the group separator distinct from the decimal separator: a decimal separator
			// of "," makes the group separator ".", otherwise it is ",".
			if(oldCInfo.NumberFormat.NumberDecimalSeparator == groupSeparator)
				groupSeparator = ".";
			nfi.NumberGroupSeparator = groupSeparator; 
			nCInfo.NumberFormat = nfi;
			Thread.CurrentThread.CurrentCulture = nCInfo;

			//メインウィンドウ処理
			Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
			// The handlers are attached only here, so exceptions from the parsing steps above
			// never reach them.
			Thread.GetDomain().UnhandledException +=
				new UnhandledExceptionEventHandler(StartUp_UnhandledException);

			Application.Run((Form)app.FrameWindow);

			//レジストリの保存
			if(isNeedUpdateRegistry && !regMan.SaveRegistoryData())
				errMesManager.SetError(GetLastError(2724), regMan.LastError, MessageBoxButtons.OK);

			//書式設定を戻す
			Thread.CurrentThread.CurrentCulture = oldCInfo;
			// Keeps the mutex reachable until this point. Otherwise it could be collected and its
			// handle closed while the window runs, which would let another instance acquire it.
			GC.KeepAlive(mt);
		}

		/// <summary>
		/// Reports the exception with its stack trace and then closes the frame window. That ends
		/// Application.Run, so Main continues to the registry save.
		/// </summary>
		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			string message = e.Exception.Message + "\r\n\r\n" + e.Exception.StackTrace;
			errMesManager.SetError(GetLastError(2563), GetLastError(2564), message, MessageBoxButtons.OK);
			((Form)app.FrameWindow).Close();
		}
		private static void StartUp_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Exception exception = (Exception)e.ExceptionObject;
			if(exception != null)
			{
				String message = exception.Message + "\r\n\r\nSource = \r\n" + exception.Source
					 + "\r\n\r\nStackTrace = \r\n" + exception.StackTrace + "\r\n\r\nTargetSite = \r\n"
					 + exception.TargetSite;
				errMesManager.SetError(GetLastError(2563), GetLastError(2565), message, MessageBoxButtons.OK);
			}
			else
			{
				errMesManager.SetError(GetLastError(2563), GetLastError(2565), MessageBoxButtons.OK);
			}
			((Form)app.FrameWindow).Close();
		}

		private static int GetLastError(int errorCode)
		{
			return(errorCode + (0x04 * 0x1000000) + (0x1A * 0x10000));
		}
	}
}
