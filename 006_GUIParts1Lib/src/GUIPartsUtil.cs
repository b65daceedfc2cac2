using System.Windows.Forms;
using System.Drawing;
using MEXE02CommonLib;

namespace GUIParts1Lib
{
	/// <summary>
	/// ŠeModule‚ÌFunctionDefine‚Ìˆø”‚É“n‚³‚ê‚éProperty‚Ì’†‰õ
	/// </summary>
	public class GUIPartsUtil
	{
		#region
		/// <summary>
		/// Dataƒ}ƒl[ƒWƒƒ[‚ª“ü‚é•Ï”
		/// </summary>
		protected BasicDataManager dataMan;

		/// <summary>
		/// ‰æ–Ê—pƒ}ƒl[ƒWƒƒ[‚ª“ü‚é•Ï”(Š„‚è“–‚Ä‚Ä‚È‚¢ê‡‚Í‚Ü‚¾‚È‚¢‚©‚à)
		/// </summary>
		protected IViewManager viewMan;

		/// <summary>
		/// ImepÝ’è‚ÅŽg‰p‚·‚éêŠ‚ðŽw’è‚·‚é‚½‚ß‚Ì•Ï”
		/// </summary>
		protected IViewDataManager vdataMan;
		
		/// <summary>
		/// ‚±‚ÌPartsî•ñ¨–¼‘O¬ €‚ðXML‚©‚çŽæ“¾‚·‚é‚Æ‚«‚ÉŽg‚¤
		/// </summary>
		protected Point pos;

		/// <summary>
		/// Œ³‚Æ‚È‚éUserControl
		/// </summary>
		protected UserControl targetControl;

		/// <summary>
		/// Œ³‚Æ‚È‚éuserControl‚Ì–¢ƒpƒbƒZ[ƒW
		/// </summary>
		protected int lastError = 0;

		protected IFunctionEx currentFunc;

		/// <summary>
		/// GUI‚Å•\ŽÏ‚·‚éXML–¼‚ÉŒ³‚Æ‚È‚éÊ‚âƒZƒŒƒNƒg
		/// </summary>
		protected string basename = "";

		/// <summary>
		/// ‚±‚ÌGUIè•i‚ÌƒTƒCƒYŒ²(´XŒ²)
		/// </summary>
		protected Size offsetSize = new Size(0, 0);
		#endregion

		/// <summary>
		/// ErrorMessageManager
		/// </summary>
		protected ErrorMessageManager errorMessageManager = ErrorMessageManager.GetErrorMessageManager();

		public GUIPartsUtil( UserControl targetControl )
        {
			this.targetControl = targetControl;
        }

		/// <summary>
		/// Property‚Ì’†‰õ
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="offsetSize"></param>
		/// <param name="tabindex"></param>
		/// <param name="basename"></param>
		public virtual void SetParameter( Point pos, Size offsetSize, int tabindex, string basename )
		{
			this.pos = pos;
			targetControl.TabIndex = tabindex;
			this.basename = basename;
			this.offsetSize = offsetSize;
			InitializeView();
		}

		/// <summary>
		/// ComponentšGroup–¼‚Ì’†‰õ
		/// </summary>
		/// <param name="groupname"></param>
		public virtual void SetGroupName( string groupname )
		{
			basename = groupname;
			InitializeView();
		}

		/// <summary>
		/// ƒ}ƒl[ƒWƒƒ[‘€ìŽè’i‚ð’†‰õ‚·‚é
		/// </summary>
		/// <param name="viewMan"></param>
		/// <param name="dataMan"></param>
		public virtual void SetManager( IViewManager viewMan, BasicDataManager dataMan )
		{
			this.viewMan = viewMan;
			this.dataMan = dataMan;
			// The two-argument form clears any view data manager, so event names then pass through
			// unmapped.
			this.vdataMan = null;
		}

		/// <summary>
		/// ƒ}ƒl[ƒWƒƒ[‘€ìŽè’i‚ð’†‰õ‚·‚é
		/// </summary>
		/// <param name="viewMan"></param>
		/// <param name="dataMan"></param>
		/// <param name="vdataMan"></param>
		public virtual void SetManager( IViewManager viewMan, BasicDataManager dataMan, IViewDataManager vdataMan )
		{
			this.viewMan = viewMan;
			this.dataMan = dataMan;
			this.vdataMan = vdataMan;
		}

		/// <summary>
		/// XObjPosition
		/// </summary>
		public virtual int PosX
		{
			get { return pos.X; }
		}

		/// <summary>
		/// YObjPosition
		/// </summary>
		public virtual int PosY
        {
			get { return pos.Y; }
        }

		/// <summary>
		/// ³§ObjOffsetSize
		/// </summary>
		public virtual Size OffsetSize
        {
			get { return offsetSize; }
        }

		/// <summary>
		/// ObjSize Location
		/// </summary>
		public virtual Point ObjLocation
		{
			get { return targetControl.Location; }
			set { targetControl.Location = value; }
		}

		/// <summary>
		/// ObjSize Size
		/// </summary>
		public virtual Size ObjSize
		{
			get { return targetControl.Size; }
			set { targetControl.Size = value; }
		}

