using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace GUIParts1Lib
{
	/// <summary>
	/// Base of the view parts: a UserControl whose IPartsView members go through GUIPartsUtil
	/// (placing, renaming by basename, managers, and the functions its events run).
	/// </summary>
	public class PartsViewBase : UserControl, IPartsView
	{
		protected GUIPartsUtil util;

		public PartsViewBase()
		{
			util = new GUIPartsUtil( this );
		}

		public virtual void SetParameter( Point pos, Size offsetSize, int tabindex, string basename )
		{
			util.SetParameter( pos, offsetSize, tabindex, basename );
		}

		public virtual void SetManager( IViewManager viewMan, BasicDataManager dataMan )
		{
			util.SetManager( viewMan, dataMan );
		}

		public virtual void SetManager( IViewManager viewMan, BasicDataManager dataMan, IViewDataManager vdataMan )
		{
			util.SetManager( viewMan, dataMan, vdataMan );
		}

		public virtual void SetGroupName( string groupname )
		{
			util.SetGroupName( groupname );
		}

		public virtual int PosX
		{
			get { return util.PosX; }
		}

		public virtual int PosY
		{
			get { return util.PosY; }
		}

		public virtual Size OffsetSize
		{
			get { return util.OffsetSize; }
		}

		public virtual Size ObjSize
		{
			get { return util.ObjSize; }
			set { util.ObjSize = value; }
		}

		public virtual Point ObjLocation
		{
			get { return util.ObjLocation; }
			set { util.ObjLocation = value; }
		}

		/// <summary>
		/// The view stops on an error: the function this part runs now stops with it.
		/// </summary>
		public virtual void ErrorStop( int code )
		{
			if ( util.CurrentFunc != null )
			{
				util.CurrentFunc.ErrorStop( code );
			}
		}

		public virtual int LastError
		{
			get { return util.LastError; }
		}
	}
}
