/*
 * Wraps a native Windows CE PDF library through P/Invoke, using integer handles: a document ID
 * from LoadDocument and page IDs from OpenPage, with 0 meaning none or failed. Call Initialize
 * before loading documents and Shutdown at the end. Open a page before querying its size or
 * rendering it, and close pages and documents when done. A second set of methods exposes the same
 * operations under the names PdfViewerCF uses and only forwards to the first set.
 * PopulateTableOfContents walks the native bookmark tree depth-first into a TreeView.
 */
namespace Peldevio.ApplicationFramework.Controls.PdfViewer
{
  using System;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;

  internal class PdfViewerSDKCF
  {
    /// <summary>
    /// Mirrors the native return codes; the code here only ever compares against Success.
    /// </summary>
    private enum EpdfceRetval : int
    {
      Success = 0,
      Failure = 1,
      InvalidArgument = 2,
      OutOfMemory = 3,
      FileNotFound = 4,
      InvalidPassword = 5,
      Unsupported = 6,
      PageNotFound = 7,
      BadFormat = 8,
      Busy = 9
    }

    [DllImport("coredll.dll", EntryPoint = "GetDeviceCaps")]
    public static extern int GetDeviceCaps (System.IntPtr hdc, int nIndex);

    [DllImport("PdfWrapperCE.dll", CallingConvention = CallingConvention.Winapi, EntryPoint = "PDFCE_Init")]
    private static extern bool PDFCE_Init();

    [DllImport("PdfWrapperCE.dll", CallingConvention = CallingConvention.Winapi, EntryPoint = "PDFCE_Exit")]
    private static extern void PDFCE_Exit();

    [DllImport("PdfWrapperCE.dll", CallingConvention = CallingConvention.Winapi, EntryPoint = "PDFCE_LoadDocument")]
    private static extern int PDFCE_LoadDocument(string szIn_FilePath, byte[] szIn_Password);
    // NOTE: szPassword is of type byte[] because of problems with unicode strings in C++
    // NOTE: If password is not needed, then set szPassword = null

    [DllImport("PdfWrapperCE.dll", CallingConvention = CallingConvention.Winapi, EntryPoint = "PDFCE_CloseDocument")]
    private static extern EpdfceRetval PDFCE_CloseDocument(int nDocID);

    [DllImport("PdfWrapperCE.dll", CallingConvention = CallingConvention.Winapi, EntryPoint = "PDFCE_GetPageCount")]
    private static extern int PDFCE_GetPageCount(int nDocID);

    [DllImport("PdfWrapperCE.dll", CallingConvention = CallingConvention.Winapi, EntryPoint = "PDFCE_LoadPage")]
    private static extern EpdfceRetval PDFCE_LoadPage(int nDocID, int nPageIndex, ref int pnPageID);

    [DllImport("PdfWrapperCE.dll", CallingConvention = CallingConvention.Winapi, EntryPoint = "PDFCE_ClosePage")]
    private static extern EpdfceRetval PDFCE_ClosePage(int nPageID);

    [DllImport("PdfWrapperCE.dll", CallingConvention = CallingConvention.Winapi, EntryPoint = "PDFCE_GetPageSize")]
    private static extern EpdfceRetval PDFCE_GetPageSize(int nPageID, ref double pdWidth, ref double pdHeight);

    [DllImport("PdfWrapperCE.dll", CallingConvention = CallingConvention.Winapi, EntryPoint = "PDFCE_RenderPage")]
    private static extern void PDFCE_RenderPage(IntPtr hWnd, int nPageID, int xDst, int yDst, 
      int wDst, int hDst, int xSrc, int ySrc, int wSrc, int hSrc);

    [DllImport("PdfWrapperCE.dll", CallingConvention = CallingConvention.Winapi, EntryPoint = "PDFCE_QuickDrawPage")]
    private static extern void PDFCE_QuickDrawPage(IntPtr hWnd, int nPageID, 
        int xDst, int yDst, int wDst, int hDst, int xSrc, int ySrc);

    [DllImport("PdfWrapperCE.dll", CallingConvention = CallingConvention.Winapi, EntryPoint = "PDFCE_Bookmark_GetFirstChild")]
    private static extern EpdfceRetval PDFCE_Bookmark_GetFirstChild(int nDocID, int nParentBookmarkID,
        ref int pnFirstChildBookmarkID);

    [DllImport("PdfWrapperCE.dll", CallingConvention = CallingConvention.Winapi, EntryPoint = "PDFCE_Bookmark_GetNextSibling")]
    private static extern EpdfceRetval PDFCE_Bookmark_GetNextSibling(int nDocID, int nBookmarkID, ref int pnNextSiblingID);

