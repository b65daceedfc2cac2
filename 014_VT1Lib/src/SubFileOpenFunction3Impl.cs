/*
 * Extends the sub-file open function. After the base open succeeds, it reads ColumnsAppearance
 * from the document header and converts it to an int through a converter supplied as
 * "ConvertLogic". It then applies that value to the column-show manager and display resources and
 * refreshes every view. CheckSetLogic fails with 805 until that converter is added.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	public class SubFileOpenFunction3Impl : SubFileOpenFunction2Impl
	{
		protected ColumnsShowManagerImpl colShowMan;
		protected ColumnsShowDisplayInfoManagerImpl colShowDispMan;
		protected IDocument doc;
		protected CommuFunctionUtil updateUtil;
		protected IUlongVariableConverter<int> converter;


		public SubFileOpenFunction3Impl(IDocument doc,ColumnsShowManagerImpl colShowMan, 
									ColumnsShowDisplayInfoManagerImpl colShowDispMan) : base(doc)
		{
			this.doc = doc;
			this.colShowMan = colShowMan;
			this.colShowDispMan = colShowDispMan;
			this.updateUtil = new CommuFunctionUtil(doc);
		}

		public override bool DoFunction()
		{
			lastError = 0;

			if ( base.DoFunction() == false){
				return false;
			}

			HeaderItem3 header = doc.Header as HeaderItem3;
			// The header must be a HeaderItem3; anything else fails with 258.
			if (header == null)
			{
				SetLastError(258);
				return false;
			}

			ulong columnsAppearance = header.ColumnsAppearance;
			int col;

			if( !converter.TryConvert(columnsAppearance,out col)){
				// A failed conversion copies the converter's own error through ILastError.
				lastError = ((ILastError)converter).LastError;
				return false;
			}

			// ColShow is set before the resources update, so it keeps the new value even if a
			// later step fails.
			this.colShowMan.ColShow = col;

			if( !this.colShowDispMan.UpdateAllResource(col) ){
				this.lastError = this.colShowDispMan.LastError;
				return false;
			}


			if( !this.updateUtil.UpdateAllView() ){
				lastError = updateUtil.LastError;
				return false;
			}

			return true;
		}
		public override bool AddLogic(string key, object o)
		{
			lastError = 0;
			if (key.Equals("ConvertLogic"))
			{
				// An object of another type fails with 800; other keys go to the base logic.
				converter = o as IUlongVariableConverter<int>;
				if (converter == null){
					SetLastError(800);
					return false;
				}
				return true;
			}
			return base.AddLogic(key,o);
		}
		public override bool CheckSetLogic()
		{
			lastError = 0;
			if (converter != null){
				return base.CheckSetLogic();
			}
			SetLastError(805);
			return false;
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode +
				0x18000000 +
				0x3BB0000);
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
