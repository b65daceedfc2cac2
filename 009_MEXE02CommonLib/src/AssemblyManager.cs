/*
 * A process-wide singleton that finds assemblies by name and creates instances of their types
 * through reflection. GetAssembly searches in order: its cache, the assemblies already loaded in
 * the app domain (simple name, ignoring case), a .dll or .exe of that name beside this library,
 * and finally Assembly.Load. Each found assembly is cached under the exact requested name.
 * CreateInstance reports failure by returning null and setting LastError to 0x030000 plus 0x101
 * (no assembly), 0x102 (no type) or 0x100 (construction threw).
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace MEXE02CommonLib
{
    /// <summary>
    /// アセンブリ管理クラス（シングルトン）
    /// ライブラリを名前でロードし、クラスのインスタンスを生成します。
    /// </summary>
    public class AssemblyManager : ILastError
    {
        private static AssemblyManager instance = null;

        private Hashtable assemblyTable = new Hashtable();
        private int lastError = 0;

        private AssemblyManager()
        {
        }

        /// <summary>
        /// インスタンス取得
        /// </summary>
        public static AssemblyManager GetInstance()
        {
            if (instance == null)
            {
                instance = new AssemblyManager();
            }
            return instance;
        }

        /// <summary>
        /// 実行ファイル（ライブラリ）のフォルダを返します。
        /// </summary>
        public string GetExePath()
        {
            // This is the folder of the file that contains this class, which is not necessarily
            // the entry executable.
            return Path.GetDirectoryName(typeof(AssemblyManager).Assembly.Location);
        }

        /// <summary>
        /// アセンブリ名とクラス名からインスタンスを生成します。失敗時は null。
        /// </summary>
        public object CreateInstance(string assemblyName, string className)
        {
            lastError = 0;
            Assembly asm = GetAssembly(assemblyName);
            if (asm == null)
            {
                // Example: 0x101 + 0x030000 gives LastError 0x030101.
                SetLastError(0x101);
                return null;
            }
            try
            {
                // With false, an unknown name returns null instead of throwing; className has to
                // be the namespace-qualified type name.
                Type type = asm.GetType(className, false);
                if (type == null)
                {
                    SetLastError(0x102);
                    return null;
                }
                // Parsers may be internal classes, so non-public constructors are allowed.
                return Activator.CreateInstance(type, true);
            }
            catch
            {
                SetLastError(0x100);
                return null;
            }
        }

        private Assembly GetAssembly(string assemblyName)
        {
            // A null or empty name fails at once and is never cached.
            if (assemblyName == null || assemblyName.Equals(""))
            {
                return null;
            }
            // The cache key is the exact string requested, so "Lib" and "lib" get separate entries
            // even though the loaded-assembly search ignores case.
            Assembly asm = (Assembly)assemblyTable[assemblyName];
            if (asm != null)
            {
                return asm;
            }
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (loaded.GetName().Name.Equals(assemblyName, StringComparison.OrdinalIgnoreCase))
                {
                    asm = loaded;
                    break;
                }
            }
            if (asm == null)
            {
                // The extension is stripped, so "Lib.dll" leads to tries of "Lib.dll" and then
                // "Lib.exe".
                string name = Path.GetFileNameWithoutExtension(assemblyName);
                foreach (string ext in new string[] { ".dll", ".exe" })
                {
                    string path = Path.Combine(GetExePath(), name + ext);
                    if (File.Exists(path))
                    {
                        try
                        {
                            asm = Assembly.LoadFrom(path);
                        }
                        catch
                        {
                            asm = null;
                        }
                        // The search stops at the first file that exists even if loading it
                        // failed; control then falls through to Assembly.Load.
                        break;
                    }
                }
            }
            if (asm == null)
            {
                try
                {
                    // Here the name is used exactly as given, so a full display name also works.
                    asm = Assembly.Load(assemblyName);
                }
                catch
                {
                    return null;
                }
            }
            // Only successes are cached; a failed name is searched again on the next call.
            assemblyTable[assemblyName] = asm;
            return asm;
        }

        /// <summary>
        /// 最終エラー
        /// </summary>
        public int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x030000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
