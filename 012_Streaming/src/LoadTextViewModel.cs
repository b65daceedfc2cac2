/*
 * Holds the load text and raises LoadTextUpdated whenever UpdateLoadText or the setter stores a
 * new value.
 */
using System;

namespace Streaming
{
    /// <summary>
    /// 負荷表示テキストの管理等を行う
    /// </summary>
    public class LoadTextViewModel
    {
        /// <summary>
        /// 負荷テキスト更新時
        /// </summary>
        public event Action LoadTextUpdated;

        /// <summary>
        /// 負荷テキスト
        /// </summary>
        string text;

        /// <summary>
        /// 負荷テキスト
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                // The null test comes first so that text.Equals is never called on null. While
                // text is null, any assignment raises the event, even an assignment of null; after
                // that, equal strings are ignored.
                if ((text == null)
                    || (!text.Equals(value)))
                {
                    text = value;
                    if (LoadTextUpdated != null)
                    {
                        LoadTextUpdated();
                    }
                }   
            }
        }

        /// <summary>
        /// テキストを更新する
        /// </summary>
        /// <param name="text"></param>
        public void UpdateLoadText(string text)
        {
            this.Text = text;
        }
    }
}
