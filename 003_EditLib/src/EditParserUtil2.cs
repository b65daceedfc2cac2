/*
 * Adds parsing of text cells on top of EditParserUtilEx. One method fills a single TextCellInfo,
 * and the other fills a range of rows whose ids advance by the data length. Both read the
 * element's attributes, look up cells that the GridEditViewDataManager already holds, apply the
 * shared attributes through SetCellTipsOverwriteInfomation, and report failures through LastError
 * with this class's own error prefix.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace EditLib
{
    /// <summary>
    /// EditParserUtilの動作に影響を与えずに解析を行うには余りに長くなってしまったため、新たに作成したクラス。
    /// </summary>
    public class EditParserUtil2 : EditParserUtilEx
    {
        public EditParserUtil2(MEXE02CommonLib.IApplication app)
            : base(app)
        {
        }

        public EditParserUtil2(MEXE02CommonLib.IDocument doc)
            : base(doc)
        {
        }

        #region セルロジック

        /// <summary>
        /// 文字列の解析
        /// </summary>
        /// <param name="element">文字列の解析対象XmlElement</param>
        /// <param name="editViewDataMan">文字列要素を解析した結果のTextCellInfoを保存するGridEditViewDataManager</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseResComment(XmlElement element, GridEditViewDataManager editViewDataMan)
        {
            // defaulttext is optional and is stored as given, even when empty. ids is a range of
            // which only the first number becomes the Id.
            try
            {
                string col = element.GetAttribute("col");
                string row = element.GetAttribute("row");
                string ids = element.GetAttribute("ids");
                string datalen = element.GetAttribute("datalen");
                string defaulttext = element.GetAttribute("defaulttext");
                string strlen = element.GetAttribute("strlen");

                //属性値が足りない場合はエラー
                if (col.Equals("") || row.Equals("") || ids.Equals("") || datalen.Equals("") || strlen.Equals(""))
                {
                    SetLastError(0x122); // 属性値不正
                    return false;
                }

                int c = Convert.ToInt32(col);
                int r = Convert.ToInt32(row);
                int i = MakeArray(ids)[0];
                int int_datalen = Convert.ToInt32(datalen);
                int int_strlen = Convert.ToInt32(strlen);

                // A missing cell gives 0x1010, and a cell of a type other than TextCellInfo throws
                // and is reported as 0x360.
                TextCellInfo cinfo = (TextCellInfo)editViewDataMan.GetCellObject(Convert.ToInt32(col), Convert.ToInt32(r));

                if (cinfo == null)
                {
                    SetLastError(0x1010); // EditViewDataManagerのCellInfoがnullだった
                    return false;
                }

                cinfo.Col = c;
                cinfo.Row = r;
                cinfo.Id = i;
                cinfo.DefaultText = defaulttext;
                cinfo.DataLength = int_datalen;
                cinfo.MaxLength = int_strlen;

                SetCellTipsOverwriteInfomation(element, cinfo);

                return true;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return false;
            }
        }


        /// <summary>
        /// 複数行のテキスト要素の解析。Id連続構文(*_RESCOMMENTS)で使用(追加行は親行の次の行から)。
        /// </summary>
        /// <param name="element">文字列の解析対象XmlElement</param>
        /// <param name="editViewDataMan">文字列要素を解析した結果のTextCellInfoを保存するGridEditViewDataManager</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseResComments(XmlElement element, GridEditViewDataManager editViewDataMan)
        {
            try
            {
                string col = element.GetAttribute("col");
                string rows = element.GetAttribute("rows");
                string ids = element.GetAttribute("ids");
                string datalen = element.GetAttribute("datalen");
                string defaulttext = element.GetAttribute("defaulttext");
                string strlen = element.GetAttribute("strlen");

                //属性値が足りない場合はエラー
                if (col.Equals("") || rows.Equals("") || ids.Equals("") || datalen.Equals("") || strlen.Equals(""))
                {
                    SetLastError(0x122); // 属性値不正
                    return false;
                }

                int c = Convert.ToInt32(col);
                int i = MakeArray(ids)[0];
                int int_datalen = Convert.ToInt32(datalen);
                int int_strlen = Convert.ToInt32(strlen);

                int[] rw = MakeArray(rows);

                // Ids advance by datalen for each row: ids starting at 100 with datalen 4 and rows
                // "2-4" give the ids 100, 104 and 108. Cells updated before a failing row stay
                // updated.
                for (int r = rw[0]; r <= rw[1]; r++)
                {
                    TextCellInfo cinfo = (TextCellInfo)editViewDataMan.GetCellObject(Convert.ToInt32(col), Convert.ToInt32(r));

                    if (cinfo == null)
                    {
                        SetLastError(0x1010); // EditViewDataManagerのCellInfoがnullだった
                        return false;
                    }

                    cinfo.Col = c;
                    cinfo.Row = r;
                    cinfo.Id = i;
                    cinfo.DefaultText = defaulttext;
                    cinfo.DataLength = int_datalen;
                    cinfo.MaxLength = int_strlen;

                    //次のIDを設定(現在のIDに表示数を加算したもの)
                    i += int_datalen;

                    SetCellTipsOverwriteInfomation(element, cinfo);
                }

                return true;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return false;
            }

        }
        #endregion


        /// <summary>
        /// Uses the same layout as EditParserUtil's error code but with 0x0845 in the upper 16
        /// bits, so 0x122 becomes 0x08450122 and 0x360 becomes 0x08450360. Being private, it
        /// applies only to codes set by this class's own methods.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x0800 * 0x00010000 + 0x0045 * 0x00010000);
        }

        private void SetLastError(int errorCode)
        {
            LastError = GetLastError(errorCode);
        }

    }
}
