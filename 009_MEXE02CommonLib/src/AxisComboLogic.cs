/*
 * Binds one window's axis combo box and ID radio buttons to an AxisManager. InitializeComboBox
 * fills the list from the manager and selects the current axis. When the user changes the axis,
 * CheckUsingAxis asks whether another document holds the chosen axis, and ChangeAxis applies it
 * and can refresh the window title. isUpdateComboList is true while the code itself changes the
 * selection, so event handlers can tell those changes from user actions.
 */
using System.Collections;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// クライアントウィンドウの軸（ID）選択コンボボックスと ID 使用ラジオボタンの処理
	/// </summary>
	public class AxisComboLogic : ILastError
	{
		protected AxisManager axisMan = null;
		protected bool isUpdateTitle = true;
		protected ClientWindowManager clientWinMan = null;
		protected ComboBox comboBox = null;
		// Tag が "False"（ID 不使用）と "True"（ID 使用）のラジオボタン
		protected ArrayList radioButtonList = new ArrayList();
		protected bool isUpdateComboList = false;
		protected int lastError = 0;

		public AxisComboLogic(AxisManager axisMan, bool isUpdateTitle, ClientWindowManager clientWinMan)
		{
			this.axisMan = axisMan;
			this.isUpdateTitle = isUpdateTitle;
			this.clientWinMan = clientWinMan;
		}

		public int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// コンボボックスの中身をプログラムで更新中か否か
		/// </summary>
		public bool IsUpdateComboList
		{
			get { return isUpdateComboList; }
		}

		public bool UseID
		{
			set { axisMan.UseID = value; }
		}

		public void SetComboBox(ComboBox comboBox)
		{
			this.comboBox = comboBox;
		}

		public void SetRadioButtonList(ArrayList radioButtonList)
		{
			this.radioButtonList = radioButtonList;
		}

		/// <summary>
		/// 軸一覧をコンボボックスに入れ、現在の軸と ID 使用を選択する。
		/// 軸選択は接続できる軸が 2 以上のシリーズの時だけ表示する。
		/// </summary>
		public virtual void InitializeComboBox()
		{
			// The flag covers clearing and refilling, because those also change the selection.
			isUpdateComboList = true;
			comboBox.Items.Clear();
			foreach(AxisItem item in axisMan.AxisList)
				comboBox.Items.Add(item);
			isUpdateComboList = false;
			SetCurrentAxis();
			if(radioButtonList.Count > 0)
				((Control)radioButtonList[0]).Parent.Visible = axisMan.ConnectionAxisMax > 1;
		}

		/// <summary>
		/// コンボボックスとラジオボタンを軸管理の現在値に合わせる。
		/// </summary>
		public virtual void SetCurrentAxis()
		{
			// Before SetComboBox nothing is synchronised, not even the radio buttons.
			if(comboBox == null)
				return;
			isUpdateComboList = true;
			foreach(AxisItem item in comboBox.Items)
			{
				// If no item matches the current axis, the earlier selection stays.
				if(item.Axis == axisMan.CurrentAxis)
				{
					comboBox.SelectedItem = item;
					break;
				}
			}
			foreach(RadioButton radioButton in radioButtonList)
			{
				// The Tag is compared with bool.ToString(), which is "True" or "False", so only
				// the button whose Tag matches UseID ends up checked.
				radioButton.Checked = (string)radioButton.Tag == axisMan.UseID.ToString();
			}
			isUpdateComboList = false;
		}

		/// <summary>
		/// 選択された軸が他のドキュメントで使用中か否か（使用中なら確認メッセージのコードを LastError に設定）
		/// </summary>
		public virtual bool CheckUsingAxis()
		{
			lastError = 0;
			AxisItem item = comboBox.SelectedItem as AxisItem;
			if(item != null && axisMan.CheckUsingAxis(item.Axis))
			{
				// True means confirmation is needed; LastError becomes 865 + 0xD80000 = 0xD80361.
				SetLastError(865);
				return true;
			}
			return false;
		}

		/// <summary>
		/// 選択された軸に変更する。
		/// </summary>
		public virtual void ChangeAxis()
		{
			AxisItem item = comboBox.SelectedItem as AxisItem;
			if(item == null)
				return;
			axisMan.ChangeAxis(item.Axis);
			// The title is refreshed only if the object was built with isUpdateTitle and a window
			// manager.
			if(isUpdateTitle && clientWinMan != null)
				clientWinMan.UpdateTitle();
		}

		/// <summary>
		/// ウィンドウを閉じる時、軸を解放する。
		/// </summary>
		public virtual void ReleaseAxis()
		{
			axisMan.ReleaseAxis();
			// This also stops the manager from pushing further axis changes to this object.
			axisMan.RemoveAxisComboLogic(this);
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xD80000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
