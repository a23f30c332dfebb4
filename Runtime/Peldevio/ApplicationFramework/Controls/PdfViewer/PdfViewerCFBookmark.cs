/*
 * Holds one table-of-contents entry: a fixed reference number, plus a page and title set after
 * construction.
 */
namespace Peldevio.ApplicationFramework.Controls.PdfViewer
{
	public class PdfViewerCFBookmark
	{
		/// <summary>
		/// Fixed at construction and read-only afterwards.
		/// </summary>
		private readonly int m_Reference;

		private int m_Page;
		private string m_Title;

		public PdfViewerCFBookmark(int reference)
		{	this.m_Reference = reference;	}

		#region properties

		public int Reference
		{
			get { return m_Reference; }
		}

		public int Page
		{
			get { return m_Page; }
			set { m_Page = value; }
		}

		public string Title
		{
			get { return m_Title; }
			set { m_Title = value; }
		}

		#endregion
	}
}
