/*
 * Builds a plain WaveDataManagerImpl from a "wavedata" or "dataman" element and registers it in
 * the document under its keyname. The inherited channel and signal handlers then fill the manager.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {

    public class WaveDataManagerParserImpl : WaveDataManagerParserBaseImpl {

        public WaveDataManagerParserImpl()
            :
            base() {
        }

        public override bool Parse(XmlElement element) {
            lastError = 0;
            if (element.Name != "wavedata" && element.Name != "dataman") {
                SetLastError(289);
                return false;
            }
            string keyName = element.GetAttribute("keyname");
            if (keyName.Equals("")) {
                SetLastError(290);
                return false;
            }
            // Created and registered before base.Parse, since the handlers cast synthesisObject. A
            // refused keyname copies the document's error code.
            synthesisObject = new WaveDataManagerImpl(gm);
            bool returnCode = gm.SetProperty(keyName, synthesisObject);
            if (!returnCode) {
                lastError = ((ILastError)gm).LastError;
                return returnCode;
            }

            util = new VT1ParserUtil(gm);

            returnCode = base.Parse(element);
            return returnCode;
        }

        public override object GetParseSynsesisObject() {
            return synthesisObject;
        }

        private int GetLastError(int errorCode) {
            return errorCode + 402653184 + 10616832;
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
