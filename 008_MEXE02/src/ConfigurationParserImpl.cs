/*
 * Reads the application configuration from a configman element. Its configuration child sets
 * application-wide values and the registry manager's folders and file names. SetApplication must
 * run first, as both steps use the stored application. The root needs a non-empty keyname
 * attribute, though the value is not used further here. ParseConfiguration applies only attributes
 * that are non-empty, so missing ones keep their current values.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	///  ユーザカスタム情報を解析するクラス
	/// </summary>
	public class ConfigurationParserImpl: ParserImpl,IApplicationSetter
	{
		protected IApplication app;

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public ConfigurationParserImpl()
		{
			parseElementTable.Add("configuration",new ParseElement(ParseConfiguration));
		}
		/// <summary>
		///  アプリケーションマネージャをセットするメソッド
		/// </summary>
		/// <param name="app">セットするアプリケーションマネージャ</param>
		public void SetApplication(IApplication app)
		{
			this.app=app;
			xmlRootPath=app.XmlRootPath;
		}

		// ルート要素のパーサ
		/// <summary>
		///  解析ルート要素のパーサを実装した、デリゲートメソッド
		/// </summary>
		/// <param name="element">解析を行うルート要素</param>
		public override bool Parse(XmlElement element)
		{
			if(element.Name!="configman")
			{
				SetLastError((int)PARSER_ERROR.ROOT_ELEMENT_NAME);
				return false;
			}
			string kname=element.GetAttribute("keyname");
			if(kname.Equals(""))
			{
				SetLastError((int)PARSER_ERROR.FILE_VALUE);
				return false;
			}
			util=new ParserUtil(app);
			return base.Parse(element);
		}

		/// <summary>
		///  configuration要素の解析
		/// </summary>
		/// <param name="element">configuration要素</param>
		protected virtual bool ParseConfiguration(XmlElement element)
		{
			string mutexname=element.GetAttribute("mutexname");
			string productname=element.GetAttribute("productname");
			string title=element.GetAttribute("applicationtitle");
			string appfolder=element.GetAttribute("applicationfolder");
			string applicationcommonfolder=element.GetAttribute("applicationcommonfolder");
			string ucfile=element.GetAttribute("usercustomizedatafilename");
			string urfile=element.GetAttribute("userregistereddatafilename");
			string fileext=element.GetAttribute("fileextension");
			// GetAttribute returns "" for an absent attribute, so an element with all eight
			// attributes missing or empty fails with FILE_VALUE; one non-empty attribute is
			// enough.
			if(mutexname.Equals("")&&productname.Equals("")&&title.Equals("")&&appfolder.Equals("")
				&&applicationcommonfolder.Equals("")&&ucfile.Equals("")&&urfile.Equals("")&&fileext.Equals(""))
			{
				SetLastError((int)PARSER_ERROR.FILE_VALUE);
				return false;
			}
			if(!mutexname.Equals(""))
			{
				app.MutexName=mutexname;
			}
			if(!productname.Equals(""))
			{
				app.SetProductName(productname);
			}
			if(!title.Equals(""))
			{
				// SetApplicationTitle also updates the frame window caption.
				app.SetApplicationTitle(title);
			}
			if(!fileext.Equals(""))
			{
				app.FileExtension=fileext;
			}
			RegistryManager rmgr=RegistryManager.GetRegistryManager();
			// The registry manager's XML root path is set to the application's, whether or not any
			// registry attribute was given.
			rmgr.XmlRootPath=app.XmlRootPath;
			if(!appfolder.Equals(""))
			{
				rmgr.ApplicationFolder=appfolder;
			}
			if(!applicationcommonfolder.Equals(""))
			{
				rmgr.ApplicationCommonFolder=applicationcommonfolder;
			}
			if(!ucfile.Equals(""))
			{
				rmgr.UserCustomizeDataFileName=ucfile;
			}
			if(!urfile.Equals(""))
			{
				rmgr.UserRegisteredDataFileName=urfile;
			}
			// Initialize runs after all folder and file names have been assigned, so it sees the
			// configured values. It runs for every accepted configuration element.
			rmgr.Initialize();

			return true;
		}
		private int GetLastError(int errorCode)
		{
			return (errorCode + (int)PARSER_LEVEL.FORM+(int)MODULE_ID.CONFIGURATION_PARSER);
		}
		private void SetLastError(int errorCode)
		{
			lastError=GetLastError(errorCode);
		}
	}
}
