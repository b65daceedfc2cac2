/*
 * Opens a file whose full path was set in advance through Value, with no dialog, and turns it into
 * a document of the application. DoFunction first checks the extension against the registered file
 * logics. It then derives read-only access from the ACL rules of the path and the file plus the
 * ReadOnly attribute, and opens the stream. Next it reads the header with the matching logic and
 * picks the series and system that the header's IDs and revision fit. It then creates the
 * document, lets the logic fill it, gives the stream to the document's FileManager and runs the
 * document's SubFileOpenFunction. Every failure sets lastError and calls ErrorProcess with
 * whatever stream and document exist so far.
 */
using System;
using System.Collections;
using System.IO;
using MEXE02CommonLib;

namespace FileLib
{
    public class FileOpenWithFilenameFunction2Impl : FileOpenFunction2Impl, IFunctionEx2
    {
        protected string controlName = "";
        /// <summary>
        /// Full path set through Value. DoFunction uses it as is, so it has to be assigned before
        /// each call.
        /// </summary>
        protected string fileName = "";

        public FileOpenWithFilenameFunction2Impl(IApplication app) : base(app) { }

        #region IFunction Members
        public virtual string ControlName
        {
            set
            {
                controlName = value;
            }
        }

        public virtual string Value
        {
            set
            {
                fileName = value;
            }
        }

