/*
 * Runs the merge of imported data by delegating to the shared FavoriteManager, which holds the
 * document and path table stored by an earlier import load. A failure from the manager is surfaced
 * through LastError using the manager's own code.
 */
using System.Collections;
using System.Windows.Forms;

using AxMSFlexGridLib;

using MEXE02CommonLib;

namespace WaveLib
{
	public class ImportMargeLogicImpl : ILastError
	{
		private const int MEXERR_NOERROR = 0;
		private const int MEXERR_LEVEL_ERROR = 0x10000000;
		private const int MEXERR_FACILITY_MEXE02 = 0xCD0000;

		private IApplication app;
		protected int lastError;

		protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();

		protected ArrayList importModelList = new ArrayList();

		public ImportMargeLogicImpl(IApplication app)
		{
			this.app = app;
		}

		public virtual bool ImportMargeData()
		{
			lastError = MEXERR_NOERROR;

			// The error is cleared before the call, so LastError reflects only this attempt.
			if (!favMan.ImportXmlFileData())
			{
				lastError = favMan.LastError;
				return false;
			}

			return true;
		}

		/// <summary>
		/// The list starts empty and nothing in this class adds to it.
		/// </summary>
		public virtual ArrayList ImportModelList
		{
			get { return importModelList; }
		}

		public int LastError
		{
			get { return lastError; }
		}

		private int GetLastError(int errorCode)
		{
			int lastError;

			lastError = errorCode + MEXERR_LEVEL_ERROR + MEXERR_FACILITY_MEXE02;

			return lastError;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
