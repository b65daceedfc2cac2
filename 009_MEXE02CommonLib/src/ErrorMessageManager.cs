/*
 * Shows error messages for numeric codes. The first SetError call loads a message table from
 * ErrorMessage.xml in the executable's folder. Every SetError overload ends in Show, which builds
 * the text from the looked-up message, format arguments, the code in hex and an optional detail
 * code and detail text, then picks a title and icon and shows a MessageBox. Unknown codes fall
 * back to the table's default text, and lookups fall back to the low 16 bits so local codes can
 * share one entry. After SystemShutDownSet no box appears and a default answer is returned
 * instead.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// エラーメッセージ管理クラス（シングルトン）
    /// エラーコードに対応するメッセージを、実行フォルダのメッセージテーブル（ErrorMessage.xml）から
    /// 読んでメッセージボックスで表示します。
    /// </summary>
    public class ErrorMessageManager
    {
        #region コード定数

        /// <summary>
        /// ライブラリ識別（エラーコードの上位）
        /// </summary>
        public enum ID
        {
            CmdList = 0x18000000,
        }

        /// <summary>
        /// 発生箇所（エラーコードのクラス部）
        /// </summary>
        public enum AccessPoint
        {
            WaveSamplingLogic2 = 0x00F00000,
            WaveSamplingLogic2Parser = 0x00F10000,
            WaveSamplingLogic2V2 = 0x00F20000,
            WaveSamplingLogic2V2Parser = 0x00F30000,
            WaveSamplingMultiBankLogic2V2 = 0x00F40000,
            WaveSamplingMultiBankLogic2V2Parser = 0x00F50000,
            WaveSamplingStartFunction = 0x00F60000,
            WaveSamplingLogicParser = 0x00F70000,
            VTWaveSamplingVersionCheckLogicV2 = 0x00F80000,
        }

        // Local codes shared by the online-mode classes.
        public const int NOERR = 0;
        public const int ERR_NOTNAME = 0x301;
        public const int ERR_NODATA = 0x302;
        public const int ERR_NOTUNIQUE = 0x303;
        public const int ERR_NULL_LOGIC = 0x304;
        public const int ERR_XMLORG = 0x305;
        public const int ERR_DOCORG = 0x306;
        public const int ERR_FORMAT = 0x307;
        public const int ERR_ONLINEQUEST = 0x308;

        // File library codes: MAINERRORCODE is the library part, FILE_LOGIC(+SUBERRORCODE) the class part.
        public const int MAINERRORCODE = 0x28000000;
        /// <summary>
        /// A full file code adds these parts: MAINERRORCODE + FILE_LOGIC + FILE_LOGIC_SUBERRORCODE
        /// + MINOR_FILE_LOGIC_NOT_ENABLE is 0x28410201. Its low 16 bits, 0x0201, are what
        /// FindMessage tries when the full code has no entry.
        /// </summary>
        public const int FILE_LOGIC = 0x00400000;
        public const int FILE_LOGIC_SUBERRORCODE = 0x00010000;
        /// <summary>
        /// XMLERROR_INVALID_ELEMENT_NAME and XMLERROR_INVALID_ATTRIBUTE_VALUE equal 289 and 290,
        /// the local codes the parsers add to their own class offsets.
        /// </summary>
        public const int XMLERROR_XML_NOT_FOUND = 0x120;
        public const int XMLERROR_INVALID_ELEMENT_NAME = 0x121;
        public const int XMLERROR_INVALID_ATTRIBUTE_VALUE = 0x122;
        public const int DLL_CANT_ADD_FUNCTION = 0x16B;
        public const int MINOR_LOGIC_KEYNAME_ALREADY_EXIST = 0x169;
        public const int MINOR_ILLIGAL_PROPERTY_NAME = 0x189;
        public const int FILEERROR_FILEPATH_INVALID = 0x200;
        public const int MINOR_FILE_LOGIC_NOT_ENABLE = 0x201;
        public const int MINOR_NO_MATCH_FILELOGIC = 0x202;
        public const int MINOR_NO_MATCH_SYSTEM = 0x203;
        public const int MAJOR_OPEN_FAILED = 0x210;
        public const int MAJOR_OPEN_OPENED_FILE = 0x211;
        public const int MAJOR_OPEN_OPENED_NAME = 0x212;
        public const int MAJOR_OPEN_VIEW_FUNCTION_FAILED = 0x213;

        #endregion

        /// <summary>
        /// メッセージテーブルのファイル名（実行フォルダ）
        /// </summary>
        public const string MESSAGE_FILE_NAME = "ErrorMessage.xml";

        /// <summary>
        /// One parsed message entry. HasIcon separates an icon given in the table, including None,
        /// from an absent one.
        /// </summary>
        private class MessageItem
        {
            public string Text;
            public string Title;
            public MessageBoxIcon Icon;
            public bool HasIcon;
        }

        /// <summary>
        /// Created on the first GetErrorMessageManager call and kept for the rest of the process.
        /// </summary>
        private static ErrorMessageManager instance = null;

        /// <summary>
        /// Null until the first Show. LoadMessageTable replaces it with a table even when the file
        /// is missing, so loading is tried only once.
        /// </summary>
        private Hashtable messageTable = null;
        private string defaultTitle = null;
        /// <summary>
        /// Used for codes without an entry, unless the table root's default attribute overrides it.
        /// </summary>
        private string defaultText = "An error occurred.";
        private bool isShutDown = false;

        private ErrorMessageManager()
        {
        }

        /// <summary>
        /// インスタンス取得
        /// </summary>
        public static ErrorMessageManager GetErrorMessageManager()
        {
            if (instance == null)
            {
                instance = new ErrorMessageManager();
            }
            return instance;
        }

        /// <summary>
        /// メッセージボックスのオーナーウィンドウ
        /// </summary>
        public Form OwnerWindow { get; set; }

        /// <summary>
        /// シャットダウン中に設定します。以後メッセージボックスは表示しません。
        /// </summary>
        public void SystemShutDownSet()
        {
            // Nothing clears the flag, so all later SetError calls return DefaultResult without
            // showing anything.
            isShutDown = true;
        }

        #region SetError

        /// <summary>
        /// エラーコードのメッセージを表示します（args はメッセージの {0},{1}… に入ります）。
        /// </summary>
        public DialogResult SetError(int code, MessageBoxButtons buttons, params string[] args)
        {
            // Null args or an empty array leave the message text unformatted.
            return Show(code, null, null, buttons, args);
        }

        /// <summary>
        /// エラーコードのメッセージに詳細コードを添えて表示します。
        /// </summary>
        public DialogResult SetError(int code, int detailCode, MessageBoxButtons buttons)
        {
            return Show(code, detailCode, null, buttons, null);
        }

        /// <summary>
        /// エラーコードのメッセージに詳細文字列を添えて表示します。
        /// </summary>
        public DialogResult SetError(int code, string detail, MessageBoxButtons buttons)
        {
            return Show(code, null, detail, buttons, null);
        }

        /// <summary>
        /// エラーコードのメッセージに詳細コードと詳細文字列を添えて表示します。
        /// </summary>
        public DialogResult SetError(int code, int detailCode, string detail, MessageBoxButtons buttons)
        {
            return Show(code, detailCode, detail, buttons, null);
        }

        #endregion

        private DialogResult Show(int code, int? detailCode, string detail, MessageBoxButtons buttons, string[] args)
        {
            if (isShutDown)
            {
                return DefaultResult(buttons);
            }
            // Loads the table on first use only; later calls return at once.
            LoadMessageTable();

            MessageItem item = FindMessage(code);
            string text = (item != null) ? item.Text : defaultText;
            if (args != null && args.Length > 0)
            {
                try
                {
                    // Arguments fill {0}, {1} and so on. Broken braces, or more placeholders than
                    // arguments, throw FormatException, and the arguments are then appended one
                    // per line instead.
                    text = string.Format(text, args);
                }
                catch (FormatException)
                {
                    text = text + "\n" + string.Join("\n", args);
                }
            }
            // The code is always appended as eight hex digits, for example 0x122 as (0x00000122).
            text += "\n\n" + string.Format("(0x{0:X8})", code);
            // A detail code of 0 counts as none. Otherwise its hex value and, when an entry
            // exists, its own message text are added on one line.
            if (detailCode.HasValue && detailCode.Value != 0)
            {
                MessageItem detailItem = FindMessage(detailCode.Value);
                text += "\n" + string.Format("Detail: 0x{0:X8}", detailCode.Value);
                if (detailItem != null)
                {
                    text += " " + detailItem.Text;
                }
            }
            if (!string.IsNullOrEmpty(detail))
            {
                text += "\n" + detail;
            }

            // Title order: the entry's title, then the table root's title, then the owner window's
            // caption, then the application's product name.
            string title = (item != null && !string.IsNullOrEmpty(item.Title)) ? item.Title : GetDefaultTitle();
            MessageBoxIcon icon;
            if (item != null && item.HasIcon)
            {
                icon = item.Icon;
            }
            else
            {
                // Without an icon in the table, OK-only boxes show the error icon and boxes
                // offering a choice show the question icon.
                icon = (buttons == MessageBoxButtons.OK) ? MessageBoxIcon.Error : MessageBoxIcon.Question;
            }

            Form owner = OwnerWindow;
            // The owner is used only while it is not disposed, has a handle and is visible.
            // Otherwise the box is shown without an owner on the calling thread.
            if (owner != null && !owner.IsDisposed && owner.IsHandleCreated && owner.Visible)
            {
                if (owner.InvokeRequired)
                {
                    // From another thread, the box is shown through Invoke on the owner's UI
                    // thread, and the caller waits for the answer.
                    return (DialogResult)owner.Invoke(new Func<DialogResult>(
                        () => MessageBox.Show(owner, text, title, buttons, icon)));
                }
                return MessageBox.Show(owner, text, title, buttons, icon);
            }
            return MessageBox.Show(text, title, buttons, icon);
        }

        private static DialogResult DefaultResult(MessageBoxButtons buttons)
        {
            // Answers given during shutdown: No for yes/no boxes, Cancel for OKCancel and
            // RetryCancel, and OK for everything else, including AbortRetryIgnore.
            switch (buttons)
            {
                case MessageBoxButtons.YesNo:
                case MessageBoxButtons.YesNoCancel:
                    return DialogResult.No;
                case MessageBoxButtons.OKCancel:
                case MessageBoxButtons.RetryCancel:
                    return DialogResult.Cancel;
                default:
                    return DialogResult.OK;
            }
        }

        private string GetDefaultTitle()
        {
            if (defaultTitle != null)
            {
                return defaultTitle;
            }
            if (OwnerWindow != null && !string.IsNullOrEmpty(OwnerWindow.Text))
            {
                return OwnerWindow.Text;
            }
            return Application.ProductName;
        }

        /// <summary>
        /// コードに一致するメッセージ。無ければ下位16ビット（ローカルコード）で探します。
        /// </summary>
        private MessageItem FindMessage(int code)
        {
            // The exact code is tried first, so 0x28410201 without an entry is retried as 0x0201.
            // Codes already within 16 bits look up the same key twice.
            MessageItem item = (MessageItem)messageTable[code];
            if (item == null)
            {
                item = (MessageItem)messageTable[code & 0xFFFF];
            }
            return item;
        }

        /// <summary>
        /// メッセージテーブルを読み込みます。
        /// &lt;messagetable title="..." default="..."&gt;&lt;message code="0x041A0101" [title] [icon]&gt;text&lt;/message&gt;…
        /// </summary>
        private void LoadMessageTable()
        {
            if (messageTable != null)
            {
                return;
            }
            messageTable = new Hashtable();
            // The path comes from the executable folder reported by AssemblyManager, not from the
            // working directory.
            string path = Path.Combine(AssemblyManager.GetInstance().GetExePath(), MESSAGE_FILE_NAME);
            if (!File.Exists(path))
            {
                return;
            }
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external entities and DTDs referenced by the file are not
                // fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                XmlElement root = xmlDoc.DocumentElement;
                if (root.HasAttribute("title"))
                {
                    defaultTitle = root.GetAttribute("title");
                }
                if (root.HasAttribute("default"))
                {
                    defaultText = root.GetAttribute("default");
                }
                foreach (XmlNode node in root.GetElementsByTagName("message"))
                {
                    XmlElement element = (XmlElement)node;
                    string codeStr = element.GetAttribute("code").Trim();
                    // Codes may be hex with a 0x prefix in either case, or plain decimal. A bad
                    // code throws and ends the loop.
                    int code = codeStr.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                        ? Convert.ToInt32(codeStr.Substring(2), 16) : Convert.ToInt32(codeStr);
                    MessageItem item = new MessageItem();
                    // A literal backslash-n in the XML text becomes a line break.
                    item.Text = element.InnerText.Replace("\\n", "\n");
                    item.Title = element.GetAttribute("title");
                    string icon = element.GetAttribute("icon");
                    if (!icon.Equals(""))
                    {
                        // Icon names match MessageBoxIcon members case-insensitively, such as
                        // warning or Information.
                        item.Icon = (MessageBoxIcon)Enum.Parse(typeof(MessageBoxIcon), icon, true);
                        item.HasIcon = true;
                    }
                    // This is an assignment, not Add, so a repeated code keeps the last entry.
                    messageTable[code] = item;
                }
            }
            catch (Exception)
            {
                // A broken table leaves the messages loaded so far; codes are still shown.
            }
        }
    }
}
