/*
 * Verifies drive values against master data given by the caller instead of the data manager,
 * reusing the base class's upload and compare logics.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Verify against given master data (the compatibility-converted download data) rather than
	/// the DataManager. Its "ComparesLogic" must be a ComparesLogic2Impl.
	/// </summary>
	public class VerifySuperLogic3Impl : VerifySuperLogic
	{
		public VerifySuperLogic3Impl(IDocument doc)
			: base(doc)
		{
		}

		/// <summary>
		/// Requiring ComparesLogic2Impl here is what lets Verify cast cmpLgc without a check.
		/// </summary>
		public override bool CheckSetLogic()
		{
			if (!(cmpLgc is ComparesLogic2Impl))
			{
				SetLastError(836);
				return false;
			}
			return base.CheckSetLogic();
		}

		public virtual bool Verify(Data[] masterDatas)
		{
			lastError = 0;
			retDialogResult = DialogResult.None;
			// Upload and compare failures set retDialogResult to Abort; a failed RunUpload returns
			// without changing it here.
			if (!uplLgc.Upload(masterDatas))
			{
				lastError = uplLgc.LastError;
				retDialogResult = DialogResult.Abort;
				return false;
			}
			ArrayList uploaded;
			if (!RunUpload(out uploaded))
			{
				return false;
			}
			if (!((ComparesLogic2Impl)cmpLgc).Compares(masterDatas, uploaded))
			{
				lastError = cmpLgc.LastError;
				retDialogResult = DialogResult.Abort;
				return false;
			}
			verifyResultList = cmpLgc.GetComparesResult();
			return true;
		}
	}
}
