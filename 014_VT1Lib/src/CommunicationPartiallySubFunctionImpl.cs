/*
 * Runs one group of sub-functions on a chosen subset of axes, entering online mode for the run
 * when needed. The axis-bank manager's target list is ANDed position by position with info. The
 * first option value selects which registered list of sub-functions runs, and each one receives
 * the masked axes and the whole option list. If this call requested online mode, it requests
 * offline mode again before returning, whether or not the steps succeeded.
 */
using System.Collections.Generic;
using System.Linq;

using MEXE02CommonLib;

namespace VT1Lib {
	public class CommunicationPartiallySubFunctionImpl : CommunicationAllSubFunctionImpl, ISubFunctionWithInfoOption
	{
		public CommunicationPartiallySubFunctionImpl(IOnlineModeManager onlineModeMan, AxisBankInfoManagerImpl axisBankInfoMan, bool isOfflineOnly)
			: base(onlineModeMan, axisBankInfoMan, isOfflineOnly)
		{
		}

		#region ISubFunctionWithInfoOption Member

		public bool DoSubFunction(List<bool> info, List<bool> option) {
			bool contactIsOnline = false;
			lastError = 0;
			messageSubject = 0;
			isAllowedToDoNextStep = true;
			// When not online, it requests online mode and remembers that it did; when already
			// online with isOfflineOnly set, it returns false with ONLINE_FAIL and runs nothing.
			if (!onlineModeMan.IsOnline) {
				if (!onlineModeMan.RequestOnline()) {
					lastError = ((ILastError)onlineModeMan).LastError;
					messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
					return false;
				}
				contactIsOnline = true;
			} else {
				if (isOfflineOnly) {
					messageSubject = confirmingMessageCodeTable[ONLINE_FAIL];
					return false;
				}
			}

			bool error = false;
			List<bool> targetAxis = axisBankMan.GetTargetAxis();
			if (targetAxis == null) {
				lastError = axisBankMan.LastError;
				error = true;
			} else if (info.Count != targetAxis.Count) {
				messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
				error = true;
			} else {
				// Example: targets [true, true, false] and info [false, true, true] give [false,
				// true, false]; info must match the target count, or the earlier branch fails.
				targetAxis = targetAxis.Select((isTarget, i) => isTarget && info[i]).ToList();
				// call sub-functions
				bool flag = option.First();
				List<ISubFunction> subFuncList = subFunctionTable[flag];
				for(int i=0; i<subFuncList.Count; ++i){
					if(!LoadDoSubFunction(subFuncList[i], targetAxis, option)){
						// Stops at the first failing sub-function and tells the caller not to go on.
						isAllowedToDoNextStep = false;
						break;
					}
				}
			}

			// contact offline
			if (contactIsOnline) {
				if (!onlineModeMan.RequestOffline(false)) {
					messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
					lastError = ((ILastError)onlineModeMan).LastError;
					return false;
				}
			}
			// Errors found while checking axes are reported only after the offline request, so
			// online mode is left first.
			if (error) {
				messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
				return false;
			}

			// a step that failed (its error kept) fails the run
			return lastError == 0;
		}

		private new void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}

		private new int GetLastError(int errorCode) {
			return errorCode + 402653184 + 60686336;
		}

		#endregion
	}
}
