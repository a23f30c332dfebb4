using System;
using System.Drawing;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Graphics
{
    /// <summary>
    /// Native Bitmap 을 Handle형식으로 사용하기 위해 Handle을 이용하여 생성된 Native Bitmap에서 해당 Bitmap에 대한 Bitmap Descriptor 정보를 로드하여 담아두는 Native Bitmap 래퍼 클래스입니다.
    /// </summary>
    public class NativeBitmap : INativeBitmap, IDisposable
    {

        #region Constructors

        /// <summary>
        /// NativeBitmap 새로운 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="symbolName">심볼 식별체가 사용하는 심볼의 이름입니다.</param>
        /// <param name="fileName">심볼 식별체가 사용하는 심볼의 파일의 이름입니다.</param>
        /// <param name="hBitmap">심볼 식별체가 사용하는 심볼의 Handle입니다.</param>
        /// <param name="width">심볼 식별체가 사용하는 심볼의 넓이입니다.</param>
        /// <param name="height">심볼 식별체가 사용하는 심볼의 높이입니다.</param>
        /// <param name="information">심볼 Information을 오버라이딩하여 구현한 클래스입니다.</param>
        public NativeBitmap(string symbolName, string fileName, IntPtr hBitmap, int width, int height, ISymbolInfoCF information)
        {
            SymbolName = symbolName;
            BitmapHandle = hBitmap;
            Height = height;
            Information = information;
            Width = width;
            FileName = fileName;
        }

        /// <summary>
        /// A NativeBitmap over an image already loaded (no native handle).
        /// </summary>
        public NativeBitmap(string symbolName, string fileName, Bitmap bitmap, int width, int height, ISymbolInfoCF information)
            : this(symbolName, fileName, IntPtr.Zero, width, height, information)
        {
            this.bitmap = bitmap;
        }

        private void Dispose(bool disposing)
        {
            if (disposing && bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
            }

            if (BitmapHandle != IntPtr.Zero)
            {
                Core.Api.Service.ServiceContainerCF.GetService<INativeAPI>().CloseBitmap(BitmapHandle);
            }
            BitmapHandle = IntPtr.Zero;
        }

        // Use C# destructor syntax for finalization code.
        ~NativeBitmap()
        {
            Dispose(false);
        }

        #endregion


        
        #region Properties

        Bitmap INativeBitmap.Bitmap
        {
            get
            {
                if (bitmap == null && BitmapHandle != IntPtr.Zero)
                {
                    bitmap = Image.FromHbitmap(BitmapHandle);
                }
                return bitmap;
            }
        }

        string INativeBitmap.FileName { get { return FileName; } }

        string INativeBitmap.SymbolName { get { return SymbolName; } }

        IntPtr INativeBitmap.GetHbitmap { get { return BitmapHandle; } }

        int INativeBitmap.Width { get { return Width; } }

        int INativeBitmap.Height { get { return Height; } }

        ISymbolInfoCF INativeBitmap.Information { get { return Information; } }

        int INativeBitmap.Age { get { return Age; } }

        bool INativeBitmap.Unreferenced { get { return ReferenceCount <= 0; } }

        int INativeBitmap.Size { get { return Width * Height * 2/*sizeof(Color)*/; } }

        #endregion

        #region Methods
        void INativeBitmap.IncreaseReferenceCount()
        {
            ReferenceCount++;
        }

        bool INativeBitmap.DecreaseReferenceCount()
        {
            if (ReferenceCount > 0)
                ReferenceCount--;

            return ReferenceCount == 0;
        }

        void INativeBitmap.IncreaseAge()
        {
            Age++;
        }

        void INativeBitmap.ResetAge()
        {
            Age = 0;
        }
        #endregion

        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Fields

        private string symbolName = null;
        private string fileName = null;
        private IntPtr hBitmap;
        private Bitmap bitmap;
        private int width = 0;
        private int height = 0;
        private int age = 0;
        private int referenceCount = 0;
        private ISymbolInfoCF information;
        #endregion

        #region Inherited Properties

        /// <summary>
        /// 심볼의 파일 이름입니다.
        /// </summary>
        protected string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// 심볼의 이름입니다.
        /// </summary>
        protected string SymbolName
        {
            get { return symbolName; }
            set { symbolName = value; }
        }

        /// <summary>
        /// 심볼의 Bitmap Handle입니다.
        /// </summary>
        protected IntPtr BitmapHandle
        {
            get { return hBitmap; }
            set { hBitmap = value; }
        }

        /// <summary>
        /// 심볼의 넓이입니다.
        /// </summary>
        protected int Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// 심볼의 높이입니다.
        /// </summary>
        protected int Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// 심볼이 최근에 사용되지 않은 시간입니다.
        /// </summary>
        protected int Age
        {
            get { return age; }
            set { age = value; }
        }

        /// <summary>
        /// 심볼의 참조 횟수입니다.
        /// </summary>
        protected int ReferenceCount
        {
            get { return referenceCount; }
            set { referenceCount = value; }
        }

        /// <summary>
        /// 심볼의 정보를 담고 있는 Information 클래스입니다.
        /// </summary>
        protected virtual ISymbolInfoCF Information
        {
            get { return information; }
            set { information = value; }
        }
        #endregion
    }
}
