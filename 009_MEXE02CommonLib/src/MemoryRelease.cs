/*
 * Walks an object's class chain by reflection and sets its reference-type instance fields to null,
 * so the objects it referenced are no longer reachable through it. The walk starts at the runtime
 * type and climbs through the base types. It stops at object or at the first type whose namespace
 * starts with System, so fields declared in framework base classes are never touched. A null
 * target does nothing.
 */
using System;
using System.Reflection;

namespace MEXE02CommonLib
{
    /// <summary>
    /// オブジェクトが保持する参照（フィールド、イベントハンドラ）を解放します。
    /// </summary>
    public class MemoryRelease
    {
        public MemoryRelease()
        {
        }

        /// <summary>
        /// 対象オブジェクトの参照型フィールドを null にします（コレクションは共有されている
        /// ことがあるので中身は消しません）。値型、文字列、readonly フィールドはそのままです。
        /// </summary>
        public void MemRelease(object target)
        {
            if (target == null)
            {
                return;
            }
            for (Type type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                // Windows Forms internals are left to Dispose.
                if (type.Namespace != null && type.Namespace.StartsWith("System"))
                {
                    break;
                }
                // DeclaredOnly limits each pass to the fields of that one type, private ones
                // included, so every field in the chain is visited exactly once.
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                foreach (FieldInfo field in fields)
                {
                    // Value-type fields cannot hold null, and readonly and string fields are left
                    // as they are.
                    if (field.FieldType.IsValueType || field.IsInitOnly || field.FieldType == typeof(string))
                    {
                        continue;
                    }
                    try
                    {
                        // A collection field is set to null, not emptied, so any other holder of
                        // the same collection still sees its items.
                        field.SetValue(target, null);
                    }
                    catch
                    {
                        // A field that cannot be cleared keeps its value.
                    }
                }
            }
        }
    }
}
