/*
 * Builds an UploadFunction2Impl from an uploadfunc XML element. It checks the element name and the
 * keyname attribute, registers the new function in the document under that key, lets the base
 * parser handle the child elements, and finally requires the function's CheckSetLogic to pass.
 * SetDocument must be called before Parse, because doc is used both to build and to register the
 * function.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// UploadFunction2Impl 用 Parserクラス
    /// </summary>
    public class UploadFunction2ParserImpl : UploadFunctionBaseParserImpl
    {
        #region コンストラクタ

        /// <summary>
        /// UploadFunction2ParserImpl コンストラクタ
        /// </summary>
        public UploadFunction2ParserImpl()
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

            // Any other element is rejected without setting lastError, which stays 0.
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
            synthesisObject = new UploadFunction2Impl(doc);
            // The function is registered before its children are parsed, and nothing here removes
            // it if a later step fails.
            if (!doc.AddFunction(keyName, (IFunction)synthesisObject))
            {
                lastError = doc.LastError;
                return false;
            }
          
            // util must exist before base.Parse, because the base parser's range handler reads the
            // editmans attribute through it.
            util = new ParserUtil(doc);

            // 5.基本parser
            bool ret = base.Parse(element);
            if (ret)
            {
                // The result is true only if the child elements supplied every helper that
                // CheckSetLogic requires, including the version check logic.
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
            // Adds 0x18000000 + 0x1D00000 = 0x19D00000, so code 290 becomes 0x19D00122.
            return errorCode + 0x18000000 + 0x1D00000;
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
