/*
 * Keeps a list of function-key and column-type pairs and, for one chosen column type, marks the
 * toolbar button and menu item whose pair matches it as selected and all the others as not. Each
 * key and each type can be added only once. Updates use the columns-show manager's current value
 * unless a type is passed in. On failure, the error of the manager that failed is copied into
 * LastError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MEXE02CommonLib;

namespace VT1Lib {
    public class ColumnsShowDisplayInfoManagerImpl : ILastError {
        protected int lastError;
        protected ColumnsShowManagerImpl colShowMan;
        protected ToolBarButtonManager toolBarButtonMan;
        protected MenuManager menuMan;

        /// <summary>
        /// Pairs of (function key, column type). AddToolBarInfo keeps both items unique across the
        /// list, so each key appears once and each type appears once.
        /// </summary>
        protected List<Tuple<string, int>> toolBarButtoInfo = new List<Tuple<string, int>>();

        public ColumnsShowDisplayInfoManagerImpl(ToolBarButtonManager toolBarButtonMan, ColumnsShowManagerImpl colShowMan, MenuManager menuMan) {
            this.toolBarButtonMan = toolBarButtonMan;
            this.colShowMan = colShowMan;
            this.menuMan = menuMan;
        }

        /// <summary>
        /// Builds a table of function key to {matches type, true} for every pair. For example, with
        /// pairs ("A",1) and ("B",2) and type 2, it gives A → {false,true} and B → {true,true}.
        /// Hashtable.Add would throw on a repeated key, but the uniqueness rule in AddToolBarInfo
        /// keeps that from happening.
        /// </summary>
        public virtual bool UpdateToolBarButtonResource(int type) {
            lastError = 0;
            Hashtable tbl = new Hashtable();
            foreach(Tuple<string, int> i in toolBarButtoInfo) {
                tbl.Add(i.Item1, new bool[] { i.Item2 == type, true });
            }
            if(!toolBarButtonMan.UpdateToolBarButtonItem2(tbl)) {
                lastError = toolBarButtonMan.LastError;
                return false;
            }
            return true;
        }

        public virtual bool UpdateToolBarButtonResource() {
            return UpdateToolBarButtonResource(colShowMan.ColShow);
        }

        public virtual bool UpdateMenuManagerResource() {
            return UpdateMenuManagerResource(colShowMan.ColShow);
        }

        /// <summary>
        /// Checks the menu item whose column type equals axisType and unchecks the others. It stops
        /// at the first failure, so items handled before the failure stay updated.
        /// </summary>
        public virtual bool UpdateMenuManagerResource(int axisType) {
            lastError = 0;
            foreach(Tuple<string, int> i in toolBarButtoInfo) {
                string funcKey = i.Item1;
                int colType = i.Item2;
                if(!menuMan.SetMenuItemChecked(funcKey, (colType == axisType))) {
                    lastError = menuMan.LastError;
                    return false;
                }
            }
            return true;
        }

        public virtual bool UpdateAllResource(){
            return UpdateAllResource(colShowMan.ColShow);
        }

        /// <summary>
        /// The toolbar is updated before the menu, and the menu is left untouched if the toolbar
        /// update fails. lastError already holds the failing call's error, so it is not set again
        /// here.
        /// </summary>
        public virtual bool UpdateAllResource(int axisType) {
            lastError = 0;
            if(!UpdateToolBarButtonResource(axisType)) {
                return false;
            }
            if(!UpdateMenuManagerResource(axisType)) {
                return false;
            }
            return true;
        }

        public virtual bool AddToolBarInfo(string funcKey, int axisColType) {
            lastError = 0;
            // Rejects the pair if either the key or the type is already present. For example, with
            // ("A",1) stored, adding ("B",1) fails.
            if(toolBarButtoInfo.Exists(t=> t.Item1 == funcKey || t.Item2 == axisColType)) {
                SetLastError(865);
                return false;
            }
            toolBarButtoInfo.Add(new Tuple<string, int>(funcKey, axisColType));
            return true;
        }

        public virtual int LastError {
            get { return lastError; }
        }

        private int GetLastErorr(int errorCode) {
            // Maps a local error code into this class's range by adding two fixed constants.
            return errorCode + 402653184 + 62980096;
        }
        private void SetLastError(int errorCode) {
            lastError = GetLastErorr(errorCode);
        }

    }
}