    [DllImport("PdfWrapperCE.dll", CallingConvention = CallingConvention.Winapi, EntryPoint = "PDFCE_Bookmark_GetTitle")]
    private static extern EpdfceRetval PDFCE_Bookmark_GetTitle(int nBookmarkID, char[] pwsTitle,
      ref uint pnSizeOfBuffer);

    [DllImport("PdfWrapperCE.dll", CallingConvention = CallingConvention.Winapi, EntryPoint = "PDFCE_Bookmark_GetPage")]
    private static extern EpdfceRetval PDFCE_Bookmark_GetPage(int nDocID, int nBookmarkID, ref int pnBegin_PageIndex);

    public void Initialize (IntPtr hWnd)
    {
      PDFCE_Init();
    }
    public void Shutdown ()
    {
      PDFCE_Exit();
    }

    public void PrepareDocument (string szIn_FilePath, string szIn_Password)
    {
    }

    public int LoadDocument (string szIn_FilePath, string szIn_Password)
    {
      // The native call returns the document ID that the page, count and bookmark functions take.
      return PDFCE_LoadDocument (szIn_FilePath, null);
    }

    public int GetPageCount (int nDocID)
    {
      return PDFCE_GetPageCount (nDocID);
    }

    public int OpenPage (int nDocID, int nPageIndex)
    {
      int pageID = 0;
      // A page ID of 0 signals failure, so callers must treat 0 as "no page".
      return (PDFCE_LoadPage (nDocID, nPageIndex, ref pageID) == 0) ? pageID : 0;
    }

    public double GetPageWidth (int nPageID)
    {
      double t_dWidth = 0.0;
      double t_dHeight = 0.0;
      // Each call queries the native size again; a failed query yields 0.0 rather than an error.
      return (PDFCE_GetPageSize (nPageID, ref t_dWidth, ref t_dHeight) == 0) ? t_dWidth : 0.0;
    }

    public double GetPageHeight (int nPageID)
    {
      double t_dWidth = 0.0;
      double t_dHeight = 0.0;
      return (PDFCE_GetPageSize (nPageID, ref t_dWidth, ref t_dHeight) == 0) ? t_dHeight : 0.0;
    }

    public void RenderPage (IntPtr hWnd, int nPageID, int xDst, int yDst, int wDst, 
      int hDst, int xSrc, int ySrc, int wSrc, int hSrc)
    {
      PDFCE_RenderPage (hWnd, nPageID, xDst, yDst, wDst, hDst, xSrc, ySrc, wSrc, hSrc);
    }

    public int ClosePage (int nPageID)
    {
      // The native status is dropped, and the method returns 0 whatever the outcome.
      PDFCE_ClosePage (nPageID);

      return 0;
    }

    public int CloseDocument (int nDocID)
    {
      PDFCE_CloseDocument (nDocID);

      return 0;
    }

    public int GetDeviceCapability(IntPtr hdc, int nIndex)
    {
        return GetDeviceCaps(hdc, nIndex);
    }

    public IntPtr NullHandle()
    {
      return IntPtr.Zero; 
    }

    // The wrapper calls under the names PdfViewerCF uses: one SDK instance, a document handle,
    // a page handle standing for the page's bitmap.
    public IntPtr CreateInstance ()
    {
      // The handle is IntPtr.Zero, and Initialize ignores the handle it is given, so the instance
      // value carries no state.
      return NullHandle();
    }

    public void InitIdentitySDK (IntPtr instance)
    {
      Initialize(instance);
    }

    public void ReleaseIdentitySDK ()
    {
      Shutdown();
    }

    public int LoadPdfFile (string szIn_FilePath, string szIn_Password)
    {
      return LoadDocument(szIn_FilePath, szIn_Password);
    }

    public int GetPages (int nDocID)
    {
      return GetPageCount(nDocID);
    }

    public int GetPdfData (int nDocID, int nPageIndex)
    {
      return OpenPage(nDocID, nPageIndex);
    }

    public void PrintGraphs (IntPtr hdc, int nPageID, int xDst, int yDst, int wDst,
      int hDst, int xSrc, int ySrc, int wSrc, int hSrc)
    {
      RenderPage(hdc, nPageID, xDst, yDst, wDst, hDst, xSrc, ySrc, wSrc, hSrc);
    }

    public int DeleteObject (int nPageID)
    {
      return ClosePage(nPageID);
    }

    public int ReleasePdfPageCache (int nDocID)
    {
      return CloseDocument(nDocID);
    }

    public bool GetTocData (int nDocID, TreeView tocTreeView)
    {
      return PopulateTableOfContents(nDocID, tocTreeView);
    }

