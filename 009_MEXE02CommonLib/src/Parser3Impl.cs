/*
 * Adds attribute validation for derived parsers. A caller lists the attributes it wants in
 * dictionaries, and XmlTagAnalysis fills them from an element, checks required ones, runs an
 * optional extra check and can reject attributes nobody asked for. There are two overload
 * families: one uses nullable ints and strings whose initial value marks an entry as required, the
 * other uses Parser3Param holders with an explicit required flag and a has-value flag. The readers
 * remove each matched name from a shared list of the element's attribute names, so whatever
 * remains counts as unused. Errors raised here carry this class's own offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// Parser3パラメータークラス
    /// </summary>
    public class Parser3Param<TValue>
    {
        /// <summary>
        /// 必須フラグ
        /// </summary>
        public readonly bool IsRequired;

        /// <summary>
        /// 値
        /// </summary>
        public TValue Value { get; private set; }

        /// <summary>
        /// 値の有無
        /// </summary>
        public bool HasValue { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Parser3Param(bool isReq)
        {
            // A new holder has no value and holds default(TValue). HasValue separates an attribute
            // read as 0 or as an empty string from one that was absent.
            this.IsRequired = isReq;
            this.HasValue = false;
            this.Value = default(TValue);
        }

        /// <summary>
        /// 値登録
        /// </summary>
        public void SetValue(TValue val)
        {
            this.Value = val;
            this.HasValue = true;
        }
    }

    /// <summary>
    /// データファイルパーサー3用解析実装
    /// </summary>
    public class Parser3Impl : Parser2Impl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Parser3Impl()
        {
        }

        /// <summary>
        /// XMLタグ解析
        /// </summary>
        /// <param name="tag">タグ名称</param>
        /// <param name="element">XMLエレメント</param>
        /// <param name="checkUnUseAttribute">不要な属性の存在の確認を行うのか</param>
        /// <param name="xmlVal">タグ値取得用コールバック - 要求する属性リスト, 取得した属性値</param>
        /// <param name="xmlStr">タグ文字列取得用コールバック - 要求する属性リスト, 取得した属性値</param>
        /// <param name="invidFunc">固有スタンダードチェック用コールバック - エラー文字列登録用StringBuilder</param>
        /// <remarks>
        /// 解析に失敗した場合はfalseが返され、LastErrorが更新される。
        /// </remarks>
        protected virtual bool XmlTagAnalysis(
            string tag,
            XmlElement element,
            bool checkUnUseAttribute = false,
            Dictionary<string, int?> xmlVal = null,
            Dictionary<string, string> xmlStr = null,
            Func<StringBuilder, bool> invidFunc = null)
        {
            // The element's attribute names are copied into allAttribute, and the readers below
            // delete the names they consume. For example, attributes a, b and c with xmlVal {a}
            // and xmlStr {b} leave [c], which fails the call when checkUnUseAttribute is true.
            StringBuilder eb = new StringBuilder();
            bool isSucceed = true;

            XmlAttributeCollection atbs = element.Attributes;
            List<string> allAttribute = new List<string>(atbs.Count);
            for (int i = 0; i < atbs.Count; i++)
            {
                allAttribute.Add(atbs[i].Name);
            }

            // Both readers run even if the first fails, so every entry is still filled where
            // possible. invidFunc runs only if both readers succeeded, while the unused-attribute
            // check runs regardless.
            if (xmlVal != null && !TryGetAttributeValue(tag, element, xmlVal, allAttribute))
            {
                isSucceed = false;
            }
            if (xmlStr != null && !TryGetAttributeString(tag, element, xmlStr, allAttribute))
            {
                isSucceed = false;
            }
            if (isSucceed && invidFunc != null && !invidFunc(eb))
            {
                isSucceed = false;
            }

            if (checkUnUseAttribute && allAttribute.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string attribute in allAttribute)
                {
                    sb.Append("[" + attribute + "]");
                }
                eb.AppendLine("・XMLタグ[" + tag + "]に記述されている属性(" + sb.ToString() + ")は不要です。");
                isSucceed = false;
            }

            if (!isSucceed)
            {
                // Every failure path ends here, so after a failed call lastError is 289 + 10092544
                // = 10092833 whatever the cause. This overwrites the 290-based number the readers
                // set.
                this.SetLastError(289);
            }

            return isSucceed;
        }

        /// <summary>
        /// XMLタグ解析
        /// </summary>
        /// <param name="tag">タグ名称</param>
        /// <param name="element">XMLエレメント</param>
        /// <param name="checkUnUseAttribute">不要な属性の存在の確認を行うのか</param>
        /// <param name="xmlVal">タグ値取得用コールバック - 要求する属性リスト, 取得した属性値</param>
        /// <param name="xmlStr">タグ文字列取得用コールバック - 要求する属性リスト, 取得した属性値</param>
        /// <param name="invidFunc">固有スタンダードチェック用コールバック - エラー文字列登録用StringBuilder</param>
        /// <remarks>
        /// 解析に失敗した場合はfalseが返され、LastErrorが更新される。
        /// </remarks>
        protected virtual bool XmlTagAnalysis(
            string tag,
            XmlElement element,
            bool checkUnUseAttribute = false,
            Dictionary<string, Parser3Param<int>> xmlVal = null,
            Dictionary<string, Parser3Param<string>> xmlStr = null,
            Func<StringBuilder, bool> invidFunc = null)
        {
            // Same steps as the nullable overload. With Parser3Param holders the required flag and
            // the read value are kept apart, so a caller tests HasValue instead of testing for
            // null.
            StringBuilder eb = new StringBuilder();
            bool isSucceed = true;

            XmlAttributeCollection atbs = element.Attributes;
            List<string> allAttribute = new List<string>(atbs.Count);
            for (int i = 0; i < atbs.Count; i++)
            {
                allAttribute.Add(atbs[i].Name);
            }

            if (xmlVal != null && !TryGetAttributeValue(tag, element, xmlVal, allAttribute))
            {
                isSucceed = false;
            }
            if (xmlStr != null && !TryGetAttributeString(tag, element, xmlStr, allAttribute))
            {
                isSucceed = false;
            }
            if (isSucceed && invidFunc != null && !invidFunc(eb))
            {
                isSucceed = false;
            }

            if (checkUnUseAttribute && allAttribute.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string attribute in allAttribute)
                {
                    sb.Append("[" + attribute + "]");
                }
                eb.AppendLine("・XMLタグ[" + tag + "]に記述されている属性(" + sb.ToString() + ")は不要です。");
                isSucceed = false;
            }

            if (!isSucceed)
            {
                this.SetLastError(289);
            }

            return isSucceed;
        }

        /// <summary>
        /// タグ値取得処理
        /// </summary>
        protected virtual bool TryGetAttributeValue(string tag, XmlElement element, Dictionary<string, int?> atl, List<string> allAttribute)
        {
            // Keys are copied first because the loop assigns atl[atbName], and changing a
            // Dictionary while enumerating it directly throws InvalidOperationException.
            List<String> keys = atl.Keys.ToList();
            int i;
            bool isSucceed = true;
            StringBuilder eb = new StringBuilder();

            foreach (String atbName in keys)
            {
                // A present attribute is removed from allAttribute even when Int32.TryParse
                // rejects it. For example, width="12px" is reported as a conversion failure and
                // not also as unused, and its entry keeps the initial value.
                if (element.HasAttribute(atbName))
                {
                    if (!Int32.TryParse(element.GetAttribute(atbName), out i))
                    {
                        eb.AppendLine("・XMLタグ[" + tag + "]の属性 [" + atbName + "]の値の変換に失敗しました。");
                        isSucceed = false;
                    }
                    else
                    {
                        atl[atbName] = i;
                    }
                    allAttribute.Remove(atbName);
                }
                else if (atl[atbName].HasValue)
                {
                    // An absent attribute is an error only when its initial dictionary value is
                    // non-null. A caller marks a required int with any placeholder such as 0 and
                    // an optional one with null; an absent optional entry stays null.
                    eb.AppendLine("・XMLタグ[" + tag + "]の属性 [" + atbName + "]が見つかりませんでした。");
                    isSucceed = false;
                }
            }

            if (!isSucceed)
            {
                // 290 + 10092544 = 10092834, which XmlTagAnalysis then replaces with the 289-based
                // number.
                this.SetLastError(290);
            }

            return isSucceed;
        }

        /// <summary>
        /// タグ文字列取得処理
        /// </summary>
        protected virtual bool TryGetAttributeString(string tag, XmlElement element, Dictionary<string, string> atl, List<string> allAttribute)
        {
            List<String> keys = atl.Keys.ToList();
            bool isSucceed = true;
            StringBuilder eb = new StringBuilder();

            foreach (String atbName in keys)
            {
                if (element.HasAttribute(atbName))
                {
                    // Any present value, an empty string included, is taken as is. As in the int
                    // reader, a non-null initial value means the attribute is required.
                    atl[atbName] = element.GetAttribute(atbName);
                    allAttribute.Remove(atbName);
                }
                else if (atl[atbName] != null)
                {
                    eb.AppendLine("・XMLタグ[" + tag + "]の属性 [" + atbName + "]が見つかりませんでした。");
                    isSucceed = false;
                }
            }

            if (!isSucceed)
            {
                this.SetLastError(290);
            }

            return isSucceed;
        }

        /// <summary>
        /// タグ値取得処理
        /// </summary>
        protected virtual bool TryGetAttributeValue(string tag, XmlElement element, Dictionary<string, Parser3Param<int>> atl, List<string> allAttribute)
        {
            // Same loop as the nullable reader, except that IsRequired decides requiredness and
            // results go through SetValue. A missing optional attribute leaves HasValue false and
            // Value at its default.
            List<String> keys = atl.Keys.ToList();
            int i;
            bool isSucceed = true;
            StringBuilder eb = new StringBuilder();

            foreach (String atbName in keys)
            {
                if (element.HasAttribute(atbName))
                {
                    if (!Int32.TryParse(element.GetAttribute(atbName), out i))
                    {
                        eb.AppendLine("・XMLタグ[" + tag + "]の属性 [" + atbName + "]の値の変換に失敗しました。");
                        isSucceed = false;
                    }
                    else
                    {
                        atl[atbName].SetValue(i);
                    }
                    allAttribute.Remove(atbName);
                }
                else if (atl[atbName].IsRequired)
                {
                    eb.AppendLine("・XMLタグ[" + tag + "]の属性 [" + atbName + "]が見つかりませんでした。");
                    isSucceed = false;
                }
            }

            if (!isSucceed)
            {
                this.SetLastError(290);
            }

            return isSucceed;
        }

        /// <summary>
        /// タグ文字列取得処理
        /// </summary>
        protected virtual bool TryGetAttributeString(string tag, XmlElement element, Dictionary<string, Parser3Param<string>> atl, List<string> allAttribute)
        {
            List<String> keys = atl.Keys.ToList();
            bool isSucceed = true;
            StringBuilder eb = new StringBuilder();

            foreach (String atbName in keys)
            {
                if (element.HasAttribute(atbName))
                {
                    atl[atbName].SetValue(element.GetAttribute(atbName));
                    allAttribute.Remove(atbName);
                }
                else if (atl[atbName].IsRequired)
                {
                    eb.AppendLine("・XMLタグ[" + tag + "]の属性 [" + atbName + "]が見つかりませんでした。");
                    isSucceed = false;
                }
            }

            if (!isSucceed)
            {
                this.SetLastError(290);
            }

            return isSucceed;
        }

        /// <summary>
        /// This private pair is separate from Parser2Impl's private pair. Errors raised in this
        /// class get 10092544 added, so 290 becomes 10092834.
        /// </summary>
        private static int GetLastError(int errorCode)
        {
            return (errorCode + 10092544);
        }
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
