using System;
using System.Collections;
using System.IO;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Stores the waveform favorites: per group (a system's RegTypeName) a folder tree whose entries
	/// hold a comment and the registry values saved with them. The store is the user data file
	/// named by RegistryManager.UserRegisteredDataFileName, in the same format as the export file:
	/// &lt;userdataroot&gt;&lt;group name&gt;&lt;path name&gt;…&lt;data name comment&gt;&lt;value key value/&gt;….
	/// A path is a folder path like "\A\B" ("" is the group itself).
	/// </summary>
	public class FavoriteManager : ILastError
	{
		private const string XML_ROOT = "userdataroot";
		private const string XML_GROUP = "group";
		private const string XML_PATH = "path";
		private const string XML_DATA = "data";
		private const string XML_VALUE = "value";
		// Limits of the WAVE_FAVORITE_*_OVERCOUNT messages.
		private const int MAX_DATA_COUNT = 100;
		private const int MAX_DIR_COUNT = 100;
		private const int MAX_DIR_RANK = 10;

		private static FavoriteManager instance = null;

		private XmlDocument favDoc = null;
		private XmlElement cripElement = null;
		private XmlDocument importXmlDocument = null;
		private Hashtable importPathTable = new Hashtable();
		private int lastError = 0;

		private FavoriteManager()
		{
		}

		public static FavoriteManager GetFavoriteManager()
		{
			if (instance == null)
			{
				instance = new FavoriteManager();
			}
			return instance;
		}

		public int LastError
		{
			get { return lastError; }
		}

		#region store

		private string FilePath
		{
			get
			{
				RegistryManager regMan = RegistryManager.GetRegistryManager();
				return Path.Combine(Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					regMan.ApplicationFolder), regMan.UserRegisteredDataFileName);
			}
		}

		/// <summary>
		/// Reads the store on first use; a missing or unreadable file starts an empty one.
		/// </summary>
		private XmlDocument Document
		{
			get
			{
				if (favDoc == null)
				{
					favDoc = new XmlDocument();
					favDoc.XmlResolver = null;
					try
					{
						if (File.Exists(FilePath))
						{
							favDoc.Load(FilePath);
						}
					}
					catch (Exception)
					{
						favDoc = new XmlDocument();
					}
					if (favDoc.DocumentElement == null || favDoc.DocumentElement.Name != XML_ROOT)
					{
						favDoc.RemoveAll();
						favDoc.AppendChild(favDoc.CreateElement(XML_ROOT));
					}
				}
				return favDoc;
			}
		}

		private bool Save()
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
				Document.Save(FilePath);
				return true;
			}
			catch (Exception)
			{
				SetLastError(4852);
				return false;
			}
		}

		private XmlElement GetGroupElement(string group, bool create)
		{
			foreach (XmlNode node in Document.DocumentElement.ChildNodes)
			{
				XmlElement el = node as XmlElement;
				if (el != null && el.Name == XML_GROUP && el.GetAttribute("name") == group)
				{
					return el;
				}
			}
			if (!create)
			{
				return null;
			}
			XmlElement groupEl = Document.CreateElement(XML_GROUP);
			groupEl.SetAttribute("name", group);
			Document.DocumentElement.AppendChild(groupEl);
			return groupEl;
		}

		private static string[] SplitPath(string path)
		{
			return (path ?? "").Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
		}

		private static XmlElement GetChild(XmlElement parent, string elementName, string name)
		{
			foreach (XmlNode node in parent.ChildNodes)
			{
				XmlElement el = node as XmlElement;
				if (el != null && el.Name == elementName && el.GetAttribute("name") == name)
				{
					return el;
				}
			}
			return null;
		}

		private static int CountChildren(XmlElement parent, string elementName)
		{
			int count = 0;
			foreach (XmlNode node in parent.ChildNodes)
			{
				if (node is XmlElement && node.Name == elementName)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// The folder element of a path; the group is created when absent. Sets 393 when a folder
		/// on the path does not exist.
		/// </summary>
		private XmlElement GetFolderElement(string path, string group)
		{
			XmlElement folder = GetGroupElement(group, true);
			foreach (string name in SplitPath(path))
			{
				folder = GetChild(folder, XML_PATH, name);
				if (folder == null)
				{
					SetLastError(393);
					return null;
				}
			}
			return folder;
		}

		/// <summary>
		/// Depth of the deepest folder under (and including) a folder element.
		/// </summary>
		private static int GetFolderHeight(XmlElement folder)
		{
			int height = 0;
			foreach (XmlNode node in folder.ChildNodes)
			{
				if (node is XmlElement && node.Name == XML_PATH)
				{
					height = Math.Max(height, GetFolderHeight((XmlElement)node));
				}
			}
			return height + 1;
		}

		private static Hashtable MakePathTable(XmlElement parent)
		{
			Hashtable table = new Hashtable();
			foreach (XmlNode node in parent.ChildNodes)
			{
				XmlElement el = node as XmlElement;
				if (el == null)
				{
					continue;
				}
				if (el.Name == XML_PATH)
				{
					table[el.GetAttribute("name")] = MakePathTable(el);
				}
				else if (el.Name == XML_DATA)
				{
					table[el.GetAttribute("name")] = el.GetAttribute("comment");
				}
			}
			return table;
		}

		#endregion

		#region tree

		/// <summary>
		/// The folder tree of a group: a folder is a Hashtable, an entry its comment string.
		/// </summary>
		public Hashtable GetPathTable(string group)
		{
			lastError = 0;
			XmlElement groupEl = GetGroupElement(group, false);
			return groupEl == null ? new Hashtable() : MakePathTable(groupEl);
		}

		public bool CheckGroupExist(string group)
		{
			lastError = 0;
			return GetGroupElement(group, false) != null;
		}

		public XmlElement GetGroupXmlElement(string group, bool deep)
		{
			lastError = 0;
			XmlElement groupEl = GetGroupElement(group, false);
			return groupEl == null ? null : (XmlElement)groupEl.CloneNode(deep);
		}

		/// <summary>
		/// True while the folder exists and holds fewer than 100 entries.
		/// </summary>
		public bool CheckAddDataEnable(string path, string group)
		{
			lastError = 0;
			XmlElement folder = GetFolderElement(path, group);
			return folder != null && CountChildren(folder, XML_DATA) < MAX_DATA_COUNT;
		}

		/// <summary>
		/// True while the folder exists and holds fewer than 100 folders.
		/// </summary>
		public bool CheckAddDirEnable(string path, string group)
		{
			lastError = 0;
			XmlElement folder = GetFolderElement(path, group);
			return folder != null && CountChildren(folder, XML_PATH) < MAX_DIR_COUNT;
		}

		/// <summary>
		/// True when the clipped element pasted into the path stays within 10 folder levels.
		/// </summary>
		public bool CheckAddEnableDirRankEnable(string path)
		{
			lastError = 0;
			int height = (cripElement != null && cripElement.Name == XML_PATH) ? GetFolderHeight(cripElement) : 0;
			return SplitPath(path).Length + height <= MAX_DIR_RANK;
		}

		/// <summary>
		/// True when a new folder in the path stays within 10 folder levels.
		/// </summary>
		public bool CheckAddEnableDirRankEnable(string path, string name)
		{
			lastError = 0;
			return SplitPath(path).Length + 1 <= MAX_DIR_RANK;
		}

		/// <summary>
		/// False when dst is src itself or lies inside it, where a folder cannot be pasted.
		/// </summary>
		public bool CheckAreYouMyChild(string src, string dst)
		{
			lastError = 0;
			string[] srcPath = SplitPath(src);
			string[] dstPath = SplitPath(dst);
			if (dstPath.Length < srcPath.Length)
			{
				return true;
			}
			for (int i = 0; i < srcPath.Length; i++)
			{
				if (srcPath[i] != dstPath[i])
				{
					return true;
				}
			}
			return false;
		}

		public bool CreateNewDirectory(string path, string name, string group)
		{
			lastError = 0;
			XmlElement folder = GetFolderElement(path, group);
			if (folder == null)
			{
				return false;
			}
			if (GetChild(folder, XML_PATH, name) != null)
			{
				SetLastError(4812);
				return false;
			}
			XmlElement newEl = Document.CreateElement(XML_PATH);
			newEl.SetAttribute("name", name);
			folder.AppendChild(newEl);
			return Save();
		}

		/// <summary>
		/// Removes the entry name from the folder, or with an empty name the folder itself.
		/// </summary>
		public bool RemoveFavoriteData(string path, string name, string group)
		{
			lastError = 0;
			XmlElement folder = GetFolderElement(path, group);
			if (folder == null)
			{
				return false;
			}
			XmlElement target = (name == "") ? folder : GetChild(folder, XML_DATA, name);
			if (target == null || target.Name == XML_GROUP)
			{
				SetLastError(4811);
				return false;
			}
			target.ParentNode.RemoveChild(target);
			return Save();
		}

		public bool RenameDataName(string path, string oldName, string newName, string group)
		{
			lastError = 0;
			XmlElement folder = GetFolderElement(path, group);
			if (folder == null)
			{
				return false;
			}
			XmlElement target = GetChild(folder, XML_DATA, oldName);
			if (target == null)
			{
				SetLastError(4813);
				return false;
			}
			if (GetChild(folder, XML_DATA, newName) != null)
			{
				SetLastError(4814);
				return false;
			}
			target.SetAttribute("name", newName);
			return Save();
		}

		/// <summary>
		/// Renames the folder the path ends in when it is called oldName, else its sub folder
		/// oldName.
		/// </summary>
		public bool RenameDirName(string path, string oldName, string newName, string group)
		{
			lastError = 0;
			XmlElement folder = GetFolderElement(path, group);
			if (folder == null)
			{
				return false;
			}
			XmlElement target = (folder.Name == XML_PATH && folder.GetAttribute("name") == oldName)
				? folder : GetChild(folder, XML_PATH, oldName);
			if (target == null)
			{
				SetLastError(4813);
				return false;
			}
			if (GetChild((XmlElement)target.ParentNode, XML_PATH, newName) != null)
			{
				SetLastError(4814);
				return false;
			}
			target.SetAttribute("name", newName);
			return Save();
		}

		#endregion

		#region data

		/// <summary>
		/// Saves the current registry values of the keys (in the group) as entry name.
		/// </summary>
		public bool AddFavoriteData(string path, string name, string group, ArrayList regKeyList, string comment)
		{
			lastError = 0;
			XmlElement folder = GetFolderElement(path, group);
			if (folder == null)
			{
				return false;
			}
			RegistryManager regMan = RegistryManager.GetRegistryManager();
			XmlElement data = Document.CreateElement(XML_DATA);
			data.SetAttribute("name", name);
			data.SetAttribute("comment", comment);
			foreach (string key in regKeyList)
			{
				string value = regMan.GetRegistryValue(group, key);
				if (value != null)
				{
					XmlElement valueEl = Document.CreateElement(XML_VALUE);
					valueEl.SetAttribute("key", key);
					valueEl.SetAttribute("value", value);
					data.AppendChild(valueEl);
				}
			}
			folder.AppendChild(data);
			return Save();
		}

		/// <summary>
		/// Writes the values saved with entry name back to the registry.
		/// </summary>
		public bool LoadFavoriteData(string path, string name, string group)
		{
			lastError = 0;
			XmlElement folder = GetFolderElement(path, group);
			XmlElement data = (folder == null) ? null : GetChild(folder, XML_DATA, name);
			if (data == null)
			{
				SetLastError(4803);
				return false;
			}
			RegistryManager regMan = RegistryManager.GetRegistryManager();
			foreach (XmlNode node in data.ChildNodes)
			{
				XmlElement valueEl = node as XmlElement;
				if (valueEl != null && valueEl.Name == XML_VALUE
					&& !regMan.AddRegistryValue(group, valueEl.GetAttribute("key"), valueEl.GetAttribute("value")))
				{
					lastError = regMan.LastError;
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Keeps a copy of the entry name, or with an empty name of the folder, for PasteFavoriteData.
		/// </summary>
		public bool SetCripDataElement(string path, string name, string group)
		{
			lastError = 0;
			XmlElement folder = GetFolderElement(path, group);
			XmlElement source = (folder == null || name == "") ? folder : GetChild(folder, XML_DATA, name);
			if (source == null || source.Name == XML_GROUP)
			{
				SetLastError(4809);
				return false;
			}
			cripElement = (XmlElement)source.CloneNode(true);
			return true;
		}

		public bool PasteFavoriteData(string path, string group)
		{
			lastError = 0;
			if (cripElement == null)
			{
				SetLastError(4821);
				return false;
			}
			XmlElement folder = GetFolderElement(path, group);
			if (folder == null)
			{
				return false;
			}
			if (GetChild(folder, cripElement.Name, cripElement.GetAttribute("name")) != null)
			{
				SetLastError(cripElement.Name == XML_PATH ? 4812 : 4722);
				return false;
			}
			folder.AppendChild(cripElement.CloneNode(true));
			return Save();
		}

		public bool ClearCripElement()
		{
			lastError = 0;
			cripElement = null;
			return true;
		}

		#endregion

		#region import

		public XmlDocument ImportXmlDocment
		{
			set { importXmlDocument = value; }
		}

		/// <summary>
		/// The imported file as group name → folder tree (see GetPathTable).
		/// </summary>
		public Hashtable ImportPathTable
		{
			get { return importPathTable; }
			set { importPathTable = value; }
		}

		public Hashtable GetImportPathTable(string group)
		{
			return (Hashtable)importPathTable[group];
		}

		/// <summary>
		/// Merges every group of the imported file into the store: folders join by name, entries
		/// replace entries of the same name.
		/// </summary>
		public bool ImportXmlFileData()
		{
			lastError = 0;
			if (importXmlDocument == null || importXmlDocument.DocumentElement == null)
			{
				SetLastError(4853);
				return false;
			}
			foreach (XmlNode node in importXmlDocument.DocumentElement.ChildNodes)
			{
				XmlElement groupEl = node as XmlElement;
				if (groupEl != null && groupEl.Name == XML_GROUP)
				{
					Merge(groupEl, GetGroupElement(groupEl.GetAttribute("name"), true));
				}
			}
			return Save();
		}

		private void Merge(XmlElement source, XmlElement target)
		{
			foreach (XmlNode node in source.ChildNodes)
			{
				XmlElement el = node as XmlElement;
				if (el == null || (el.Name != XML_PATH && el.Name != XML_DATA))
				{
					continue;
				}
				XmlElement existing = GetChild(target, el.Name, el.GetAttribute("name"));
				if (el.Name == XML_PATH && existing != null)
				{
					Merge(el, existing);
					continue;
				}
				if (existing != null)
				{
					target.RemoveChild(existing);
				}
				target.AppendChild(Document.ImportNode(el, true));
			}
		}

		#endregion

		private int GetLastError(int errorCode)
		{
			return errorCode + 268435456;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