        public override bool DoFunction()
        {
            lastError = 0;
            FileStream fs = null;
            IDocument doc = null;

            string filePathname = fileName;
            // The match below is exact, so only logics whose Extension is lowercase with the
            // leading dot can match; for example, "A.MX2" gives ".mx2".
            string extension = Path.GetExtension(filePathname).ToLower();

            bool isVaild = false;
            // This only checks that some logic claims the extension. The logic itself is looked up
            // again after the stream is open.
            foreach (object value in fileLgcTable.Values)
            {
                if (((IFileLogic)value).Extension == extension)
                {
                    isVaild = true;
                    break;
                }
            }
            if (!isVaild)
            {
                SetLastError(6834);
                ErrorProcess(fs, doc);
                return false;
            }

            // ディレクトリ権限確認
            DirectoryInfo dirInfo = new DirectoryInfo(filePathname);
            System.Security.AccessControl.DirectorySecurity dirsec = null;
            // If the security descriptor of the path cannot be read, the open ends with
            // MAJOR_OPEN_FAILED before any stream exists.
            try
            {
                dirsec = dirInfo.GetAccessControl();
            }
            catch (Exception)
            {
                SetLastError(ErrorMessageManager.MAJOR_OPEN_FAILED);
                ErrorProcess(fs, doc);
                return false;
            }

            // Explicit and inherited rules are both returned with their identities as SIDs, so
            // they can be compared with the current user's SID and group SIDs.
            System.Security.AccessControl.AuthorizationRuleCollection dirarc =
                dirsec.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));
            System.Security.AccessControl.AuthorizationRuleCollection dirarcf =
                dirsec.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));

            System.Security.Principal.WindowsIdentity dir_user = System.Security.Principal.WindowsIdentity.GetCurrent();

            bool dir_rule1 = false;
            bool dir_rule2 = false;
            bool allowWithoutWrite = false, allowWithWrite = false;
            // Group membership is only searched when the rule's identity is not the user's own
            // SID.
            for (int count = 0; count < dirarc.Count; count++)
            {
                System.Security.AccessControl.FileSystemAccessRule fsar =
                    (System.Security.AccessControl.FileSystemAccessRule)dirarc[count];

                if (fsar.IdentityReference == dir_user.User)
                {
                    dir_rule1 = true;
                }
                else
                {
                    for (int count2 = 0; count2 < dir_user.Groups.Count; count2++)
                    {
                        System.Security.Principal.IdentityReference ct = dir_user.Groups[count2];
                        if (fsar.IdentityReference == ct)
                        {
                            dir_rule1 = true;
                            break;
                        }
                    }
                }

                // Every rule that matches the user or a group counts; a matching Deny rule with
                // WriteData, or Allow rules of which none has it, force read-only.
                if (dir_rule1)
                {
                    // WriteData counts only when its whole bit is set; for example, FullControl
                    // contains it, while ReadAndExecute does not.
                    bool bf = (fsar.FileSystemRights & System.Security.AccessControl.FileSystemRights.WriteData) ==
                        System.Security.AccessControl.FileSystemRights.WriteData;
                    if (fsar.AccessControlType == System.Security.AccessControl.AccessControlType.Deny)
                        dir_rule2 |= bf;
                    else
                    {
                        allowWithoutWrite |= !bf;
                        allowWithWrite |= bf;
                    }

                    // dir_rule1 is cleared so the next rule starts fresh; dir_rule2 carries over, so
                    // read-only from either check holds.
                    dir_rule1 = false;
                }
            }

            // ファイル権限確認
            FileInfo fileInfo = new FileInfo(filePathname);
            // The file's own rules feed the same three flags, so directory and file rules are
            // judged together.
            System.Security.AccessControl.AuthorizationRuleCollection fileArc =
                fileInfo.GetAccessControl().GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));

            for (int count = 0; count < fileArc.Count; count++)
            {
                System.Security.AccessControl.FileSystemAccessRule fsar =
                    (System.Security.AccessControl.FileSystemAccessRule)fileArc[count];

                if (fsar.IdentityReference == dir_user.User)
                {
                    dir_rule1 = true;
                }
                else
                {
                    for (int count2 = 0; count2 < dir_user.Groups.Count; count2++)
                    {
                        System.Security.Principal.IdentityReference ct = dir_user.Groups[count2];
                        if (fsar.IdentityReference == ct)
                        {
                            dir_rule1 = true;
                            break;
                        }
                    }
                }

                if (dir_rule1)
                {
                    bool bf = (fsar.FileSystemRights & System.Security.AccessControl.FileSystemRights.WriteData) ==
                        System.Security.AccessControl.FileSystemRights.WriteData;
                    if (fsar.AccessControlType == System.Security.AccessControl.AccessControlType.Deny)
                        dir_rule2 |= bf;
                    else
                    {
                        allowWithoutWrite |= !bf;
                        allowWithWrite |= bf;
                    }

                    dir_rule1 = false;
                }
            }

            // Example: a matching Allow rule with only Read rights and no matching Allow rule with
            // WriteData gives allowWithoutWrite true and allowWithWrite false, so the file opens
            // read-only. A single matching Allow rule with WriteData, from either the directory or
            // the file, removes this cause.
            dir_rule2 |= allowWithoutWrite && !allowWithWrite;
            // ファイル属性確認
            FileAttributes fa = FileAttributes.Normal;
            fa = File.GetAttributes(filePathname);
            // The ReadOnly attribute by itself also forces read-only access.
            dir_rule2 |= ((fa & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);

            FileAccess fAccess = FileAccess.Read;
            if (dir_rule2)
            {
                fAccess = FileAccess.Read;
            }
            else
            {
                fAccess = FileAccess.ReadWrite;
            }

            fs = FileUtil.CreateFileStream(filePathname, FileMode.Open, fAccess);
            if (fs == null)
            {
                // If the ReadWrite open fails, one retry asks for Read only. The document can then
                // still open, read-only, even when the ACL checks allowed writing.
                fs = FileUtil.CreateFileStream(filePathname, FileMode.Open, FileAccess.Read);
            }
            // Only a failure of both attempts ends here, taking FileUtil's error code.
            if (fs == null)
            {
                lastError = FileUtil.LastError;
                ErrorProcess(fs, doc);
                return false;
            }

            IFileLogic fileLgc = null;
            // Same extension match as above, but this time the logic is kept. The first entry in
            // the table's enumeration order with that extension wins.
            System.Collections.IDictionaryEnumerator itr = fileLgcTable.GetEnumerator();
            while (itr.MoveNext())
            {
                fileLgc = (IFileLogic)itr.Value;
                if (fileLgc.Extension == extension)
                {
                    break;
                }
                fileLgc = null;
            }

            if (fileLgc == null)
            {
                SetLastError(6829);
                ErrorProcess(fs, doc);
                return false;
            }

            // The chosen logic reads the header from the freshly opened stream. A null result
            // takes the logic's error code.
            HeaderItem file_info = fileLgc.GetHeaderItem(fs);
            if (file_info == null)
            {
                lastError = fileLgc.LastError;
                ErrorProcess(fs, doc);
                return false;
            }

            ISeries series = null;
            SystemItem sys_info = null;
            // The first series is chosen whose GetSystem accepts the header's Pid and Sid and
            // whose first revision equals the header's revision text. A series with a matching
            // system but another revision is skipped.
            foreach (ISeries ser in app.GetSeries())
            {
                SystemItem ret = ser.GetSystem(file_info.Pid, file_info.Sid);

                if (ret != null)
                {
                    string work = "";
                    // The revision buffer is read up to its first NUL; for example,
                    // '1','0','\0','x' gives "10". A buffer with no NUL is used whole.
                    foreach (char c in file_info.RevisionBuffer)
                    {
                        if (c == '\0')
                        {
                            break;
                        }
                        work += c.ToString();
                    }

                    if ((work == ser.Revisions[0]))
                    {
                        series = ser;
                        sys_info = ret;
                        break;
                    }
                }
            }
            if (series == null || sys_info == null)
            {
                SetLastError(6822);
                ErrorProcess(fs, doc);
                return false;
            }

            // A HeaderItem2 supplies Sid0 and Sid1 for the system, while a plain header sets both
            // to 0. In either case, the first actuator key in Hashtable enumeration order whose
            // item carries the same pair becomes ActuatorName. If no key matches, ActuatorName is
            // left untouched.
            if (sys_info is SystemItem2 && file_info is HeaderItem2)
            {
                ((SystemItem2)sys_info).Sid0 = ((HeaderItem2)file_info).Sid0;
                ((SystemItem2)sys_info).Sid1 = ((HeaderItem2)file_info).Sid1;

                Hashtable actName = ((SystemItem2)sys_info).ActuatorTable;
                foreach (string key in actName.Keys)
                {
                    ActuatorItem actItem = (ActuatorItem)actName[key];
                    if (actItem.Sid0 == ((SystemItem2)sys_info).Sid0 && actItem.Sid1 == ((SystemItem2)sys_info).Sid1)
                    {
                        ((SystemItem2)sys_info).ActuatorName = key;
                        break;
                    }
                }
            }
            else if (sys_info is SystemItem2 && file_info != null) //MEXE00対応
            {
                ((SystemItem2)sys_info).Sid0 = 0;
                ((SystemItem2)sys_info).Sid1 = 0;

                Hashtable actName = ((SystemItem2)sys_info).ActuatorTable;
                foreach (string key in actName.Keys)
                {
                    ActuatorItem actItem = (ActuatorItem)actName[key];
                    if (actItem.Sid0 == ((SystemItem2)sys_info).Sid0 && actItem.Sid1 == ((SystemItem2)sys_info).Sid1)
                    {
                        ((SystemItem2)sys_info).ActuatorName = key;
                        break;
                    }
                }
            }

            // From here on a document may exist, so the failure paths pass both stream and
            // document to ErrorProcess.
            doc = createDocLgc.CreateDocument(series, sys_info, null);
            if (doc == null)
            {
                lastError = createDocLgc.LastError;
                ErrorProcess(fs, doc);
                return false;
            }

            if (!fileLgc.OpenFile(doc, fs))
            {
                lastError = fileLgc.LastError;
                ErrorProcess(fs, doc);
                return false;
            }

            ((IFileManager)doc.GetProperty("FileManager")).SetFileStream(fs);

            // The stream is not closed here; it now belongs to the document's FileManager.
            // FilePath and IsCanFileSave let a later plain save overwrite this same file through
            // that stream.
            doc.FilePath = filePathname;
            doc.IsCanFileSave = true;

            // The follow-up step is looked up by name in the document. A missing entry and a
            // failed run are both shown through errMesManager as well as returned.
            IFunction func = doc.GetFunction("SubFileOpenFunction");
            if (func == null)
            {
                // Example: 394 with this class's facility gives 0x18A + 0x28000000 + 0x170000 =
                // 0x2817018A.
                errMesManager.SetError(GetLastError(394), System.Windows.Forms.MessageBoxButtons.OK);
                ErrorProcess(fs, doc);
                return false;
            }

            if (!func.DoFunction())
            {
                lastError = func.LastError;
                errMesManager.SetError(lastError, System.Windows.Forms.MessageBoxButtons.OK);
                ErrorProcess(fs, doc);
                return false;
            }

            return true;
        }
        #endregion

        private int GetLastError(int errorCode)
        {
            // Facility 23 puts codes in the 0x2817xxxx range; for example, 6834 gives 0x28171AB2.
            int rootFacility = 23;

            return (errorCode + 0x28000000 + (rootFacility << 16));
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
