/*
 * Implements an open-file command. DoFunction builds the dialog's filter list from the file logics
 * registered through AddLogic and shows the dialog, and the FileOk handler rejects invalid or
 * already-open paths before the dialog closes. After OK, the chosen path's ACL rules and ReadOnly
 * attribute decide between read-write and read-only access, the logic matching the extension reads
 * a header, and the header's Pid, Sid and revision select a series and system item. The
 * create-document logic then builds the document, the file logic fills it from the stream, the
 * stream passes to the document's FileManager, and the document's SubFileOpenFunction opens the
 * view. Every failure after OK goes through ErrorProcess.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace FileLib
{
	/// <summary>
	/// AddLogic must supply a create-document logic before DoFunction runs, because DoFunction
	/// calls createDocLgc once a file has been chosen; CheckSetLogic reports whether that holds.
	/// </summary>
	public class FileOpenFunction2Impl : IFunction, IAddLogic, ILastError
	{
		protected bool breakOperation = false;
		/// <summary>
		/// Holds either a code composed by SetLastError or a code copied from a collaborator;
		/// DoFunction resets it to 0 at the start of each call.
		/// </summary>
		protected int lastError = 0;
		protected IApplication app;
		protected ICreateDocumentLogic createDocLgc = null;
		/// <summary>
		/// Keeps file logics in registration order, which is the order of the filter entries and of
		/// the extension search, so the FilterIndex count below lines up with it.
		/// </summary>
		protected OrderedDictionary fileLgcTable = new OrderedDictionary();
		/// <summary>
		/// One dialog is reused for every call, and its FileOk handler is attached once in the
		/// constructor.
		/// </summary>
		protected OpenFileDialog openFileDlg = new OpenFileDialog();
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		/// <summary>
		/// Key of the file logic whose filter is preselected; null or an unknown key leaves the
		/// first filter selected.
		/// </summary>
		protected string filterIndexName = null;

		public FileOpenFunction2Impl(IApplication app)
		{
			this.app = app;
			this.openFileDlg.FileOk += new CancelEventHandler(this.OnOpenFileDialogFileOk);
		}

		// Methods of IAddLogic
		public virtual bool AddLogic(string key, object o)
		{
			// Objects that are neither kind are ignored but still return true, and a later
			// create-document logic replaces an earlier one.
			if (o is IFileLogic)
			{
				if (fileLgcTable.Contains(key))
				{
					this.SetLastError(ErrorMessageManager.MINOR_LOGIC_KEYNAME_ALREADY_EXIST);
					return false;
				}

				fileLgcTable.Add(key, o);
			}
			else if (o is ICreateDocumentLogic)
			{
				createDocLgc = (ICreateDocumentLogic)o;
			}

			return true;
		}
		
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
		
		// Methods
		public virtual bool CheckSetLogic()
		{
			// Passes only once a create-document logic has been added; file logics are not
			// checked.
			bool result = true;

			if (createDocLgc == null)
			{
				this.SetLastError(ErrorMessageManager.MINOR_LOGIC_KEYNAME_ALREADY_EXIST);
				result = false;
			}

			return result;
		}
		
		public virtual bool DoFunction()
		{
			this.lastError = 0;

			// FilterIndex is 1-based, and idx stays 1 unless a key equals filterIndexName.
			// Example: keys "a" and "b" with filterIndexName "b" give idx 2, and filters "A|*.a"
			// and "B|*.b" join to "A|*.a|B|*.b".
			int idx = 1;
			string filterstr = "";
			IDictionaryEnumerator ide = fileLgcTable.GetEnumerator();
			ArrayList extList = new ArrayList();
			int count = 1;
			while(ide.MoveNext())
			{
				if ((string)ide.Key == filterIndexName)
				{
					idx = count;
				}
				// Each value must be a FileLogicImpl, and each Filter should be a whole
				// description|pattern pair so that joining with "|" keeps the pairs aligned.
				FileLogicImpl fileLgc = (FileLogicImpl)ide.Value;
				if(filterstr != "")
					filterstr += "|";
				filterstr += fileLgc.Filter;
				extList.Add(fileLgc.Extension);
				count++;
			}
			this.openFileDlg.Filter = filterstr;
			this.openFileDlg.FilterIndex = idx;

			string fileName = "";

			// OnOpenFileDialogFileOk runs inside ShowDialog and can keep the dialog open; Cancel
			// skips everything below, and DoFunction still returns true.
			if(openFileDlg.ShowDialog(app.FrameWindow) == DialogResult.OK)
			{
				FileStream fs = null;
				IDocument doc = null;

				// get path name
				fileName = this.openFileDlg.FileName;
				// Path.GetExtension keeps the leading dot, so a registered Extension must have the
				// dot and be in lower case to match, e.g. "Data.ABC" gives ".abc".
				string ext = Path.GetExtension(fileName).ToLower();
				if(!extList.Contains(ext))
				{
					this.SetLastError(ErrorMessageManager.MINOR_FILE_LOGIC_NOT_ENABLE);
					// fs and doc are still null here, so ErrorProcess only reports the error.
					this.ErrorProcess(fs,doc);
					return false;
				}


				// True forces read-only access; Deny rules, allow-only rules and the ReadOnly
				// attribute can each raise it.
				bool hadWriteAttrib = false;
				// Mono has no Windows ACLs (GetAccessControl throws): there the ReadOnly attribute and
				// the read-write open below decide.
				try {
				// Rules are read from the chosen path's security descriptor through DirectoryInfo
				// and then again through FileInfo below; both loops feed the same flags.
				DirectoryInfo dirInfo = new System.IO.DirectoryInfo(fileName);
				System.Security.AccessControl.DirectorySecurity dirSec = dirInfo.GetAccessControl();
				AuthorizationRuleCollection dirAllRules = dirSec.GetAccessRules(true,true,typeof(SecurityIdentifier));
				AuthorizationRuleCollection dirSidRule = dirSec.GetAccessRules(true,true,typeof(NTAccount));

				WindowsIdentity id = WindowsIdentity.GetCurrent();
				bool hasSid = false;
				bool allowWithoutWrite = false, allowWithWrite = false;
				// Every rule that names the current user or one of its groups counts.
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
						// A Deny rule holding WriteData forces read-only access, and so do Allow
						// rules of which none holds it; the flag is only ever raised, never cleared.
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
						// hasSid is reset so the next rule starts clean.
						hasSid = false;
					}
				}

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
				// Example: the user's only matching rule is an Allow with ReadData and no
				// WriteData, so allowWithoutWrite is true, allowWithWrite is false, and access
				// becomes read-only. One more Allow holding WriteData would restore read-write
				// unless a Deny holds WriteData.
				hadWriteAttrib = hadWriteAttrib || (allowWithoutWrite && !allowWithWrite);
				} catch (Exception e) when (e is PlatformNotSupportedException || e is NotImplementedException) { }
				FileAttributes fa = File.GetAttributes(fileName);
				// The ReadOnly attribute forces read-only access whether or not the ACL check ran.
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
				// CreateFileStream signals failure with null. The read-only retry lets the file
				// open even when read-write access is refused, and only a second null ends with
				// FileUtil's error.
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
				// The first logic in registration order whose Extension equals ext wins; resetting
				// fileLgc to null each round leaves null when none matches.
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
				// revision equals the header's revision wins. The revision is the buffer up to its
				// first NUL: {'1','2','\0','9'} gives "12".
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
				if(systemItem is SystemItem2 && header is HeaderItem2)
				{
					((SystemItem2)systemItem).Sid0 = ((HeaderItem2)header).Sid0;
					((SystemItem2)systemItem).Sid1 = ((HeaderItem2)header).Sid1;
					Hashtable tableActuator = ((SystemItem2)systemItem).ActuatorTable;
					foreach(string keyname in tableActuator.Keys)
					{
						ActuatorItem actItem = (ActuatorItem)tableActuator[keyname];
						if (actItem.Sid0 == ((SystemItem2)systemItem).Sid0 && actItem.Sid1 == ((SystemItem2)systemItem).Sid1)
						{
							((SystemItem2)systemItem).ActuatorName = keyname;
							break;
						}
					}
				}
				else if(systemItem is SystemItem2 && header != null)
				{
					((SystemItem2)systemItem).Sid0 = 0;
					((SystemItem2)systemItem).Sid1 = 0;
					Hashtable tableActuator = ((SystemItem2)systemItem).ActuatorTable;
					foreach(string keyname in tableActuator.Keys)
					{
						ActuatorItem actItem = (ActuatorItem)tableActuator[keyname];
						if (actItem.Sid0 == ((SystemItem2)systemItem).Sid0 && actItem.Sid1 == ((SystemItem2)systemItem).Sid1)
						{
							((SystemItem2)systemItem).ActuatorName = keyname;
							break;
						}
					}
				}
				// The header is passed on as well; a null document takes its code through
				// ILastError from the create-document logic.
				doc = createDocLgc.CreateDocument(series,systemItem,header);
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
				// From here the open stream stays with the document's FileManager; only the
				// failure paths below close it, through ErrorProcess.
				doc.IsCanFileSave = true;
				// open view by sub file open function
				IFunction subFileOpenFunc = doc.GetFunction("SubFileOpenFunction");
				// A missing or failing SubFileOpenFunction shows its own message first;
				// ErrorProcess then shows the generic open-failed message, removes the document
				// and closes its window.
				if(subFileOpenFunc == null)
				{
					this.errMesManager.SetError(this.GetLastError(ErrorMessageManager.MAJOR_OPEN_VIEW_FUNCTION_FAILED),System.Windows.Forms.MessageBoxButtons.OK);
					this.ErrorProcess(fs,doc);
					return false;
				}
				if(!subFileOpenFunc.DoFunction())
				{
					this.lastError = ((ILastError)subFileOpenFunc).LastError;
					this.errMesManager.SetError(this.lastError,System.Windows.Forms.MessageBoxButtons.OK);
					this.ErrorProcess(fs,doc);
					return false;
				}
			}
			// Reached after a successful open and also when the dialog was cancelled.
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
		/// Searches only the series of the toolbar's current document and compares FilePath by
		/// exact string. Returns null when there is no current document or no match, and also when
		/// ToolBarManager is missing, which also sets lastError.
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
		/// Closes the stream, removes a created document from its series and closes its window (the
		/// SubFileOpenFunction may have shown it), then shows the generic
		/// open-failed message with lastError as detail. Nulling the parameters has no effect for
		/// the caller.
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
				((ClientWindowManager)doc.GetProperty("ClientWindowManager")).Close();
				doc = null;
			}
			// The major code is composed only for this message, and lastError, as set by the
			// failing step, goes along as the detail.
			this.errMesManager.SetError(this.GetLastError(ErrorMessageManager.MAJOR_OPEN_FAILED),this.lastError,System.Windows.Forms.MessageBoxButtons.OK);
		}

		/// <summary>
		/// Runs when the user confirms a file in the dialog; setting e.Cancel keeps the dialog open
		/// so that another file can be picked.
		/// </summary>
		protected virtual void OnOpenFileDialogFileOk(object sender, CancelEventArgs e)
		{
			// check pathname confliction
			String pathName = null;
			try
			{
				pathName = this.openFileDlg.FileName;
				// The full path is computed only to validate the name, and its result is
				// discarded; any exception cancels with FILEERROR_FILEPATH_INVALID and shows the
				// exception's message.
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
				// Yes closes the window of the already-open document and lets the dialog finish,
				// skipping the name check below; No keeps the dialog open.
				this.SetLastError(ErrorMessageManager.MAJOR_OPEN_OPENED_FILE);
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
			if(FileUtil.IsOpenFileName(this.app, fname))
			{
				this.SetLastError(ErrorMessageManager.MAJOR_OPEN_OPENED_NAME);
				this.errMesManager.SetError(this.lastError,MessageBoxButtons.OK,
					pathName);
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Takes effect at the next DoFunction call, when the key is matched against the registered
		/// logic keys.
		/// </summary>
		public virtual bool SetFilterIndex(string indexName)
		{
			this.filterIndexName = indexName;
			return true;
		}

		//lastErrorへエラー値を設定
		private int GetLastError(int errorCode)
		{
			// Adds the module's base codes to the given code; SetLastError stores the sum in
			// lastError.
			return (errorCode + ErrorMessageManager.MAINERRORCODE + ErrorMessageManager.FILE_LOGIC);
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

	}
}
