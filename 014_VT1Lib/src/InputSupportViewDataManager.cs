/*
 * Binds logic objects to form controls by control name, then runs them to initialize or refresh
 * the form. AddLogic files each object into one or more tables according to the logic interfaces
 * it implements. InitializeView and UpdateView walk the stored view's control tree and call the
 * logic registered for each control's name. After initialization, every registry logic reads the
 * registry. The first failing logic stops the walk, and its error code becomes LastError. SetView
 * must run before the whole-view methods, because they walk the view it stores.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib {

	public class InputSupportViewDataManager : IViewDataManager, ILastError {

		/// <summary>
		/// The tables are keyed by control name or by the key given to AddLogic. One object can sit
		/// in several tables at once.
		/// </summary>
		protected Hashtable initializeLgcTable = new Hashtable();
		protected Hashtable updateLgcTable     = new Hashtable();
		protected Hashtable regLgcList         = new Hashtable();
		protected Hashtable eventNameToFuncNameTable = new Hashtable();

		protected BasicDataManager dataMan;
		private int lastError;
		protected ContainerControl view;
        protected String funcName = "";

		public InputSupportViewDataManager(BasicDataManager dataMan) {

			this.dataMan = dataMan;
		}

		/// <summary>
		/// The first mapping for an event name wins, and later calls for the same name are ignored.
		/// It returns true even when the pair is not stored.
		/// </summary>
		public virtual bool AddEventNameToFunctionKeyNameTable(string eventName, string funcKeyName) {
			if (!this.eventNameToFuncNameTable.ContainsKey(eventName)) {
				this.eventNameToFuncNameTable.Add(eventName, funcKeyName);
			}
			return true;
		}

		/// <summary>
		/// An unmapped event name is returned unchanged, so callers always get a usable name.
		/// </summary>
		public virtual string GetFunctionName(string eventName) {
			if (this.eventNameToFuncNameTable.ContainsKey(eventName)) {
				eventName = (string)this.eventNameToFuncNameTable[eventName];
			}
			return eventName;
		}

		public virtual int LastError {
			get {
				return this.lastError;
			}
		}

		public virtual void SetView(ContainerControl view) {
            if (view is VT1Lib.InputSupportView)
            {
				this.view = view;
			}

			var en = this.view.Controls.GetEnumerator();

			while (en.MoveNext()) {
				Control control = (Control)en.Current;
			}

		}

		public virtual bool InitializeView() {

			this.lastError = 0;
			
			bool retValue = this.InitializeViewCore(this.view, this.initializeLgcTable);
			// This runs even when initialization failed. Their results are not checked.
			foreach (IRegistryLogic lgic in this.regLgcList.Values){
				lgic.ReadRegistry();
			}
			return retValue;
		}

		public virtual bool UpdateView() {

			this.lastError = 0;
			
			return this.UpdateViewCore(this.view, this.updateLgcTable);
		}

		/// <summary>
		/// The walk is depth-first. A control that has logic is handled by that logic alone, and
		/// its children are not visited; other controls are searched only if they have children. A
		/// failure in a nested call stops the outer loops too.
		/// </summary>
		protected virtual bool UpdateViewCore(Control paretCtrl, Hashtable lgcTbl) {

			bool retValue = true;
			var enCtrl = paretCtrl.Controls.GetEnumerator();

			while (enCtrl.MoveNext()) {
				Control ctrl = (Control)enCtrl.Current;

				IUpdateLogic lgc  = (IUpdateLogic) lgcTbl[ctrl.Name];

				if (lgc != null) {
					retValue = lgc.Update(ctrl);
					if ( retValue ) {
						continue;
					}
					// The logic object must also implement ILastError, or this cast throws.
					this.lastError = ((ILastError)lgc).LastError;
					break;
				} else if(ctrl.Controls.Count > 0) {
					retValue = this.UpdateViewCore(ctrl, lgcTbl);
					if(!retValue) {
						break;
					}
				}
				
			}

			return retValue;
		}

		protected virtual bool InitializeViewCore(Control paretCtrl, Hashtable lgcTbl) {

			bool retValue = true;
			var enCtrl = paretCtrl.Controls.GetEnumerator();

			while (enCtrl.MoveNext()) {
				Control ctrl = (Control)enCtrl.Current;

				IInitializeLogic lgc  = (IInitializeLogic) lgcTbl[ctrl.Name];

				if (lgc != null) {
					retValue = lgc.Initialize(ctrl);
					if ( retValue ) {
						continue;
					}
					this.lastError = ((ILastError)lgc).LastError;
					break;
				}else if(ctrl.Controls.Count > 0) {
					retValue = this.InitializeViewCore(ctrl, lgcTbl);
					if(!retValue) {
						break;
					}
				}
				
			}

			return retValue;
		}

		/// <summary>
		/// Only the logic registered under this control's own name runs, and its children are not
		/// searched. A control with no logic counts as success.
		/// </summary>
		public virtual bool UpdateView(Control ctrl) {

			bool retValue = true;
			
			this.lastError = 0;
			
			IUpdateLogic lgc  = (IUpdateLogic) this.updateLgcTable[ctrl.Name];

			if (lgc != null) {
				retValue = lgc.Update(ctrl);
				if ( !retValue ) {
					this.lastError = ((ILastError)lgc).LastError;
				}
			}
			
			return retValue;
		}

		public virtual bool InitializeView(Control ctrl) {

			bool retValue = true;
			
			this.lastError = 0;
			
			IInitializeLogic lgc  = (IInitializeLogic) this.initializeLgcTable[ctrl.Name];

			if (lgc != null) {
				retValue = lgc.Initialize(ctrl);
				if ( !retValue ) {
					this.lastError = ((ILastError)lgc).LastError;
				}
			}
			
			return retValue;
		}

		/// <summary>
		/// A key already in a table is overwritten. An object that implements none of the
		/// interfaces is stored nowhere, yet the method still returns true.
		/// </summary>
		public virtual bool AddLogic(string key, object o) {
			
			this.lastError = 0;
			
			if(o == null) {
				this.SetLastError(480);
				return false;
			}
			
			if(o is IInitializeLogic) {
				if (this.initializeLgcTable.ContainsKey(key)) {
					this.initializeLgcTable[key] = o;
				} else {
					this.initializeLgcTable.Add(key, o);
				}
			}

			if(o is IUpdateLogic) {
				if (this.updateLgcTable.ContainsKey(key)) {
					this.updateLgcTable[key] = o;
				} else {
					this.updateLgcTable.Add(key, o);
				}
			}

			if(o is IRegistryLogic) {
				if (this.regLgcList.Contains(key)) {
					this.regLgcList[key] = o;
				} else {
					this.regLgcList.Add(key, o);
				}
			}

			return true;
		}

		public virtual String FuncName {
            get { return this.funcName; }
            set { this.funcName = value; }
        }

		/// <summary>
		/// Adds a fixed offset to a local code, so that codes set here differ from the raw codes
		/// copied from logic objects.
		/// </summary>
		private int GetLastError(int errorCode) {
			return errorCode + 402653184 + 47841280;
		}

		private void SetLastError(int errorCode) {
			this.lastError = GetLastError(errorCode);
		}
	}
}
