/*
 * Builds a communication dialog function from an XML element and registers it in the document
 * under its keyname. The constructor maps "view" children to ParseView and "loadsubfunc" children
 * to ParseLoadSubFunc, and base.Parse dispatches to them. Each handler creates a nested parser
 * from assembly and class names through AssemblyManager, passes it the document if it accepts one,
 * lets it parse the same element and attaches the object it returns. SetDocument must be called
 * before Parse, since doc is used throughout.
 */
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib {
	public class CommunicationDialogFunctionParserImpl : Parser2Impl, IDocumentSetter {
		private IDocument doc;

		public CommunicationDialogFunctionParserImpl() {
			parseElementTable.Add("view", new ParseElement(ParseView));
			parseElementTable.Add("loadsubfunc", new ParseElement(ParseLoadSubFunc));
		}

		public virtual void SetDocument(IDocument doc) {
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		public override object GetParseSynsesisObject() {
			return synthesisObject;
		}

		/// <summary>
		/// The function is added to doc before its children are parsed, so it stays registered even
		/// when Parse later returns false; without SetDocument, doc is null and this throws.
		/// </summary>
		public override bool Parse(XmlElement element) {
			string keyName = element.GetAttribute("keyname");

			synthesisObject = new CommunicationDialogFunctionImpl();
			doc.AddFunction(keyName, (IFunction)synthesisObject);

			util = new ParserUtil(doc);

			if (!base.Parse(element)) {
				return false;
			}
			// Both checks run before either is tested, and on failure the code is copied from the
			// function's own LastError rather than set here.
			bool exist1 = ((CommunicationDialogFunctionImpl)synthesisObject).CheckSetDialog();
			bool exist2 = ((CommunicationDialogFunctionImpl)synthesisObject).CheckSetLogic();

			if (exist1 && exist2) {
				return true;
			}

			lastError = ((ILastError)synthesisObject).LastError;
			return false;
		}

		public virtual bool ParseView(XmlElement element) {
			string assemblyName = element.GetAttribute("viewassembly");
			string className = element.GetAttribute("viewclass");

			object view = null;

			// Empty attribute values are passed through unchecked here; a null instance gives
			// local code 256.
			object viewSynth = AssemblyManager.GetInstance().CreateInstance(assemblyName, className);
			if (viewSynth == null) {
				SetLastError(256);
				return false;
			}

			bool succ = true;
			try {
				if (viewSynth is IDocumentSetter) {
					((IDocumentSetter)viewSynth).SetDocument(doc);
				}

				// The nested parser reads this same view element, so its attributes and children
				// serve both parsers.
				if (!((IParser)viewSynth).Parse(element)) {
					lastError = ((ILastError)(IParser)viewSynth).LastError;
					return false;
				}
				view = ((IParser)viewSynth).GetParseSynsesisObject();

				succ = ((CommunicationDialogFunctionImpl)synthesisObject).SetDialogView(view);
			} catch {
				SetLastError(291);
				succ = false;
			}
			return succ;
		}

		public virtual bool ParseLoadSubFunc(XmlElement element) {
			string assemblyName = element.GetAttribute("subfuncassembly");
			string className = element.GetAttribute("subfuncclass");
			if (assemblyName.Equals("") || className.Equals("")) {
				SetLastError(290);
				return false;
			}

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

			// breakoperation defaults to false when absent; a value bool.TryParse rejects, such as
			// "yes", gives 290.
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

			string keyName = element.GetAttribute("keyname");
			string range = element.GetAttribute("range");
			int num;
			// range must parse as an integer, e.g. "3"; an empty or non-numeric range, or an empty
			// keyname, gives 290.
			if (keyName.Equals("") || !int.TryParse(range, out num)) {
				SetLastError(290);
				return false;
			}

			// Set subordinate function
			if (!((CommunicationDialogFunctionImpl)synthesisObject).AddSubFunction(keyName, num, (ISubFunction)subFunc)) {
				lastError = ((ILastError)synthesisObject).LastError;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Turns a local code into the stored value by adding two fixed constants, so
		/// SetLastError(290) stores 290 plus both.
		/// </summary>
		private int GetLastError(int errorCode) {
			return errorCode + 402653184 + 57147392;
		}

		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
