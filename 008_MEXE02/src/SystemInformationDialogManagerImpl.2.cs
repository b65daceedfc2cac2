using System;
using System.Collections;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace MEXE02
{
	/// <summary>
	/// Manages a single dialog form made from resources; the form is made once and reused until the view is destroyed.
	/// </summary>
	public class SystemInformationDialogManagerImpl : IViewManager, IViewManagerEx2, IResourceData
	{
		// 表示コンポーネントが格納される
		private Form createdForm = null;
		private string viewManName;
		// 依存するマネージャ
		private ResourceManager resMan;
		private SystemInformationDialogDataManager viewDataMan = null;
		private SystemInformationDataManager dataMan = null;

		public SystemInformationDialogManagerImpl(
			string name
			, ResourceManager resMan
			, SystemInformationDialogDataManager viewDataMan
			, SystemInformationDataManager dataMan
		)
		{
			this.viewManName = name;
			this.resMan = resMan;
			this.viewDataMan = viewDataMan;
			this.dataMan = dataMan;
		}

		#region IViewManager のメンバ   
		public Form CreateView(IFrame mdiParent, IForm mdiChild)
		{
			// Only the forms without an MDI parent are supported here.
			throw new Exception("The method or operation is not implemented.");
		}

		public Form CreateView()
		{
			System.Windows.Forms.Cursor oldMouseCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			//CreateがOKだった場合
			bool result = Create();
			if(result)
			{
				// The form is maximized and filled with data only after it exists.
				createdForm.WindowState = FormWindowState.Maximized;
				UpdateView();
			}
			System.Windows.Forms.Cursor.Current = oldMouseCursor;
			return createdForm;
		}

		public void UpdateView()
		{
			// Each control whose Tag holds an IUpdateLogic is asked to redraw itself from the
			// current data.
			Cursor oldMouseCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			
			foreach (Control control in createdForm.Controls)
			{
				// タグを読み取る
				object tag = control.Tag;
				// Controls with any other Tag, or none, are skipped.
				if (tag is IUpdateLogic)
				{
					// タグがアップデートロジックならアップデートを呼ぶ
					((IUpdateLogic)tag).Update(control);
				}
	
			
			}
			Cursor.Current = oldMouseCursor;
		}

		/// <summary>
		/// Closes the form and drops the reference, so Create will build a new form.
		/// </summary>
		public bool DestroyView()
		{
			createdForm.Close();
			createdForm = null;
			return true;
		}

		public bool UseToolBar()
		{
			return false;
		}

		public ToolBar ToolBar
		{
			get
			{
				return null ;
			}
			set
			{
			}
		}

		public IViewLogic ActiveViewLogic
		{
			get
			{
				return null;
			}
			set
			{
			}
		}
		#endregion

		#region IViewManagerEx2 のメンバ
		public bool IsQuitView(KeyPressEventArgs key)
		{
			return false;
		}

		/// <summary>
		/// Unlike CreateView this does not call UpdateView, so the controls stay empty until an
		/// update runs.
		/// </summary>
		public Form CreateViewEx(IFrame mdiParent)
		{
			if (Create())
			{
				// 画面を作成する
				createdForm.WindowState = FormWindowState.Maximized;
				return createdForm;
			}
			return null;
		}
		#endregion

		#region IResourceData のメンバ
		// 依存するリソース
		private Hashtable resourceTable = new Hashtable();
		
		/// <summary>
		/// A repeated name is refused without setting an error code.
		/// </summary>
		public bool AddResource(string name, object resource)
		{
			// すでに追加されているキーの場合はエラー
			if(resourceTable.ContainsKey(name))
			{
				return false;
			}
			resourceTable.Add(name, resource);
			return true;
		}
		#endregion

		/// <summary>
		///  画面作成処理
		/// </summary>
		private bool Create()
		{
			// The form is built only when none exists; the resource manager must provide a
			// component named after this manager.
			if (createdForm == null)
			{
				createdForm = (Form)((IComponent)resMan).Create(viewManName, this);
			}
			return true;
		}
	}
}
