/*
 * Implements an open-file command. DoFunction offers a filter built from the registered file
 * logics, the FileOk handler validates the chosen path and refuses files already open, and after
 * OK the path's ACL rules and ReadOnly attribute decide between read-write and read-only access.
 * The logic matching the extension reads a header whose Pid, Sid and revision select a series and
 * system item. The create-document logic makes a document, the file logic fills it from the
 * stream, and the document's window is titled, switched to the system's first view and shown.
 * Failures release the stream and document through ErrorProcess, which reports lastError.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace FileLib
{
	/// <summary>
	/// DoFunction calls createDocLgc once a file has been chosen, so CheckSetLogic should have
	/// passed beforehand.
	/// </summary>
	public class FileOpenFunctionImpl : IFunction,IAddLogic,ILastError
	{
		protected bool breakOperation = false;
		protected int lastError = 0;
		protected IApplication app;
		protected ICreateDocumentLogic createDocLgc = null;
		/// <summary>
		/// Hashtable enumeration order is unspecified, so neither the order of the filter entries
		/// nor which logic wins when two share an extension follows registration order.
		/// </summary>
		protected Hashtable fileLgcTable = new Hashtable();
		protected OpenFileDialog openFileDlg = new OpenFileDialog();
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

		public FileOpenFunctionImpl(IApplication app)
		{
			this.app = app;
			this.openFileDlg.FileOk += new CancelEventHandler(this.OnOpenFileDialogFileOk);
		}
		
		// Methods of IAddLogic

		public virtual bool AddLogic(string key, object o)
		{
			// Objects that are neither kind are ignored but still return true, and a later
			// create-document logic replaces an earlier one.
			if(o is IFileLogic)
			{
				if(fileLgcTable.ContainsKey(key))
				{
					this.SetLastError(ErrorMessageManager.MINOR_LOGIC_KEYNAME_ALREADY_EXIST);
					return false;
				}

				fileLgcTable.Add(key,o);
			}
			else if (o is ICreateDocumentLogic)
			{
				createDocLgc = (ICreateDocumentLogic)o;
			}

			return true;
		}
		
		// Methods of IFunction

		// Properties
		public virtual bool BreakOperation
		{
			get
			{
				return this.breakOperation;
			}
			set
			{
				this.breakOperation = value;
			}
		}

		/// <summary>
		/// Passes only once a create-document logic is set.
		/// </summary>
		public virtual bool CheckSetLogic()
		{
			bool result = true;

			if (createDocLgc == null)
			{
				// SetLastError
				this.SetLastError(ErrorMessageManager.MINOR_LOGIC_KEYNAME_ALREADY_EXIST);
				result = false;
			}

			return result;
		}

		public virtual bool DoFunction()
		{
			this.lastError = 0;

			// create filter
			string filterstr = "";
			IDictionaryEnumerator ide = fileLgcTable.GetEnumerator();
			ArrayList extList = new ArrayList();
			// Each value must be a FileLogicImpl. Filters join with "|", so "A|*.a" and "B|*.b"
			// give "A|*.a|B|*.b". FilterIndex is never set here.
			while(ide.MoveNext())
			{
				FileLogicImpl fileLgc = (FileLogicImpl)ide.Value;
				if(filterstr != "")
					filterstr += "|";
				filterstr += fileLgc.Filter;
				extList.Add(fileLgc.Extension);
			}
			this.openFileDlg.Filter = filterstr;

			string fileName = "";

			// The FileOk handler runs inside ShowDialog; Cancel skips everything below, and
			// DoFunction still returns true.
			if(openFileDlg.ShowDialog(app.FrameWindow) == DialogResult.OK)
			{
				FileStream fs = null;
				IDocument doc = null;

				// get path name
				fileName = this.openFileDlg.FileName;
				// Path.GetExtension keeps the leading dot, so registered Extension values need the
				// dot and lower case to match.
				string ext = Path.GetExtension(fileName).ToLower();
				if(!extList.Contains(ext))
				{
					this.SetLastError(ErrorMessageManager.MINOR_FILE_LOGIC_NOT_ENABLE);
					this.ErrorProcess(fs,doc);
					return false;
				}

				// Exceptions from GetAccessControl and WindowsIdentity are not caught here and
				// leave DoFunction.
				DirectoryInfo dirInfo = new System.IO.DirectoryInfo(fileName);
				System.Security.AccessControl.DirectorySecurity dirSec = dirInfo.GetAccessControl();
				AuthorizationRuleCollection dirAllRules = dirSec.GetAccessRules(true,true,typeof(SecurityIdentifier));
				AuthorizationRuleCollection dirSidRule = dirSec.GetAccessRules(true,true,typeof(NTAccount));

				WindowsIdentity id = WindowsIdentity.GetCurrent();
				bool hasSid = false;
				// True forces read-only access.
				bool hadWriteAttrib = false;
				bool allowWithoutWrite = false, allowWithWrite = false;
				// Every rule naming the user or one of its groups counts; a Deny with WriteData, or
				// Allow rules of which none grants WriteData, force read-only access.
				for(int i = 0 ; i < dirAllRules.Count; i ++)
				{
					FileSystemAccessRule acc = (FileSystemAccessRule)dirAllRules[i];
					if (acc.IdentityReference == id.User)
					{
						hasSid = true;
					}
					else
					{
						for(int j = 0 ; j < id.Groups.Count; j++)
						{
							IdentityReference refid = id.Groups[j];
							if (acc.IdentityReference == refid)
							{
								hasSid = true;
								break;
							}
						}
					}
					if (hasSid)
					{
						bool useWriteData = (acc.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData;
						if (acc.AccessControlType == AccessControlType.Deny)
						{
							hadWriteAttrib = hadWriteAttrib || useWriteData; // Deny
						}
						else
						{
							allowWithoutWrite = allowWithoutWrite || !useWriteData; // Allow
							allowWithWrite = allowWithWrite || useWriteData;
						}
						hasSid = false;
					}
				}

				// Rules from the FileInfo descriptor feed the same three flags as the loop above.
				FileInfo acgFile = new FileInfo(fileName);
				System.Security.AccessControl.FileSecurity acl = acgFile.GetAccessControl();
				AuthorizationRuleCollection allRules = acl.GetAccessRules(true,true,typeof(System.Security.Principal.SecurityIdentifier));
				for(int i = 0 ; i < allRules.Count; i ++)
				{
					FileSystemAccessRule acc = (FileSystemAccessRule)allRules[i];
					if (acc.IdentityReference == id.User)
					{
						hasSid = true;
					}
					else
					{
						for(int j = 0 ; j < id.Groups.Count; j++)
						{
							IdentityReference refid = id.Groups[j];
							if (acc.IdentityReference == refid)
							{
								hasSid = true;
								break;
							}
						}
					}
					if (hasSid)
					{
						bool useWriteData = (acc.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData;
						if (acc.AccessControlType == AccessControlType.Deny)
						{
							hadWriteAttrib = hadWriteAttrib || useWriteData; // Deny
						}
						else
						{
							allowWithoutWrite = allowWithoutWrite || !useWriteData; // Allow
							allowWithWrite = allowWithWrite || useWriteData;
						}
						hasSid = false;
					}
				}
				// Example: only an Allow with ReadData and no WriteData matches, so
				// allowWithoutWrite is true, allowWithWrite is false, and access becomes
				// read-only.
				hadWriteAttrib = hadWriteAttrib || (allowWithoutWrite && !allowWithWrite);
				FileAttributes fa = File.GetAttributes(fileName);
				// The ReadOnly attribute also forces read-only access.
				hadWriteAttrib = hadWriteAttrib || (fa & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
				FileAccess faccess = FileAccess.Read;
				if (hadWriteAttrib)
				{
					faccess = FileAccess.Read;
				}
				else
				{
					faccess = FileAccess.ReadWrite;
				}
				// CreateFileStream returns null on failure; the read-only retry lets the file open
				// when read-write access is refused, and only a second null ends with FileUtil's
				// error.
				fs= FileUtil.CreateFileStream(fileName, FileMode.Open, faccess);
				if(fs == null)
				{
					fs= FileUtil.CreateFileStream(fileName, FileMode.Open, FileAccess.Read);
				}
				if(fs == null)
				{
					this.lastError = FileUtil.LastError;
					this.ErrorProcess(fs,doc);
					return false;
				}

				IFileLogic fileLgc = null;
				// The first logic in enumeration order whose Extension equals ext wins, and
				// fileLgc stays null when none matches.
				IDictionaryEnumerator idelgc = this.fileLgcTable.GetEnumerator();
				while(idelgc.MoveNext())
				{
					fileLgc = (IFileLogic)idelgc.Value;
					if(fileLgc.Extension == ext)
					{
						break;
					}
					fileLgc = null;
				}
				if(fileLgc == null)
				{
					this.SetLastError(ErrorMessageManager.MINOR_NO_MATCH_FILELOGIC);
					this.ErrorProcess(fs,doc);
					return false;
				}
				// get header item
				HeaderItem header = fileLgc.GetHeaderItem(fs);
				// A null header means the logic failed, and its code is read through ILastError,
				// so file logics must implement that interface.
				if(header == null)
				{
					this.lastError = ((ILastError)fileLgc).LastError;
					this.ErrorProcess(fs,doc);
					return false;
				}
				// check system data
				ISeries series = null;
				SystemItem systemItem = null;
				// The first series in GetSeries order that knows this Pid/Sid and whose first
				// revision equals the header's revision wins; {'1','2','\0','9'} gives the
				// revision "12".
				foreach(ISeries sr in this.app.GetSeries())
				{
					SystemItem siTmp = sr.GetSystem(header.Pid,header.Sid);
					if(siTmp != null)
					{
						string buffer = "";
						foreach(char c in header.RevisionBuffer)
						{
							if(c == '\0')break;
							buffer += c;
						}
						if(buffer == sr.Revisions[0])
						{
							series = sr;
							systemItem = siTmp;
							break;
						}
					}
				}
				if((series == null || systemItem == null))
				{
					this.SetLastError(ErrorMessageManager.MINOR_NO_MATCH_SYSTEM);
					this.ErrorProcess(fs,doc);
					return false;
				}
				// create Document
				doc = createDocLgc.CreateDocument(series,systemItem,null);
				if(doc == null)
				{
					this.lastError = ((ILastError)createDocLgc).LastError;
					this.ErrorProcess(fs,doc);
					return false;
				}
				// open file by filelogic
				if(!fileLgc.OpenFile(doc,fs))
				{
					this.lastError = ((ILastError)fileLgc).LastError;
					this.ErrorProcess(fs,doc);
					return false;
				}
				// set file stream for FileManager
				((IFileManager)doc.GetProperty("FileManager")).SetFileStream(fs);
				// set file path and enable to save
				doc.FilePath = fileName;
				doc.IsCanFileSave = true;
				// open view
				ClientWindowManager cliWinMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				// The stream now stays with the FileManager. The window's title is refreshed, its
				// view is switched to the system item's first view manager, and the window is
				// shown.
				cliWinMan.UpdateTitle();
				cliWinMan.ChangeView(systemItem.FirstViewManagerName);
				cliWinMan.Show();
			}
			return true;
		}

		public virtual int LastError
		{
			get
			{
				return this.lastError;
			}
		}
		
		public virtual bool SetDialogTitle(string text)
		{
			this.openFileDlg.Title = text;
			return true;
		}

		/// <summary>
		/// Searches only the series of the toolbar's current document by exact FilePath; returns
		/// null when there is no current document or no match, and also when ToolBarManager is
		/// missing, which also sets lastError.
		/// </summary>
		protected virtual IDocument CheckOpenedPathName(string pathName)
		{
			ToolBarManager toolbar = (ToolBarManager)app.GetProperty("ToolBarManager");
			if(toolbar == null)
			{
				this.SetLastError(ErrorMessageManager.MINOR_ILLIGAL_PROPERTY_NAME);
				return null;
			}
			IDocument doc = toolbar.CurrentDocument;
			IDocument retDoc = null;
			if(doc != null)
			{
				foreach(IDocument d in doc.Series.GetDocumentList())
				{
					if(d.FilePath == pathName)
					{
						retDoc = d;
						break;
					}
				}
			}
			return retDoc;
		}

		/// <summary>
		/// Closes the stream, removes a created document from its series, then shows the generic
		/// open-failed message with lastError as detail; nulling the parameters doesn't affect the
		/// caller.
		/// </summary>
		protected virtual void ErrorProcess(FileStream fs,IDocument doc)
		{
			if(fs != null)
			{
				fs.Close();
				fs = null;
			}
			if(doc != null)
			{
				doc.Series.RemoveDocument(doc);
				doc = null;
			}
			this.errMesManager.SetError(this.GetLastError(ErrorMessageManager.MAJOR_OPEN_FAILED),this.lastError,System.Windows.Forms.MessageBoxButtons.OK);
		}

		/// <summary>
		/// Runs when the user confirms a file; setting e.Cancel keeps the dialog open.
		/// </summary>
		protected virtual void OnOpenFileDialogFileOk(object sender, CancelEventArgs e)
		{
			// check pathname confliction
			String pathName = null;
			try
			{
				pathName = this.openFileDlg.FileName;
				// Computed only to validate the name; any exception cancels with
				// FILEERROR_FILEPATH_INVALID and the exception's message.
				System.IO.Path.GetFullPath(pathName);
			}
			catch(PathTooLongException pEx)
			{
				this.SetLastError(ErrorMessageManager.FILEERROR_FILEPATH_INVALID);
				this.errMesManager.SetError(this.lastError,pEx.Message, System.Windows.Forms.MessageBoxButtons.OK);
				e.Cancel = true;
				return;
			}
			catch(Exception exc)
			{
				this.SetLastError(ErrorMessageManager.FILEERROR_FILEPATH_INVALID);
				this.errMesManager.SetError(this.lastError,exc.Message, System.Windows.Forms.MessageBoxButtons.OK);
				e.Cancel = true;
				return;
			}
			// Check already opened path
			
			IDocument checkDoc = this.CheckOpenedPathName(pathName);
			
			// Check opened file and ask if is has to be closed
			if(checkDoc != null)
			{
				this.SetLastError(ErrorMessageManager.MAJOR_OPEN_OPENED_FILE);
				// Yes closes the already-open document's window and lets the dialog finish,
				// skipping the name check; No keeps the dialog open.
				if(this.errMesManager.SetError(this.lastError,MessageBoxButtons.YesNo,
					pathName) == DialogResult.Yes)
				{
					((ClientWindowManager)checkDoc.GetProperty("ClientWindowManager")).Close();
					checkDoc = null;
					return;
				}
				else
				{
					e.Cancel = true;
					return;
				}
			}
			//  check opened name
			string fname = System.IO.Path.GetFileName(pathName);
			// Only the file name is compared, so a same-named file in another folder is still
			// refused.
			if(FileUtil.IsOpenFileName(this.app, fname))
			{
				this.SetLastError(ErrorMessageManager.MAJOR_OPEN_OPENED_NAME);
				this.errMesManager.SetError(this.lastError,MessageBoxButtons.OK,
					pathName);
				e.Cancel = true;
			}
		}

		//lastErrorへエラー値を設定
		private int GetLastError(int errorCode)
		{
			// Adds the main error code and a fixed module offset to the given code; SetLastError
			// stores the result.
			return (errorCode + ErrorMessageManager.MAINERRORCODE + 393216);
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

	}
}
