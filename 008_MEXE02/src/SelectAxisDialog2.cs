namespace MEXE02
{
	/// <summary>
	/// Axis choice built by SelectAxisDialog2ParserImpl for ParentUploadFunction2 (no such class in
	/// the program); the same dialog as SelectAxisDialog.
	/// </summary>
	public class SelectAxisDialog2 : SelectAxisDialog
	{
	}
}
