/*
 * Parses the element that defines a partial communication sub-function. Parse reads the names of
 * an axis-bank manager and an online-mode manager and the isofflineonly flag, looks both managers
 * up as document properties, and builds the CommunicationPartiallySubFunctionImpl with them. The
 * base parser then dispatches "loadsubfunc" children, which build a new sub-function through a
 * parser named by assembly and class, and "pullsubfunc" children, which reuse one held by a named
 * container. Both kinds are added with their normally and optionally flags. SetDocument must come
 * first.
 */
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib {
	public class CommunicationPartiallySubFunctionParserImpl : Parser2Impl , IDocumentSetter{
		protected IDocument doc;

		public CommunicationPartiallySubFunctionParserImpl(){
			parseElementTable.Add("loadsubfunc", new ParseElement(ParseLoadSubFunc));
			parseElementTable.Add("pullsubfunc", new ParseElement(ParsePullSubFunc));
		}

		#region IParser Member

		public override object GetParseSynsesisObject() {
			return synthesisObject;
		}

		#endregion

		#region IDocumentSetter Member

		public virtual void SetDocument(IDocument doc) {
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		#endregion

		public override bool Parse(XmlElement element){
			string axisBankManName = element.GetAttribute("axisbankman");
			string onlineManName = element.GetAttribute("onlinemodemanname");
			string isOfflineOnlyStr = element.GetAttribute("isofflineonly");
			bool isOfflineOnly;
			// All three attributes are required and isofflineonly must parse as a boolean, e.g.
			// "false"; an absent flag fails with 290 rather than defaulting.
			if (axisBankManName.Equals("") || onlineManName.Equals("") || !bool.TryParse(isOfflineOnlyStr, out isOfflineOnly)) {
				SetLastError(290);
				return false;
			}

			// The as casts yield null both when a property is missing and when it has another
			// type, so either case ends in 393.
			IOnlineModeManager onlineMan = doc.GetProperty(onlineManName) as IOnlineModeManager;
			AxisBankInfoManagerImpl axisBankMan = doc.GetProperty(axisBankManName) as AxisBankInfoManagerImpl;
			if(axisBankMan == null || onlineMan == null){
				SetLastError(393);
				return false;
			}
			synthesisObject = new CommunicationPartiallySubFunctionImpl(onlineMan, axisBankMan, isOfflineOnly);
			util = new ParserUtil(doc);

			if (!base.Parse(element)) {
				return false;
			}

			// Checked only after every child has been added, so a definition with no usable
			// sub-functions is caught here by the function's own error.
			if (!((CommunicationPartiallySubFunctionImpl)synthesisObject).CheckSetLogic()) {
				lastError = ((ILastError)synthesisObject).LastError;
				return false;
			}

			return true;
		}

		protected virtual bool ParseLoadSubFunc(XmlElement element) {
			string assemblyName = element.GetAttribute("subfuncassembly");
			string className = element.GetAttribute("subfuncclass");
			if (assemblyName.Equals("") || className.Equals("")) {
				SetLastError(290);
				return false;
			}

			// A null instance gives 256; any exception from the nested parse, including a cast of
			// an instance that is not an IParser, gives 291.
			object subFuncSynth = AssemblyManager.GetInstance().CreateInstance(assemblyName, className);
			if (subFuncSynth == null) {
				SetLastError(256);
				return false;
			}

			object subFunc = null;
			try {
				// Load the function specified in the subordinate.
				if (subFuncSynth is IDocumentSetter) {
					((IDocumentSetter)subFuncSynth).SetDocument(doc);
				}

				if (!((IParser)subFuncSynth).Parse(element)) {
					lastError = ((ILastError)(IParser)subFuncSynth).LastError;
					return false;
				}
				subFunc = ((IParser)subFuncSynth).GetParseSynsesisObject();
			} catch {
				SetLastError(291);
				return false;
			}

			// breakoperation defaults to false when absent, but a non-boolean value gives 290.
			string breakOperation = element.GetAttribute("breakoperation");
			if (subFunc != null) {
				if (breakOperation.Equals("")) {
					breakOperation = "false";
				}
				bool bBreakOperation;
				if (!bool.TryParse(breakOperation, out bBreakOperation)) {
					SetLastError(290);
					return false;
				}
				((IFunction)(ISubFunction)subFunc).BreakOperation = bBreakOperation;
			} else {
				lastError = util.LastError;
				return false;
			}

			string normallyStr = element.GetAttribute("normally");
			string optionallyStr = element.GetAttribute("optionally");
			bool normally, optionally;

			// Unlike breakoperation, normally and optionally have no default: both must be present
			// and boolean, e.g. "true" and "false", or the code is 290.
			if (!bool.TryParse(normallyStr, out normally)
				|| !bool.TryParse(optionallyStr, out optionally))
			{
				SetLastError(290);
				return false;
			}

			// Set subordinate function
			if (!((CommunicationPartiallySubFunctionImpl)synthesisObject).AddSubFunction((ISubFunction)subFunc, normally, optionally)) {
				lastError = ((ILastError)synthesisObject).LastError;
				return false;
			}

			return true;
		}

		protected virtual bool ParsePullSubFunc(XmlElement element) {
			string containerName = element.GetAttribute("containername");
			string subFuncName = element.GetAttribute("subfuncname");
			if (containerName.Equals("") || subFuncName.Equals("")) {
				SetLastError(290);
				return false;
			}
			// The name is looked up first among document properties and then among functions; the
			// first that is an ISubFuncContainer is used, and 396 results if neither is.
			ISubFuncContainer subFuncCon = doc.GetProperty(containerName) as ISubFuncContainer ?? doc.GetFunction(containerName) as ISubFuncContainer;
			if(subFuncCon == null){
				SetLastError(396);
				return false;
			}
			ISubFunction subFunc = subFuncCon.GetSubFunc(subFuncName);
			// A missing sub-function copies the container's error when it exposes one; otherwise
			// lastError keeps its current value.
			if (subFunc == null) {
				ILastError containerError = subFuncCon as ILastError;
				if (containerError != null) {
					lastError = containerError.LastError;
				}
				return false;
			}

			string normallyStr = element.GetAttribute("normally");
			string optionallyStr = element.GetAttribute("optionally");
			bool normally, optionally;

			if (!bool.TryParse(normallyStr, out normally)
				|| !bool.TryParse(optionallyStr, out optionally))
			{
				SetLastError(290);
				return false;
			}

			bool result = ((CommunicationPartiallySubFunctionImpl)synthesisObject).AddSubFunction(subFunc, normally, optionally);
			if (!result) {
				lastError = ((ILastError)synthesisObject).LastError;
			}

			return result;
		}

		private void SetLastError(int errorCoode) {
			lastError = GetLastError(errorCoode);
		}

		/// <summary>
		/// Adds two fixed constants to the local code, so SetLastError(290) stores 290 plus both.
		/// </summary>
		private int GetLastError(int errorCoode) {
			return errorCoode + 402653184 + 60751872;
		}
	}
}
