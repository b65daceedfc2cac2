/*
 * Builds an UploadFunctionImpl from an uploadfunc XML element. It checks the element name and
 * keyname, registers the function in the document under that key, parses the child elements
 * through the base parser, and then requires CheckSetLogic to pass. SetDocument must be called
 * first, because doc is needed to build and register the function.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// UploadFunctionImpl 用 Parserクラス
    /// </summary>
    public class UploadFunctionParserImpl : UploadFunctionBaseParserImpl
    {
        #region コンストラクタ

        /// <summary>
        /// UploadFunctionParserImpl コンストラクタ
        /// </summary>
        public UploadFunctionParserImpl()
            : base()
        {

        }

        /// <summary>
        /// 要素の解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // Any other element returns false with lastError left at 0.
            if (element.Name != "uploadfunc")
            {
                return false;
            }

            //オブジェクト名のチェック
            string keyName = element.GetAttribute("keyname");
            if (keyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            //オブジェクトインスタンス作成
            synthesisObject = new UploadFunctionImpl(doc);
            // Registration happens before the children are parsed, and nothing here undoes it on a
            // later failure.
            if (!doc.AddFunction(keyName, (IFunction)synthesisObject))
            {
                lastError = doc.LastError;
                return false;
            }
          
            // Must precede base.Parse, because the range handler reads editmans through util.
            util = new ParserUtil(doc);

            // 5.基本parser
            bool ret = base.Parse(element);
            if (ret)
            {
                // Fails when the child elements did not supply every helper the function needs.
                ret = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (!ret)
                {
                    lastError = ((IAddLogic)synthesisObject).LastError;
                }
            }

            return ret;
        }


        #endregion

        #region その他

        /// <summary>
        /// GetLastError
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            // Adds 0x18000000 + 0x8D0000 = 0x188D0000, so code 290 becomes 0x188D0122.
            return errorCode + 0x18000000 + 0x8D0000;
        }

        /// <summary>
        /// SetLastError
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion
    }   // end of class
}   // end of namespace