    private PdfViewerCFBookmark ReadBookmark (int docID, int bookmarkID)
    {
      uint cntBytes = 0;
      // Two-call pattern: the first call with a null buffer only reports the title length, and the
      // second fills a buffer of that size.
      PDFCE_Bookmark_GetTitle(bookmarkID, null, ref cntBytes);
      char[] arrTitle = new char[cntBytes];
      PDFCE_Bookmark_GetTitle(bookmarkID, arrTitle, ref cntBytes);

      int page = 0;
      // page stays 0 when the bookmark has no destination or the call fails; NewBookmark counts
      // only pages above 0.
      PDFCE_Bookmark_GetPage(docID, bookmarkID, ref page);

      return new PdfViewerCFBookmark(bookmarkID) { Page = page, Title= new string(arrTitle) };
    }

    /// <summary>
    /// level is the parent bookmark ID, with 0 meaning the document root. Each child is added and
    /// then its own subtree is added before moving on to the next sibling. index is shared by
    /// reference across the recursion and counts bookmarks that have a page.
    /// </summary>
    private bool AddChildBookmarksToTree(int docID, TreeView tv, int level, TreeNode parent,
      ref int index)
    {
      int myBookmarkId = 0;
      bool bOkURL = true;
      int nLevel;
      int nestedLevel;
      EpdfceRetval siblingRetval = EpdfceRetval.Success;

      EpdfceRetval firstChildRetval = PDFCE_Bookmark_GetFirstChild(docID, level, ref myBookmarkId);
      // An ID of 0 means there is no child, which ends this branch without an error.
      if (firstChildRetval == EpdfceRetval.Success && myBookmarkId != 0)
      {
        TreeNode tn = NewBookmark(docID, tv, parent, ref index, myBookmarkId);
        bOkURL = AddChildBookmarksToTree(docID, tv, myBookmarkId, tn, ref index);

        nestedLevel = myBookmarkId;
        nLevel = 0;
        // The loop ends on a 0 sibling ID or a failed call; siblingRetval keeps that last status,
        // so a failure makes the method return false.
        while ((siblingRetval = PDFCE_Bookmark_GetNextSibling(docID, nestedLevel, ref nLevel)) == EpdfceRetval.Success
          && nLevel != 0)
        {
          nestedLevel = nLevel;
          tn = NewBookmark(docID, tv, parent, ref index, nLevel);
          bOkURL = AddChildBookmarksToTree(docID, tv, nLevel, tn, ref index);
        }
      }

      // Example: the root has one bookmark with page 3 and nothing else. NewBookmark raises index
      // to 1, the recursion finds no child and returns true, the sibling query gives 0, and the
      // result is true.
      if (bOkURL == false || firstChildRetval != EpdfceRetval.Success || siblingRetval != EpdfceRetval.Success)
      {
        return false;
      }

      //Without bookmarks with destinations the tree is invalid
      return index != 0;
    } // end of function addChildBookmarksToTree()


    /// <summary>
    /// level is the bookmark ID to read, not a depth.
    /// </summary>
    private TreeNode NewBookmark (int docID, TreeView tv, TreeNode parent, ref int index, int level)
    {
      TreeNode tn;

      PdfViewerCFBookmark bm = ReadBookmark(docID, level);

      tn = new TreeNode(bm.Title);
      tn.Tag = bm; //saving the bookmark in the node for later use of GoTo

      //add bookmark to parentNode
      if (parent == null)
      {
        tv.Nodes.Add(tn);
      }
      else
      {
        parent.Nodes.Add(tn);
      }

      //Count the bookmarks with destinations
      if (bm.Page > 0)
      {
        // index counts only bookmarks whose page is positive, so a tree of titles without
        // destinations still ends with index 0.
        index++;
      }

      return tn;
    } // end of function NewBookmark()

    public bool PopulateTableOfContents (int nDocID, System.Windows.Forms.TreeView tocTreeView)
    {
      // Document ID 0 means no document, so the tree is left untouched.
      if (nDocID == 0)
      {
        return false;
      }

      int index = 0;
      // BeginUpdate and EndUpdate batch the node changes so the view redraws once.
      tocTreeView.BeginUpdate();
      tocTreeView.Nodes.Clear();
      tocTreeView.Visible = true;

      // On failure or when no bookmark has a page, the tree is emptied and hidden. The method
      // still returns true, so visibility is what tells callers whether a table of contents
      // exists.
      if (AddChildBookmarksToTree(nDocID, tocTreeView, 0, null, ref index) == false || index == 0)
      {
        tocTreeView.Nodes.Clear();
        tocTreeView.Visible = false;
      }
      tocTreeView.EndUpdate();
      return true;
    }
  }
} // namespace Peldevio.ApplicationFramework.Controls.PdfViewer
