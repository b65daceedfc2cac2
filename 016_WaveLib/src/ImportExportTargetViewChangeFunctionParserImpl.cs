/*
 * Builds an ImportExportTargetViewChangeFunctionImpl from a config element whose dataman attribute
 * names an application property holding the shared import/export data manager. SetApplication must
 * come before Parse, which calls app.GetProperty. After a successful base parse, the function's
 * CheckSetLogic decides the result, and its LastError is copied on failure.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using MEXE02CommonLib;

namespace WaveLib
{
    public class ImportExportTargetViewChangeFunctionParserImpl : Parser2Impl, IApplicationSetter
    {

        protected IApplication app;

        public ImportExportTargetViewChangeFunctionParserImpl()
        {
        }

        public void SetApplication(IApplication appMan)
        {
            app = appMan;
            this.xmlRootPath = this.app.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            this.lastError = 0;
            var str = element.GetAttribute("dataman");
            if (str.Equals(""))
            {
                // An empty or missing dataman fails with 290 + 268435456 + 13762560 = 282198306.
                this.SetLastError(290);
                return false;
            }
            var property = (WaveFavoriteImportExportDataManager)this.app.GetProperty(str);
            synthesisObject = new ImportExportTargetViewChangeFunctionImpl(property);
            this.util = new ParserUtil(app);
            var flag = base.Parse(element);
            if (flag)
            {
                // The built function's CheckSetLogic always returns true, so once the base parse
                // succeeds, Parse succeeds.
                flag = ((IAddLogic)((IFunction)this.synthesisObject)).CheckSetLogic();
                if (!flag)
                {
                    this.lastError = ((ILastError)((IFunction)this.synthesisObject)).LastError;
                }
            }
            return flag;
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 13762560;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
