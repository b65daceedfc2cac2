/*
 * Builds a CmdDataManager2Impl from a dataman XML element and stores it in gm under its keyname
 * before the base parser handles the element. The handlers then work on synthesisObject. Loaded
 * functions are attached to it, and a versioncontrol element links it to a named VersionControl
 * and copies that control's current ProtocolVersion into it.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class CmdDataManager2ParserImpl : VT1ParserImpl
    {
        public CmdDataManager2ParserImpl()
        {
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
        }
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            if (element.Name != "dataman")
            {
                SetLastError(289);
                return false;
            }
            string keyname = element.GetAttribute("keyname");
            string viewManagerName = element.GetAttribute("viewman");
            if (keyname.Equals("") || viewManagerName.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // The data manager and util must exist before base.Parse runs, because ParseLoadFunc
            // and ParseVersionControl cast synthesisObject and use util.
            synthesisObject = new CmdDataManager2Impl(gm);
            ((DataManagerBaseImpl)synthesisObject).SetViewManagerName(viewManagerName);
            bool ret = gm.SetProperty(keyname, (object)synthesisObject);
            if (!ret)
            {
                lastError = ((ILastError)gm).LastError;
                return ret;
            }
            util = new VT1ParserUtil(gm);
            ret = base.Parse(element);
            return ret;
        }
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        /// <summary>
        /// With a controlname attribute the function is attached through
        /// BasicDataManager.AddFunction together with those control names; without it, the function
        /// is attached under keyname only. Errors from the loader or from AddFunction are copied
        /// into lastError as they are.
        /// </summary>
        protected override bool ParseLoadFunc(XmlElement element)
        {
            string keyname = element.GetAttribute("keyname");
            string controlnames = element.GetAttribute("controlname");
            if (keyname.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            IFunction func = (IFunction)util.LoadFunc(element);
            if (func == null)
            {
                lastError = util.LastError;
                return false;
            }
            bool ret;
            if (controlnames != "")
            {
                ret = ((BasicDataManager)synthesisObject).AddFunction(controlnames, keyname, func);
            }
            else
            {
                ret = ((DataManagerBaseImpl)synthesisObject).AddFunction(keyname, func);
            }
            if (!ret)
            {
                lastError =((DataManagerBaseImpl)synthesisObject).LastError;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Any exception from the lookup, the cast or the registration, for example a property that
        /// is not a VersionControl, is reported as 290.
        /// </summary>
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            try
            {
                string name = element.GetAttribute("name");
                if (name.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                VersionControl versionControl = (VersionControl)gm.GetProperty(name);
                // The version is copied even when registration fails, so the data manager still
                // takes on the control's current protocol.
                bool ret = versionControl.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
                if (!ret)
                {
                    lastError = versionControl.LastError;
                }
                ((IProtocolVersion)synthesisObject).ProtocolVersion = versionControl.ProtocolVersion;

                return ret;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }
        /// <summary>
        /// 290 becomes 0x19BE0000 + 0x122 = 0x19BE0122.
        /// </summary>
        private int GetLastError(int errorCode) { return errorCode + 0x19BE0000; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); }
    }
}
