/*
 * Keeps only the document passed to its constructor and adds no other members.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
	// 解釈モード管理クラス
	public class EditResourceManagerImpl : IEditResourceManager
	{
		//【リソースの解釈で利用】
		private IDocument doc;

		// constractor
		public EditResourceManagerImpl(IDocument doc)
		{
			this.doc = doc;
		}
	}
}
