/*
 * Builds a CommunicationAllSubFunctionImpl from XML. Parse reads the axis bank manager name, the
 * online mode manager name and the isofflineonly flag, fetches both managers from the document,
 * and creates the implementation in synthesisObject. It then hands the element to base.Parse, with
 * handlers registered for the loadsubfunc and pullsubfunc tags. loadsubfunc creates a sub-function
 * from an assembly and class name and lets it parse the same element, while pullsubfunc takes an
 * existing one from a container found in the document; both add the result to the normal list, the
 * optional list or both. SetDocument must be called first, and synthesisObject must exist before
 * any handler runs.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CommunicationAllSubFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public CommunicationAllSubFunctionParserImpl()
            : base()
        {
            this.parseElementTable.Add("loadsubfunc", new ParseElement(ParseLoadSubFunc));
            this.parseElementTable.Add("pullsubfunc", new ParseElement(ParsePullSubFunc));
        }


        /// <summary>
        /// Returns the CommunicationAllSubFunctionImpl that Parse created.
        /// </summary>
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        /// <summary>
        /// Also copies the document's XmlRootPath into the base parser.
        /// </summary>
        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            String axisBankMan = element.GetAttribute("axisbankman");
            String onlineModeManName = element.GetAttribute("onlinemodemanname");
            String isOfflineOnly = element.GetAttribute("isofflineonly");
            bool isOfflineOnlyFlag;

            // All three attributes are required. isofflineonly must pass Boolean.TryParse, so only
            // true or false in any letter case is accepted, and an absent attribute fails as well.
            if (axisBankMan.Equals("") || onlineModeManName.Equals("") || !Boolean.TryParse(isOfflineOnly, out isOfflineOnlyFlag))
            {
                SetLastError(TagErrorBase + 2);
                return false;
            }

            // The as operator yields null for a missing property or one of another type; either
            // case is reported as code 393.
            IOnlineModeManager onlineModeMan = this.doc.GetProperty(onlineModeManName) as IOnlineModeManager;
            AxisBankInfoManagerImpl axisBankInfoMan = this.doc.GetProperty(axisBankMan) as AxisBankInfoManagerImpl;
            if ((axisBankInfoMan == null) || (onlineModeMan == null))
            {
                SetLastError(393);
                return false;
            }

            synthesisObject = new CommunicationAllSubFunctionImpl(onlineModeMan, axisBankInfoMan, isOfflineOnlyFlag);

            // util must exist before base.Parse, because ParseLoadSubFunc reads util.LastError.
            this.util = new ParserUtil(doc);

            if (!base.Parse(element))
            {
                return false;
            }

            // Runs after the child tags have been handled; any error comes from the
            // implementation.
            if (!((CommunicationAllSubFunctionImpl)this.synthesisObject).CheckSetLogic())
            {
                this.lastError = ((ILastError)this.synthesisObject).LastError;
                return false;
            }

            return true;
        }


        /// <summary>
        /// The created object parses this same element, so its own attributes sit beside the ones
        /// read here.
        /// </summary>
        protected virtual bool ParseLoadSubFunc(XmlElement element)
        {
            String assembly = element.GetAttribute("subfuncassembly");
            String className = element.GetAttribute("subfuncclass");
            String breakOperation = element.GetAttribute("breakoperation");
            String normally = element.GetAttribute("normally");
            String optionally = element.GetAttribute("optionally");

            if (assembly.Equals("") || className.Equals(""))
            {
                SetLastError(TagErrorBase + 2);
                return false;
            }

            Object o = AssemblyManager.GetInstance().CreateInstance(assembly, className);
            if (o == null)
            {
                // A null instance from AssemblyManager is reported as 256.
                SetLastError(256);
                return false;
            }

            Object parsedObject = null;

            // The document is handed over before Parse so the created parser can look things up in
            // it. Any exception in this block, including one from an object that is not an
            // IParser, becomes TagErrorBase + 3.
            try
            {
                if (o is IDocumentSetter)
                {
                    ((IDocumentSetter)o).SetDocument(this.doc);
                }

                if ( ! ((IParser)o).Parse(element))
                {
                    lastError = ((ILastError)((IParser)o)).LastError;
                    return false;
                }

                parsedObject = ((IParser)o).GetParseSynsesisObject();
            }
            catch
            {
                SetLastError(TagErrorBase + 3);
                return false;
            }

            // A null synthesis object passes this cast and is reported below with util's
            // LastError.
            ISubFunction subFunc = (ISubFunction)parsedObject;

            if (subFunc != null)
            {
                // breakoperation defaults to false when absent; any other value than true or false
                // is reported as TagErrorBase + 2.
                if (breakOperation.Equals(""))
                {
                    breakOperation = "false";
                }
                bool bBreakOperation;
                if (!Boolean.TryParse(breakOperation, out bBreakOperation))
                {
                    SetLastError(TagErrorBase + 2);
                    return false;
                }
                subFunc.BreakOperation = bBreakOperation;
            }
            else
            {
                lastError = util.LastError;
                return false;
            }

            // normally and optionally are required and must parse as booleans. For normally=true
            // and optionally=false, the sub-function runs only when the first option is false.
            // BreakOperation has already been set if this check fails.
            bool bNormally;
            bool bOptionally;
            if (!Boolean.TryParse(normally, out bNormally) || !Boolean.TryParse(optionally, out bOptionally))
            {
                SetLastError(TagErrorBase + 2);
                return false;
            }

            if (!((CommunicationAllSubFunctionImpl)this.synthesisObject).AddSubFunction(subFunc, bNormally, bOptionally))
            {
                lastError = ((CommunicationAllSubFunctionImpl)this.synthesisObject).LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reuses a sub-function already held by a container instead of creating one;
        /// BreakOperation is not set here.
        /// </summary>
        protected virtual bool ParsePullSubFunc(XmlElement element)
        {
            String containerName = element.GetAttribute("containername");
            String subfuncName = element.GetAttribute("subfuncname");
            String normally = element.GetAttribute("normally");
            String optionally = element.GetAttribute("optionally");

            if (containerName.Equals("") || subfuncName.Equals(""))
            {
                SetLastError(TagErrorBase + 2);
                return false;
            }

            // The name is looked up among document properties first and then among functions; the
            // result is 396 when neither is an ISubFuncContainer.
            ISubFuncContainer container = (this.doc.GetProperty(containerName) as ISubFuncContainer) ??
                (this.doc.GetFunction(containerName) as ISubFuncContainer);
            if (container == null)
            {
                SetLastError(396);
                return false;
            }

            ISubFunction subFunc = container.GetSubFunc(subfuncName);
            if (subFunc == null)
            {
                ILastError containerError = container as ILastError;
                // The container's own error is used when it has one; GetLastError(396) gives the
                // same value SetLastError(396) would store.
                lastError = (containerError != null) ? containerError.LastError : GetLastError(396);
                return false;
            }

            bool bNormally;
            bool bOptionally;
            if (!Boolean.TryParse(normally, out bNormally) || !Boolean.TryParse(optionally, out bOptionally))
            {
                SetLastError(TagErrorBase + 2);
                return false;
            }

            bool ret = ((CommunicationAllSubFunctionImpl)this.synthesisObject).AddSubFunction(subFunc, bNormally, bOptionally);
            if (!ret)
            {
                lastError = ((CommunicationAllSubFunctionImpl)this.synthesisObject).LastError;
            }
            return ret;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// Maps a local code into this class's range: errorCoode + ErrorType.ClassLibrary +
        /// 60620800.
        /// </summary>
        private int GetLastError(int errorCoode)
        {
            return errorCoode + (int)ErrorType.ClassLibrary + 60620800;
        }
    }
}
