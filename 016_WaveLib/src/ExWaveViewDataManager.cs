/*
 * Keeps the drawing state for an extended waveform view and its channel-settings view: per-channel
 * display options in hashtables, event-to-function mappings, and a start/stop cycle driven by a
 * one-shot timer. AddView stores the views, and once a waveform view is present InitializeView
 * binds its picture boxes to the inherited channel, time-scale, marker, trigger and common items.
 * It then reads every registry logic and runs the registered initialize logic on each control by
 * name. A sampling run goes through PreSampling (trigger channel check, clear, send commands,
 * record sample count) and PostSampling (re-enable and refresh). Afterwards GetWaveData turns each
 * channel's Y values into screen points, and CheckChPointOnDrawData hit-tests those points against
 * the mouse.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using MEXE02CommonLib;
using BitmapResourceLib;

namespace WaveLib
{
	/// <summary>
	/// AxExWaveCtrl ‚ÌÇ‚½‚ß‚ÌIViewDataManager“à‹L‚ÌŽÀ‘•‚Å‚·B
	/// </summary>
	public class ExWaveViewDataManager : WaveViewDataManager,IViewDataManager
	{
		#region protected field
		/// <summary>
		/// Holds either an ExWaveView or an ExWaveView2; the start/stop methods cast it to the type
		/// they were written for, so callers must pick the pair matching the view that was added.
		/// </summary>
		protected UserControl exWaveView;
		protected UserControl exChView;
	
		/// <summary>
		/// Per-channel settings keyed by channel name; each getter below returns 0 or false for a
		/// channel that was never set, and each setter adds or overwrites.
		/// </summary>
		protected Hashtable chScaleMaxValue = new Hashtable();
		protected Hashtable chInvertVisible = new Hashtable();
		protected Hashtable chBaseLineValue = new Hashtable();

		/// <summary>
		/// A single flag shared by all channels, not a per-channel table.
		/// </summary>
		protected bool chNameVisible = false;
		protected Hashtable chScaleLinePostionX  = new Hashtable();
		protected Hashtable chScaleLinePostionOffset = new Hashtable();
		protected int triggerTime = 0;
		protected bool chMoveGroupEnable = false;
		protected Hashtable chMoveGroupEnableList = new Hashtable();
		protected int intervalLine = 0;

		protected ErrorMessageManager errMesManager
			= ErrorMessageManager.GetErrorMessageManager();

		/// <summary>
		///  ExWaveViewDataManager member
		/// </summary>
		protected Hashtable eventNameToFuncNameTable = new Hashtable();
		/// <summary>
		/// These two tables are declared here but nothing in this class reads them.
		/// </summary>
		protected Hashtable ctrlNameToFuncNameTable = new Hashtable();
		protected Hashtable functionTable = new Hashtable();

		// Wave–ˆ‚É‚à‚Ç‚·ˆ—‚ðÝ’è‚·‚é
		protected Timer timer = new Timer();
		/// <summary>
		/// True while the view's logic is running; WaveStartLogic uses it to decide between
		/// starting now and stopping then restarting through the timer.
		/// </summary>
		protected bool waveBusyFlag = false;
		protected IFunctionEx samplingFunction;
		#endregion

		#region constructor method

		/// <summary>
		/// ExWaveViewDataManager‚Ì‚‚­‚¿
		/// </summary>
		/// <param name="dataMan">Žæ“¾Wave“à‹L‚Ì‹Lq‚Ì‚‚­‚¿</param>
		public ExWaveViewDataManager(IWaveDataManager dataMan)
			: base (dataMan)
		{
			// The timer acts as a one-shot delay: MyClock stops it after its first tick, so each
			// Start gives exactly one restart about 500 ms later.
			timer.Interval = 500;
			timer.Tick += new EventHandler(MyClock);
			timer.Stop();
		}
		#endregion

		#region public method
		/// <summary>
		/// A repeated event name is rejected and the first mapping kept; unlike AddFunction, this
		/// does not clear lastError on success.
		/// </summary>
		public virtual bool AddEventNameToFunctionKeyNameTable(
			string eventName, string funcKeyName)
		{
			if(eventNameToFuncNameTable.ContainsKey(eventName))
			{
				this.SetLastError((int)ExWaveViewDataManagerError.ERR_ALREADY_REGISTERED_EVENTNAME);
				return false;
			}

			eventNameToFuncNameTable.Add(eventName, funcKeyName);

			return true;
		}
		/// <summary>
		/// Returns an empty string rather than null for an unknown event.
		/// </summary>
		public virtual string GetFunctionName(string eventName)
		{
			if(!eventNameToFuncNameTable.ContainsKey(eventName))
			{
				return "";
			}

			return (string)eventNameToFuncNameTable[eventName];
		}

		/// <summary>
		/// Accepts either an event name or a function key: an event name is first translated
		/// through the event table, then the function table is searched, giving null when nothing
		/// matches.
		/// </summary>
		public virtual IFunction GetFunction(string funcKeyName)
		{
			if(eventNameToFuncNameTable.ContainsKey(funcKeyName) == true)
			{
				funcKeyName = (string)eventNameToFuncNameTable[funcKeyName];
			}
			return (IFunction) functionTable[funcKeyName];
		}
		/// <summary>
		/// An empty key or null function is rejected; an existing key is replaced, so the last
		/// registration wins.
		/// </summary>
		public virtual bool AddFunction(string funcKeyName, IFunction function)
		{
			this.lastError = 0;
			if(funcKeyName.Equals("") || function == null)
			{
				this.SetLastError((int)ExWaveViewDataManagerError.ERR_INVALID_INPUT_FUNCTION);
				return false;
			}
			if(functionTable.ContainsKey(funcKeyName))
			{
				functionTable[funcKeyName] = function;
			}
			else
			{
				functionTable.Add(funcKeyName, function);
			}

			return true;
		}

		public override bool AddView(
			System.Windows.Forms.UserControl view)
		{
			this.lastError = 0;
			if(view == null)
			{
				this.SetLastError((int)ExWaveViewDataManagerError.ERR_INVALID_ADD_INPUT_OBJECT);
				return false;
			}
			// The type checks are not exclusive, so a view matching several of them is stored
			// under each field it matches.
			if(view is ExWaveView)	
				exWaveView = (ExWaveView)view;
			if(view is ExWaveView2)
				exWaveView = (ExWaveView2)view;
			if(view is ExChSettingView)
				exChView = (ExChSettingView)view;
			// Initialization runs only after a waveform view is known, because InitializeView
			// enumerates exWaveView's controls; adding only a settings view just stores it.
			if(this.exWaveView != null)
			{
				if(this.InitializeView() == false)
				{
					this.SetLastError((int)ExWaveViewDataManagerError.ERR_INITIALIZE_EXWAVEVIEWDATAMANAGER);
					return false;
				}
			}
			return true;
		}
		#endregion

		#region LoadLogic ˆ—‚Ì‰ÁŽR

		/// <summary>
		/// ’Ê‰ßµDÞ±²²½Á®°‚©ÞÚ°ÊÞÙ“ù‚©‚çÝÄÍÞÝ‚·‚éŽž‚É•K—v‚È‚Ì‚Åƒ[ƒh—pŠÖ”‚ð’è‹`
		/// </summary>
		/// <returns></returns>
		protected override bool InitializeData()
		{
			//** ChMan‚ÉüÌðÌßÆØ‚Ì‘«—
			IEnumerator it = exWaveView.Controls.GetEnumerator();
			// Every PictureBox directly on the view is handed to wavePictureBoxMan before the
			// items below initialize, since each of them is initialized from that same manager.
			while(it.MoveNext())
			{
				System.Windows.Forms.Control ctrl =
					(System.Windows.Forms.Control)it.Current;
				if(ctrl is System.Windows.Forms.PictureBox)
				{
					wavePictureBoxMan.SetPictureBox((System.Windows.Forms.PictureBox)ctrl);
				}
			}

			// Items are initialized in a fixed order and the first failure stops the chain with a
			// generic initialization error, leaving later items uninitialized.
			if(this.chMan.InitializeData(this.wavePictureBoxMan) == false)
			{
				this.SetLastError((int)ExWaveViewDataManagerError.ERR_INITIALIZE_EXWAVEVIEWDATAMANAGER);
				return false;
			}
			if(this.timeScaleItem.InitializeData(this.wavePictureBoxMan) == false)
			{
				this.SetLastError((int)ExWaveViewDataManagerError.ERR_INITIALIZE_EXWAVEVIEWDATAMANAGER);
				return false;
			}
			if(this.tmMan.InitializeData(this.wavePictureBoxMan) == false)
			{
				this.SetLastError((int)ExWaveViewDataManagerError.ERR_INITIALIZE_EXWAVEVIEWDATAMANAGER);
				return false;
			}
			if(this.vmMan.InitializeData(this.wavePictureBoxMan) == false)
			{
				this.SetLastError((int)ExWaveViewDataManagerError.ERR_INITIALIZE_EXWAVEVIEWDATAMANAGER);
				return false;
			}
			// The trigger item also receives the "WaveTriggerEdge" image list from the shared
			// bitmap manager.
			BitmapManager bmpMan = BitmapManager.GetBitmapManager();
			if(this.triggerItem.InitializeData(
				this.wavePictureBoxMan, bmpMan.GetImageList("WaveTriggerEdge")) == false)
			{
				this.SetLastError((int)ExWaveViewDataManagerError.ERR_INITIALIZE_EXWAVEVIEWDATAMANAGER);
				return false;
			}
			if(waveCommonItem.InitializeData(this.wavePictureBoxMan) == false)
			{
				this.SetLastError((int)ExWaveViewDataManagerError.ERR_INITIALIZE_EXWAVEVIEWDATAMANAGER);
				return false;
			}
			return true;
		}
		#endregion

		/// <summary>
		/// Re-enables and repaints the view when sampling ends.
		/// </summary>
		public override void PostSampling()
		{
			this.exWaveView.Enabled = true;
			this.exWaveView.Refresh();
		}

		/// <summary>
		/// Builds screen points for one channel, returning null when no sampling has happened yet,
		/// the channel is unknown, or it has no data.
		/// </summary>
		public override Point[] GetWaveData(string chName)
		{
			// With inversion on, each Y is mirrored around the channel's ground line: gndY 200 and
			// data 150 becomes -1 * (150 - 200) + 200 = 250.
			int sign = 1;
			int gndY = this.GetChGnd(chName).Y;
			if(this.GetChInvert(chName) == true)
			{
				sign = -1;
			}

			// X positions are shared by all channels and cached in xPoints; they are rebuilt only
			// after xPoints is set back to null.
			if(this.xPoints == null)
			{
				if(this.waveCommonItem.SampledN == 0)
				{
					return null;
				}
				ArrayList xList = new ArrayList();
				// Example: SamplingTime 10 and SampledN 4 give sampleTerm 40; with PixelScale 20
				// each step is 40 * i / 20 = 2 pixels, so from Left 100 the positions are 100,
				// 102, 104 and so on.
				int sampleTerm = this.waveCommonItem.SamplingTime * this.waveCommonItem.SampledN;
				for(int i = 0; i < this.waveCommonItem.SamplingCycle; i++)
				{
					int offsetX = sampleTerm * i / this.waveCommonItem.PixelScale;
					int posX = this.WaveReactangle.Left + offsetX;
					xList.Add(posX);
					// The first position at or past the right edge is still kept, so the last
					// point may lie on or just beyond the border; at most SamplingCycle positions
					// are produced.
					if(posX >= this.WaveReactangle.Right)
					{
						break;
					}
				}
				this.xPoints = new int[xList.Count];
				xList.CopyTo(this.xPoints);
			}

			Point[] points = new Point[this.xPoints.Length];
			ChItem chItem = this.SearchChItem(chName);
			if(chItem == null)
			{
				return null;
			}
			// dataY is indexed by the cached X count, so it needs at least that many entries.
			int[] dataY = chItem.GetWaveDataY();
			if(dataY == null)
			{
				// Clearing the cache here makes the next call recompute X positions from the
				// current sampling settings.
				this.xPoints = null;
				return null;
			}
			for(int i = 0; i < this.xPoints.Length; i++)
			{
				points[i].X = this.xPoints[i];
				points[i].Y = sign * (dataY[i] - gndY) + gndY;
			}

			// Digital channels are drawn as steps: each level change gets an extra point that
			// holds the old Y at the new X, so lines run flat then vertical.
			if(chItem.Digital == true)
			{
				int changeCount = 0;
				int lastY = points[0].Y;
				for(int i = 1; i < this.xPoints.Length; i++)
				{
					if(lastY != points[i].Y)
					{
						changeCount++;
						lastY = points[i].Y;
					}
				}
				if(changeCount != 0)
				{
					// Example: Y values 10, 10, 20 at X 0, 1, 2 have one change, so the array
					// grows from 3 to 4 points: (0,10), (1,10), (2,10), (2,20).
					Point[] stepPoints = new Point[this.xPoints.Length + changeCount];
					stepPoints[0].X = points[0].X;
					stepPoints[0].Y = points[0].Y;
					int index = 1;
					for(int i = 1; i < this.xPoints.Length; i++)
					{
						if(points[i - 1].Y != points[i].Y)
						{
							stepPoints[index].X = points[i].X;
							stepPoints[index].Y = points[i - 1].Y;
							index++;
						}
						stepPoints[index].X = points[i].X;
						stepPoints[index].Y = points[i].Y;
						index++;
					}
					points = stepPoints;
				}
			}
			return points;
		}

		/// <summary>
		/// Refuses to sample when the trigger channel is hidden, and copies the command logic's
		/// error code when sending commands fails.
		/// </summary>
		public override bool PreSampling()
		{
			string triggerCh = this.GetTriggerCh();
			if(this.GetChVisible(triggerCh) == false)
			{
				this.SetLastError((int)ExWaveViewDataManagerError.ERR_TRIGGERCH_INVISIBLE);
				return false;
			}
			// Old data is cleared before the commands go out, so a failed send still leaves the
			// view empty.
			this.ClearWaveData();
			if(this.waveCmdSetLgc.SetWaveCmd() == false)
			{
				this.lastError = this.waveCmdSetLgc.LastError;
				return false;
			}
			// Records the requested sample count as the sampled count, which GetWaveData uses to
			// space X positions.
			int n = this.waveCommonItem.N;
			this.waveCommonItem.SampledN = n;
			return true;
		}

		#region IViewDataManager ÒÝÀ°½Ì“Ç‚Ý
		/// <summary>
		/// ÅÀ InitializeView( UserControl view )
		///	•K—v‚Ícs‚Ì’u‚­‚¿‚Å‚Í‚È‚¢‚Ì‚¾‚ª....
		/// </summary>
		public override bool InitializeView()
		{
			// A registry read failure does not stop initialization; it only makes the final result
			// false, and a later failure overwrites the earlier error code.
			bool flag = true;

			if(this.InitializeData() == false)
			{
				this.SetLastError((int)ExWaveViewDataManagerError.ERR_INITIALIZE_EXWAVEVIEWDATAMANAGER);
				return false;
			}

			// controlsƒvƒƒpƒeƒB‚Ì‚‚­‚¿
			IEnumerator eViewControls = this.exWaveView.Controls.GetEnumerator();
			
			// ^@—LŒøÝÄÍÞÝ¥Ò²ÌîÄÁ¨®ÝŽÀsMethod
			IDictionaryEnumerator eRegLgcList = this.regLgcList.GetEnumerator();
			// Every registered registry logic reads its settings before any control is
			// initialized.
			while(eRegLgcList.MoveNext())
			{
				IRegistryLogic rLgc = (IRegistryLogic)eRegLgcList.Value;
				if(rLgc.ReadRegistry() == false)
				{
					this.lastError = ((ILastError)rLgc).LastError;
					flag = false;
				}
			}
			// ^@îÄÁ¨®ÝŽÀsMethod (RegistryLogic->ContainInterface Pattern)
			eViewControls = this.exWaveView.Controls.GetEnumerator();
			// Controls are initialized at the top level and one level below; deeper nesting is
			// reached only through tab pages, whose controls and their direct children are handled
			// separately.
			while(eViewControls.MoveNext())
			{
				Control ctrl = (Control)eViewControls.Current;
				// ^@Controls‚Ì‘®«s
				this.Initialize(ctrl);

				// ^ControlsÌïÙ¸Þ²Ô‚Ì‘®«l
				if(ctrl.Controls != null)
				{
					IEnumerator eCtrlsCtrls = ctrl.Controls.GetEnumerator();
					while(eCtrlsCtrls.MoveNext())
					{
						Control ctrlsCtrl = (Control)eCtrlsCtrls.Current;
						this.Initialize(ctrlsCtrl);
					}
				}
				// TabPageƒRƒ“ƒgƒ[ƒ‹‚Ì’†‚ÉControl‚ª”z’u‚³‚ê‚Ä‚¢‚é‚Æ“®‚©‚È‚¢
				// TabPageƒRƒ“ƒgƒ[ƒ‹‚Ì’†‚ÉControl‚ª”z’u‚³‚ê‚Ä‚¢‚é‚Æ“®‚©‚È‚¢
				// ver.6.80‚©‚çÀ²ÝØ‚ÌÚïÙ¸ÞÌÅ½¸Ä®×²’Ç‰Á
				if(ctrl is System.Windows.Forms.TabControl)
				{
					// Controls inside tab pages are not direct children of the view, so each page
					// is walked explicitly.
					foreach(System.Windows.Forms.TabPage tabPage
								in ((System.Windows.Forms.TabControl)ctrl).TabPages)
					{
						if(tabPage != null)
						{
							// Control‚·‚×‚Ä‚ðÝ’è
							IEnumerator tabControlEnumer =
										tabPage.Controls.GetEnumerator();
							while(tabControlEnumer.MoveNext())
							{
								System.Windows.Forms.Control tabControl
									= (System.Windows.Forms.Control)tabControlEnumer.Current;
								this.Initialize(tabControl);

								System.Collections.IEnumerator tabControlEnumerEnumer
									= tabControl.Controls.GetEnumerator();
								while(tabControlEnumerEnumer.MoveNext())
								{
									System.Windows.Forms.Control tabControlEnumerEnumer_ctrl
										= (System.Windows.Forms.Control)tabControlEnumerEnumer.Current;
									this.Initialize(tabControlEnumerEnumer_ctrl);
								}
							}
						}
					}
				}
			}
			//**** wave–ˆ‚É ST ch–ˆ‚ÌÝ’è‰æ–Ê‚Í‘¼‚É‚à‚Ç‚·ˆ—‚ª‚ ‚éI
			if(this.exChView != null)
			{
				// The settings view, when present, is walked to the same two levels, but its tab
				// pages are not searched.
				eViewControls = this.exChView.Controls.GetEnumerator();
				while(eViewControls.MoveNext())
				{
					Control ctrl = (Control)eViewControls.Current;
					// ^@Controls‚Ì‘®«s
					this.Initialize(ctrl);

					// ^ControlsÌïÙ¸Þ²Ô‚Ì‘®«l
					if(ctrl.Controls != null)
					{
						IEnumerator eCtrlsCtrls = ctrl.Controls.GetEnumerator();
						while(eCtrlsCtrls.MoveNext())
						{
							Control ctrlsCtrl = (Control)eCtrlsCtrls.Current;
							this.Initialize(ctrlsCtrl);
						}
					}
				}
			}

			return flag;
		}

		/// <summary>
		///@vC³cs‚ÌÝ’è‚üµDÞ±²²½Á®°‚Ì‘®«Ýä‚Ìu‚­‚¿‚É•”•ª‚ðØèo‚·
		///	controls‚ÌÊÞ×¸Ä¨¯¸‚Ìu‚­‚¿‚É‘«‚µô‚Ý
		///	drawingarea‚©‚çpictureboxˆ[ˆk‚É•ÏX
		/// </summary>
		/// <param name="ctrl">ctrl‚ÌÊÞ×¸Ä¨¯¸</param>
		/// <returns></returns>
		public override bool Initialize(System.Windows.Forms.Control ctrl)
		{
			// isSetDisable is held true only while the control's logic runs; a control whose Name
			// has no registered logic is skipped, and the method still repaints and reports
			// success.
			this.isSetDisable = true;
			IInitializeLogic lgc =
				(IInitializeLogic)this.initializeLgcTable[ctrl.Name];
			if(lgc != null)
			{
				lgc.Initialize(ctrl);
			}
			this.isSetDisable = false;
			Invalidate();

			return true;
		}

		/// <summary>
		/// ²Ô²½Á®°‚ð¸Þ°Ï°ÌßÚ²½Á®°‚ÉØ°Ìß½Þ‚·‚é
		/// </summary>
		protected override void Invalidate()
		{
			// Repaints the waveform view, so it requires exWaveView to have been set.
			this.exWaveView.Invalidate();	
		}

		#region chMoveGroupEnable ‚¢¸Ý¸‚¢ÌßÛ°Þ½Ä©
		/// <summary>
		/// GetChMoveGroupEnable( )‚Ì‘®«
		///
		/// </summary>
		/// <returns></returns>
		public virtual bool GetChMoveGroupEnable()
		{
			return this.chMoveGroupEnable;
		}

	
		/// <summary>
		/// SetChMoveGroupEnable( )‚Ì‘®«
		///
		/// </summary>
		/// <param name="flag"></param>
		/// <returns></returns>
		public virtual bool SetChMoveGroupEnable(bool flag)
		{
			// Always succeeds; the flag is stored as given.
			this.chMoveGroupEnable = flag;

			return true;
		}
		#endregion

		#region chSignName visible ¨ Visible‚Ü‚Å‚è•K—v‚©‚Ü‚æ~“y
		/// <summary>
		/// GetChSignalNameVisible( )‚Ì‘®«
		///
		/// </summary>
		/// <param name="chName">ºÈÓÄÞÈ½¯ Žž‚Í°ÙÎÝ</param>
		/// <returns></returns>
		public virtual bool GetChNameVisible(string chName)
		{
			// chName is not consulted; every channel shares the one flag.
			return this.chNameVisible;
		}
		#endregion

		#region chInvert (Visible) ¨ Visible‚Ü‚Å‚è•K—v‚©‚Ü‚æ
		/// <summary>
		/// GetChInvert( )‚Ì‘®«
		///
		/// </summary>
		/// <returns></returns>
		public virtual bool GetChInvert(string chName)
		{
			// An unknown channel counts as not inverted.
			return this.chInvertVisible.ContainsKey(chName) && (bool)chInvertVisible[chName];
		}
		#endregion

		#region chBaseLinePositionValue ¨ à͇DÞ±²²½Á®°‚Ì‚»‚Ìã‚ÅÊÞ×¸Ä¨¯¸‚Ì•ÏX‚ª•K—v
		public virtual decimal GetChBaseLineValue(string chName)
		{
			// An unknown channel gets a base line value of 0.
			if(!this.chBaseLineValue.ContainsKey(chName))
				return (decimal)0;

			return (decimal)this.chBaseLineValue[chName];
		}
		#endregion

		#region ºÈÓÄÞThreshold ‚³‚ç‚ÉYcˆÊ’u¨XÌßšÙpositionX ‚à
		/// <summary>
		///  GetTgLvlValue( )‚Ì‘®«
		///
		/// </summary>
		/// <param name="chName"></param>
		/// <returns></returns>
		public virtual decimal GetTriggerLevelValue(string chName)
		{
			// Delegates to the trigger item, which holds the levels set through SetTriggerLevelY.
			return this.triggerItem.GetTriggerLevel(chName);
		}
		#endregion

		#region chInvert (Visible) ¨ Visible‚Ü‚Å‚è•K—v‚©‚Ü‚æ
		/// <summary>
		/// GetChInvert( )‚Ì‘®«
		///
		/// </summary>
		/// <returns></returns>
		public virtual bool GetChMoveGroupListEnable(string chName)
		{
			// An unknown channel counts as not in the move group.
			return this.chMoveGroupEnableList.ContainsKey(chName) && (bool)chMoveGroupEnableList[chName];
		}
		/// <summary>
		/// Collects only the channels whose flag is true; Hashtable enumeration order is
		/// unspecified, so the list order is not guaranteed.
		/// </summary>
		public virtual ArrayList GetChGroupList()
		{
			ArrayList list = new ArrayList();
			foreach(string key in this.chMoveGroupEnableList.Keys)
			{
				if((bool)this.chMoveGroupEnableList[key])
				{
					list.Add(key);
				}
			}
			return list;
		}
		/// <summary>
		/// ÀÞ³ÌßÌßÀ½ Ü°¼Þ°¸Þ‚ÌÏ¯ÄÐµÌßÅØ²Ù°Ä‚©‚çìÄÞØÂ°ÀÞ•\Ž¦Æ‚à“Ç‚Þ
		/// </summary>
		/// <param name="chName"></param>
		/// <returns></returns>
		public virtual decimal GetChGhScaleMaxValue(string chName)
		{
			// Returns 0 when no maximum was stored for the channel.
			if(!this.chScaleMaxValue.ContainsKey(chName))
				return (decimal)0;

			return (decimal)this.chScaleMaxValue[chName];
		}
		public virtual bool SetChGhScaleMaxValue(string chName, decimal value)
		{
			if(this.chScaleMaxValue.ContainsKey(chName))
			{
				this.chScaleMaxValue[chName] = value;
			}
			else
			{
				this.chScaleMaxValue.Add(chName, value);
			}
			return true;
		}
		/// <summary>
		/// GetChInvert( )‚Ì‘®«
		///
		/// </summary>
		/// <param name="flag"></param>
		/// <returns></returns>
		public virtual bool SetChMoveGroupListEnable(string chName, bool flag)
		{
			// Adds the channel or overwrites its flag; a channel set to false stays in the table
			// but is left out of GetChGroupList.
			if(this.chMoveGroupEnableList.ContainsKey(chName))
			{
				this.chMoveGroupEnableList[chName] = flag;
			}
			else
			{
				this.chMoveGroupEnableList.Add(chName, flag);
			}

			return true;
		}
		#endregion

		#region chScaleLinePosition‚Ì¾²Íß°ÀàÚ¼Þ½Ä©
		/// <summary>
		/// Tells whether X lies on a channel's scale line, allowing the stored offset on each side;
		/// both values must be registered for the channel.
		/// </summary>
		public bool CheckChScaleLineArea(string chName, int X)
		{
			// Example: position 100 and offset 5 accept X from 95 to 105 inclusive.
			if(this.chScaleLinePostionOffset.ContainsKey(chName) &&
				this.chScaleLinePostionX.ContainsKey(chName) && (
				X <= (int)this.chScaleLinePostionX[chName] + (int)this.chScaleLinePostionOffset[chName] &&
				X >= (int)this.chScaleLinePostionX[chName] - (int)this.chScaleLinePostionOffset[chName]))
				return true;

			return false;
		}

		/// <summary>
		/// Drawwing area–ˆ‚É±Ê×°Æ¯ÀÌÝÊÞ×¸Ä¨¯¸‚ð¢¯¸‚·‚é
		/// </summary>
		/// <param name="chName"></param>
		/// <param name="mouseX"></param>
		/// <param name="mouseY"></param>
		/// <returns></returns>
		public virtual bool CheckChPointOnDrawData(string chName, int mouseX, int mouseY)
		{
			// Points outside the wave rectangle are rejected before any wave data is built.
			Rectangle rect = this.WaveReactangle;
			if(! rect.Contains( mouseX, mouseY ) )
			{
				return false;
			}
			// Reuses GetWaveData, so digital channels are tested against their step points.
			Point[] points = this.GetWaveData( chName );
			if(points == null)
			{
				return false;
			}

			// The drawn wave is shifted by the channel's base line: base line value divided by
			// scale, times the height of one division.
			int baseLineY = (int) (this.GetChBaseLineValue( chName ) / this.GetChScale( chName ) * this.DivHeight);
			// dtp o error co: wave”gŒ`‚Ìó‘Ô‚Å°¯ÄÐŽž‚É•‰“ú“ú‘`‚ß
			// ErrNo. 20050413 add start +,-‚ðƒXƒpƒiƒŠŽæ‚è’¼‚µ
			ChItem chItem = this.SearchChItem(chName);
			int negTerm = 0;
			// Inverted digital channels get one more shift of one division divided by the scale.
			if(chItem.Digital == true && this.GetChInvert(chName) == true)
			{
				negTerm = (int)(this.DivHeight / this.GetChScale(chName));
			}
			// ErrNo. 20050413 add end;-------------
			int charWidth = 8;
			// First pass: an 8-pixel square around each point, shifted up and left by 2 plus half
			// its width, catches clicks near the sample marks.
			foreach( Point point in points )
			{
				Rectangle rect2 = new Rectangle(
					point.X - 2 - charWidth / 2,
					point.Y + baseLineY - negTerm - 2 - charWidth / 2,
					charWidth, charWidth);
				if(rect2.Contains( mouseX, mouseY ) )
				{
					return true;
				}	
			
			}
			
			// Second pass: each segment is tested by the perpendicular distance from the mouse to
			// the line through its start point.
			for(int i = 0;i < points.Length - 1;i++)
			{

				int dx = points[i+1].X - points[i].X;
				// Zero steps are replaced with 1 so the slope never divides by zero and a flat
				// segment still gets a small slope.
				if(dx == 0) dx = 1;
				int dy = points[i+1].Y - points[i].Y;
				if(dy == 0) dy = 1;
				
				double m = (double)dy / (double)dx;
				int a = mouseX - points[i].X;
				int b = mouseY - points[i].Y - baseLineY + negTerm;
				
				// Example: segment (0,0) to (10,10) with no shift and mouse at (5,6) gives m 1, a
				// 5, b 6, and d = |6 - 5| / sqrt(2), about 0.71, which is inside the 8-pixel band.
				double d = Math.Abs(b - (m * a)) / Math.Sqrt(1 + m*m);
				// The two bounds keep the hit near the segment itself rather than anywhere on its
				// infinite line; in the example above 18 > 6 and 18 > 5, so the click hits.
				if(d < charWidth &&
					Math.Abs(dy) + charWidth > Math.Abs(b) &&		//‰º‚Ì”ÍˆÍ“à
					Math.Abs(dx) + charWidth > Math.Abs(a))			//ˆøŽ—‚ÌßÛ°ÑˆÈ“à
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// ²š¸Ø£²Íß°ÀàÚ¼Þ½Ä©
		/// </summary>
		/// <param name="chName"></param>
		/// <param name="x"></param>
		/// <returns></returns>
		public virtual bool SetChScalePositionX(string chName, int x)
		{
			// Only the first position per channel is stored; later calls return false and leave it
			// unchanged.
			if(!this.chScaleLinePostionX.ContainsKey(chName))
			{
				this.chScaleLinePostionX[chName] = x;
				return true;
			}
			return false;
		}

		public virtual bool SetChScalePositionOffset(string chName, int x)
		{
			// Same first-wins rule as the position: a second offset for a channel is refused.
			if(!this.chScaleLinePostionOffset.ContainsKey(chName))
			{
				this.chScaleLinePostionOffset[chName] = x;
				return true;
			}
			return false;
		}

		public virtual bool SetChNameVisible(string chName, bool visible)
		{
			// chName is ignored; this switches name visibility for every channel at once.
			this.chNameVisible = visible;
			return true;
		}

		public virtual bool SetChInvert(string chName, bool invert)
		{
			if(this.chInvertVisible.ContainsKey(chName))
			{
				this.chInvertVisible[chName] = invert;
			}
			else
			{
				this.chInvertVisible.Add(chName, invert);
			}
			return true;
		}

		public virtual bool SetChBaseLineValue(string chName, decimal value)
		{
			if(this.chBaseLineValue.ContainsKey(chName))
			{
				this.chBaseLineValue[chName] = value;
			}
			else
			{
				this.chBaseLineValue.Add(chName, value);
			}
			// Re-applies the current trigger Y so the stored trigger level is recomputed against
			// the new base line.
			this.SetTriggerLevelY(chName, this.GetTriggerLevel(chName).Y);
			return true;
		}

		/// <summary>
		/// Always returns true and changes no stored state.
		/// </summary>
		public virtual bool SetChTriggerOffset(string chName)
		{
			//yˆÊ’u‚ªlŠò‚É‚·‚é‚Ì‚Å‚Â‚¢‚Ä‚«‚æ
			int triggerY = this.GetTriggerLevelY(chName);
			int gndY = this.GetChGnd(chName).Y;
			int terms = triggerY - gndY;
			// terms / DivHeight is integer division, so a trigger less than one division from
			// ground gives 0.
			int triggerTermSize = (int)this.GetChScale( chName ) * ( terms / this.DivHeight );

			decimal baseLineValue = this.GetChBaseLineValue(chName) - triggerTermSize;

			return true;
		}
		#endregion

		#region TriggerLevelY ‚¨ ˜H“Í15‚Ü‚Å‚Å‚ÍÊÞ×¸Ä¨¯¸‚ð•K—v‚Æ‚µ‚Ä్Þ¯¸‚Ì‚ª—Ç‚¢
		/// <summary>
		/// Visible‚Å‚¢‚¢‚Ì‚©H
		/// </summary>
		/// <param name="chName"></param>
		/// <param name="posY"></param>
		/// <returns></returns>
		public override bool SetTriggerLevelY(string chName, int posY)
		{
			// A Y outside the wave rectangle is ignored but still reported as success.
			if(posY < this.WaveReactangle.Top || posY > this.WaveReactangle.Bottom)
			{
				return true;
			}
			// The screen Y is turned into a channel value and then lifted by the base line,
			// matching the shift used when drawing.
			decimal triggerLevel = ConvertToYValue(chName, posY);
			decimal baseLineValue = GetChBaseLineValue(chName);
			triggerLevel += baseLineValue;
			triggerItem.SetTriggerLevel(chName, triggerLevel,
				GetChScale(chName));
			// ‚æPositionY‚Æ‚ñ’[‹ó’D í×µDÞ±²²½Á®°ÅU‚Ì‚æ
			if(triggerLevel <= int.MinValue
				|| triggerLevel >= int.MinValue)
				triggerItem.SetTriggerLevelY(chName, posY);

			return true;
		}
		#endregion

		/// <summary>
		/// Wave‹N“®‚µ‚Ä‚é‚©‚Ç‚¤‚©
		/// Stop Logic ‚Æ Start Logic “¯¶­²‚Ì‹N“®ö°À°Ô‚ðŽg‚¤‚½‚ßButton‚Ìenabled•s”ò‚Å‘co‰ïŒl‚·‚é
		/// </summary>
		public bool WaveBusyFlag
		{
			// Callers can read or force the busy state directly without touching the timer.
			get{ return this.waveBusyFlag;}
			set{ this.waveBusyFlag = value;}
		}
		/// <summary>
		/// WaveView“à‚©‚çŒÄ‚Î‚ê‚é—LŒø‚Ì‹N“®ÅÀ¤²½Á®°‚Å‚·
		/// Pressure‚É×Þ³ÌßÌßÀ½“¯Žq‚·‚é
		/// </summary>
		public void InterruptWaveStopLogic()
		{
			// Clears the busy state and cancels any pending delayed restart, without telling the
			// view to stop.
			waveBusyFlag = false;
			this.timer.Stop();
		}

		/// <summary>
		/// Stops an ExWaveView view and cancels the delayed restart; the cast requires the stored
		/// view to be an ExWaveView.
		/// </summary>
		public void WaveStopLogic()
		{
			this.waveBusyFlag = false;
			((ExWaveView)this.exWaveView).StopLogic();

			timer.Stop();
		}


		/// <summary>
		/// Acts as a start/restart button: when idle it starts the view at once, and when busy it
		/// stops the view and lets MyClock start it again after the timer interval.
		/// </summary>
		public void WaveStartLogic()
		{
			timer.Stop();
			// The timer is stopped first so a pending restart cannot fire on top of a direct
			// start.
			if(this.waveBusyFlag == false)
			{
				timer.Stop();
				this.waveBusyFlag = true;
				((ExWaveView)this.exWaveView).StartLogic();
			}
				// wave’†’f
			else
			{
				((ExWaveView)this.exWaveView).StopLogic();
				// waveBusyFlag stays true here; MyClock sets it again when it restarts the view.
				timer.Start();
			}
		}

		/// <summary>
		/// Same as WaveStopLogic, for a stored ExWaveView2.
		/// </summary>
		public virtual void WaveStopLogic2()
		{
			this.waveBusyFlag = false;
			((ExWaveView2)this.exWaveView).StopLogic();
			timer.Stop();
		}


		/// <summary>
		/// Same start/restart cycle as WaveStartLogic, for a stored ExWaveView2.
		/// </summary>
		public virtual void WaveStartLogic2()
		{
			timer.Stop();
			if(this.waveBusyFlag == false)
			{
				timer.Stop();
				this.waveBusyFlag = true;
				((ExWaveView2)this.exWaveView).StartLogic();
			}
				// wave’†’f
			else
			{
				((ExWaveView2)this.exWaveView).StopLogic();
				timer.Start();
			}
		}
		/// <summary>
		/// Wavef[^ŽŸŽæ”²µW¼®ÝŽž‚Ìº²Ýêš²Ì«¶Þ‚Ìgear²®Ý‚Æ¸Þ×²Ìß½Ìß‚Ü‚Å‚Ì¦‚ªÜÀ°È×
		/// </summary>
		public virtual int IntervalLine
		{
			get{return this.intervalLine;}
			set{this.intervalLine = value;}
		}
		/// <summary>
		/// ìÝ¸œ°¾Ý½(500ms)×ÞØ¼¨°¸Þ‚Æ¯½Ä‚ÌÙ½¸ÊŽž‚ÀÞ°®³(‚±‚ÌÒ°¼ÞÒ°³€‚Ì)‚Ì•s”ò‚É Wave‚ª‹N“®‚·‚é
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public virtual void MyClock(object sender, EventArgs e)
		{
			// The delayed restart happens only when no error is recorded; either way the timer is
			// stopped, so it fires once per Start.
			if(this.lastError == 0)
			{
				this.waveBusyFlag = true;
	
				if(this.exWaveView is ExWaveView)
					((ExWaveView)this.exWaveView).StartLogic();
				if(this.exWaveView is ExWaveView2)
					((ExWaveView2)this.exWaveView).StartLogic();
			}
			timer.Stop();
		}

		/// <summary>
		/// ExWaveView‚©‚ç²ÀÜ‚¹‚é‚Ì‚Å§Œä¯¸Ü‚è‚È‚µ‚ÌÛËß°ÄÞ•K—v
		/// ªŒo—R “n‚µ•û”²‚Á¡ApublicŽ©‘Ì‚ÉÛËß°ÄÞ•K—vÆ‚©ìÝ§°†²˜Ì§½Þ?
		/// </summary>
		/// <returns></returns>
		public virtual int GetTriggerTime()
		{
			// The trigger time is refreshed only when the data manager implements
			// IWaveDataManager2; otherwise the last cached value, initially 0, is returned.
			if(dataMan is IWaveDataManager2)
				this.triggerTime = ((IWaveDataManager2)dataMan).GetTriggerTime();
			
			return this.triggerTime;
		}

		/// <summary>
		///  ExChSettingView.UpdateChPositionScrollBar();‚̃TT空Îßß
		/// </summary>
		public virtual void UpdateChPositionScrollBar()
		{
			// Does nothing unless a settings view was added.
			if(this.exChView is ExChSettingView)
				((ExChSettingView)this.exChView).UpdateChPositionScrollBar();
		}

		#region private method
		private int GetLastError(int errorCode)
		{
			// The stored code is the enum value plus two fixed offsets, so lastError never equals
			// the raw enum value.
			return (errorCode 
					+ 268435456
					+ 7667712);
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
		#endregion
}