		/// <summary>
		/// ì¬‚µ‚½UserControl‚ÌNameŒõˆÚ“®‚ðŽÀŽ{‚·‚é
		/// </summary>
		private void InitializeView()
        {
			// Names are prefixed, not replaced, so each call to SetParameter or SetGroupName adds
			// the current basename again; with basename "G1" and a control "btn", two calls give
			// "G1G1btn".
			targetControl.Name = basename + targetControl.Name;
			RenameControl( targetControl.Controls );
        }

		/// <summary>
		/// źŒ²—p
		/// </summary>
		/// <param name="controls"></param>
		private void RenameControl( Control.ControlCollection controls )
		{
			foreach ( Control ct in controls )
            {
				if ( ct.Controls.Count != 0 )
				{
					// Children are renamed before their parent, and every nested level gets the
					// same prefix, so a lookup by name must include the group name at each depth.
					RenameControl( ct.Controls );
				}

				string name = basename + ct.Name;
				ct.Name = name;
            }
		}

		/// <summary>
		/// Function‚ÌÀsˆ—
		/// </summary>
		/// <param name="eventName">FunctionŒÄ‚Ño‚µ‚Ì–¼‚ðŽw’è</param>
		/// <param name="control">‚±‚ÌComboBox‚±‚ÆŽw’è</param>
		/// <param name="controlName"></param>
		/// <param name="data"></param>
		/// <param name="errorNotifyCheck">ƒ‚[ƒ_ƒŒƒXŽž‚ÉƒZƒbƒg‚·‚é‚Æ‚«‚Í“ü—Í‚³‚ê‚È‚¢‚©‚çfalse‚É‚µ‚Ä‚­‚¾‚³‚¢</param>
		/// <returns></returns>
		public virtual bool LoadDoFunction(string eventName, Control control, string controlName, string data, bool errorNotifyCheck)
		{
			// While the view is being created no function runs and success is reported, so layout
			// building never triggers device work.
			if (viewMan.IsCreateView)
			{
				return true;
			}

			if (vdataMan != null)
			{
				eventName = vdataMan.GetFunctionName( eventName );
			}

			IFunction func = null;
			if (dataMan != null)
			{
				func = dataMan.GetFunction( eventName );
			}
			// An unknown or unmapped function name counts as success and the lock is never taken.
			if ( func == null )
			{
				return true;
			}

			// The shared lock is taken only after the function is found; every path past this
			// point reaches ReleaseMutex, including an exception thrown by the function.
			if ( !GetMutex() )
			{
				return false;
			}

			try
			{
				if ( func is IFunctionEx )
				{
					currentFunc = ( IFunctionEx )func;
				}
				if ( func is IFunctionEx2 )
				{
					if ( controlName != "" )
					{
						( ( IFunctionEx2 )func ).ControlName = controlName;
					}
					if ( data != "" )
					{
						( ( IFunctionEx2 )func ).Value = data;
					}
				}
				bool ret = false;
				if ( func is IFunctionPrm )
				{
					ret = ( ( IFunctionPrm )func ).DoFunction( control );
				}
				else
				{
					ret = func.DoFunction();
				}
				if ( !ret )
				{
					// Only the first failure is recorded; later errors do not overwrite lastError
					// until it is reset to zero.
					if ( lastError == 0 )
					{
						// A failing function is assumed to implement ILastError; if it does not, the
						// cast throws.
						lastError = ( ( ILastError )func ).LastError;
					}
					if (errorNotifyCheck)
					{

						// The return value is replaced by the port check, so with errorNotifyCheck
						// true a failed call can still return true when CheckPortError accepts the
						// code.
						ret = dataMan.CheckPortError( ( ( ILastError )func ).LastError );
						if ( ret )
						{
							viewMan.ErrorNotify( ( ( ILastError )func ).LastError );

						}
						else if ( func.BreakOperation )
						{
							viewMan.ErrorNotify( ( ( ILastError )func ).LastError );
						}
					}
				}
				if ( currentFunc != null )
				{
					// currentFunc is exposed through CurrentFunc only while the function runs, and is
					// cleared before the lock is released.
					currentFunc = null;
				}
				return ret;
			}
			finally
			{
				ReleaseMutex();
			}
		}

		private bool GetMutex()
		{
			if ( viewMan is IBaseViewManager )
			{
				if ( !( ( IBaseViewManager )viewMan ).GetMutex() )
				{
					// Lock failure stores the view manager's error in lastError, overwriting any
					// earlier value.
					lastError = ( ( ILastError )viewMan ).LastError;
					errorMessageManager.SetError( GetLastError( 2816 ), lastError, MessageBoxButtons.OK );
					return false;
				}
			}
			return true;
		}

		private void ReleaseMutex()
		{
			if ( viewMan is IBaseViewManager )
			{
				( ( IBaseViewManager )viewMan ).ReleaseMutex();
			}
		}

		public virtual IFunctionEx CurrentFunc
		{
			get { return currentFunc; }
		}

		/// <summary>
		/// ƒGƒ‰[”
		/// </summary>
		public virtual int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// “ÀŽ¡pˆÚA‰º‚ÍŽg‚í‚È‚¢
		/// </summary>
		private int GetLastError( int errorCode )
		{
			// The code is offset by a fixed base, so 2816 becomes 2816 + 805306368 + 917504 =
			// 806226688.
			return errorCode + 805306368 + 917504;
		}

		/// <summary>
		/// “ÀŽ¡pˆÚA‰º‚ÍŽg‚í‚È‚¢
		/// </summary>
		private void SetLastError( int errorCode )
		{
			lastError = this.GetLastError( errorCode );
		}
	}
}
