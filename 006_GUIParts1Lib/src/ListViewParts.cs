using System;
using System.Drawing;
using System.Windows.Forms;

namespace GUIParts1Lib
{
	/// <summary>
	/// A list (ListView, named after the part's basename: name, write and read address columns) that
	/// the view's logics fill; choosing an item runs the function the view data manager maps to the
	/// list's name. Typing in the search box above the list (SearchTextBox) runs the function mapped to
	/// the box's name (the list-view search).
	/// </summary>
	public class ListViewParts : PartsViewBase
	{
		private ListView ListView = new ListView();
		private TextBox SearchTextBox = new TextBox();

		public ListViewParts()
		{
			SuspendLayout();
			ListView.Name = "ListView";
			ListView.Dock = DockStyle.Fill;
			ListView.View = View.Details;
			ListView.FullRowSelect = true;
			ListView.MultiSelect = false;
			ListView.HideSelection = false;
			ListView.Columns.Add( "Name", 160 );
			ListView.Columns.Add( "Write", 60 );
			ListView.Columns.Add( "Read", 60 );
			ListView.SelectedIndexChanged += new EventHandler( OnSelectedIndexChanged );
			SearchTextBox.Name = "SearchTextBox";
			SearchTextBox.Dock = DockStyle.Top;
			SearchTextBox.TextChanged += new EventHandler( OnSearchTextChanged );
			Name = "";
			Size = new Size( 300, 150 );
			Controls.Add( ListView );
			Controls.Add( SearchTextBox );
			ResumeLayout( false );
		}

		private void OnSelectedIndexChanged( object sender, EventArgs e )
		{
			util.LoadDoFunction( ListView.Name, ListView, ListView.Name, "", true );
		}

		private void OnSearchTextChanged( object sender, EventArgs e )
		{
			util.LoadDoFunction( SearchTextBox.Name, SearchTextBox, SearchTextBox.Name, "", true );
		}
	}
}
