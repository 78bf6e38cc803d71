using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace GalroRo.Interior.IO.FileTransform
{
    /// <summary>
    /// ImageScale
    /// </summary>
    public class ImageScale : FileTransform
    {
        #region Enums

        /// <summary>
        /// Enumerates stamp positions for time stamping
        /// </summary>
        public enum StampPosition
        {
            TopLeft,
            TopMiddle,
            TopRight,
            CentreLeft,
            CentreMiddle,
            CentreRight,
            BottomLeft,
            BottomMiddle,
            BottomRight
        }

        #endregion


        #region Variables

        // Size to fit images into
        private float flSize = 100;

        // Time stamping
        private bool bAddStamp = false;
        /// <summary>
        /// These exist only while AddTimeStamp is true. An empty szStamp means the box must be
        /// measured again.
        /// </summary>
        private Brush brshBackGround = null;
        private StringFormat sfDraw = null;
        private Font fontStamp = null;
        private SizeF szStamp = SizeF.Empty;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the ImageScale class
        /// </summary>
        /// <param name="flSize">size to fit within</param>
        public ImageScale(float flSize) : base()
        {
            this.Size = flSize;
        }

        /// <summary>
        /// Initializes a new instance of the ImageScale class
        /// </summary>
        /// <param name="strSourceRoot">the root of the source directory</param>
        /// <param name="flSize">size to fit within</param>
        public ImageScale(string strSourceRoot, float flSize) : base(strSourceRoot)
        {
            this.Size = flSize;
        }

        /// <summary>
        /// Initializes a new instance of the ImageScale class
        /// </summary>
        /// <param name="strSourceRoot">the root of the source directory</param>
        /// <param name="strDestRoot">the root of the destination directory</param>
        /// <param name="flSize">size to fit within</param>
        public ImageScale(string strSourceRoot, string strDestRoot, float flSize) : base(strSourceRoot, strDestRoot)
        {
            this.Size = flSize;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// GDI+ objects are released only on explicit disposal, not from the finalizer.
        /// </summary>
        protected override void Dispose(bool bDisposing)
        {
            if (bDisposing)
                this.KillGraphics();

            base.Dispose(bDisposing);
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Gets or sets the size with which to attempt to fit images
        /// </summary>
        public float Size
        {
            get { return this.flSize; }
            set
            {
                this.flSize = value;

                // Font height tracks size as one tenth, capped at 12 pixels. Size 100 gives 10,
                // and Size 300 gives 12.
                if (this.bAddStamp)
                    this.CheckFont(this.flSize / 10);
            }
        }

        /// <summary>
        /// Gets or sets that a time stamp should be added to the image
        /// </summary>
        public bool AddTimeStamp
        {
            get { return this.bAddStamp; }
            set
            {
                this.bAddStamp = value;

                // Enabling creates the drawing objects. Disabling disposes them all, including the
                // font, so the next enable rebuilds them.
                if (this.bAddStamp)
                {
                    this.InitializeGraphics();
                    this.CheckFont(this.flSize / 10);
                }
                else
                    this.KillGraphics();
            }
        }

        #endregion

        #region Image Operations

        /// <summary>
        /// Performs the refresh operation
        /// </summary>
        /// <param name="strSourcePath">source path</param>
        /// <param name="strDestPath">destination path</param>
        protected override void OnRefresh(string strSourcePath, string strDestPath)
        {
            Bitmap bmpOrig = null;
            FileInfo fi;
            Bitmap bmpNew = null;
            FileStream fsDest = null;
            float flModifier;

            try
            {
                fi = new FileInfo(strSourcePath);

                bmpOrig = new Bitmap(strSourcePath);

                // The factor comes from the longer side. For example, 400x300 with Size 100 gives
                // 0.25 and a 100x75 copy.
                if (bmpOrig.Width > bmpOrig.Height)
                    flModifier = this.flSize / bmpOrig.Width;
                else
                    flModifier = this.flSize  / bmpOrig.Height;

                // Capped at 1 so smaller images are never enlarged; 80x60 stays 80x60.
                flModifier = Math.Min(1, flModifier);
                bmpNew = new Bitmap(bmpOrig, new Size((int) (bmpOrig.Width * flModifier), (int) (bmpOrig.Height * flModifier)));

                if (this.bAddStamp)
                    this.StampImage(bmpNew, fi.CreationTime);

                // Overwrites any existing copy; no other process may open it while writing.
                fsDest = new FileStream(strDestPath, FileMode.Create, FileAccess.Write, FileShare.None);

                // The original's format is used because the scaled copy was built in memory and
                // carries no file format of its own.
                bmpNew.Save(fsDest, bmpOrig.RawFormat);
            }
            finally
            {
                // The original is kept open until here because its RawFormat is read when saving.
                if (bmpOrig != null) bmpOrig.Dispose();
                if (bmpNew != null) bmpNew.Dispose();

                if (fsDest != null) fsDest.Close();
            }
        }

        /// <summary>
        /// Initialize graphics objects
        /// </summary>
        private void InitializeGraphics()
        {
            if (this.sfDraw == null)
            {
                this.sfDraw = new StringFormat(StringFormat.GenericDefault);
                this.sfDraw.Alignment = StringAlignment.Center;
                this.sfDraw.LineAlignment = StringAlignment.Center;
                // Keeps the stamp on one line and lets outline copies draw past the box edge.
                this.sfDraw.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
                this.sfDraw.Trimming = StringTrimming.None;
            }

            if (this.brshBackGround == null)
                this.brshBackGround = new SolidBrush(Color.FromArgb(100, 255, 255, 255));
        }

        /// <summary>
        /// Destroys graphics objects
        /// </summary>
        private void KillGraphics()
        {
            if (this.sfDraw != null)
            {
                this.sfDraw.Dispose();
                this.sfDraw = null;
            }

            if (this.brshBackGround != null)
            {
                this.brshBackGround.Dispose();
                this.brshBackGround = null;
            }

            if (this.fontStamp != null)
            {
                this.fontStamp.Dispose();
                this.fontStamp = null;
            }
        }

        /// <summary>
        /// Adds a time stamp to the image
        /// </summary>
        /// <param name="imgNew">iamge to stamp</param>
        /// <param name="dtStamp">stamp</param>
        private void StampImage(Image imgNew, DateTime dtStamp)
        {
            Graphics grGraph = Graphics.FromImage(imgNew);
            Rectangle rctDraw;
            string strOut;
            int iOffSet;

            this.CheckStampSize(grGraph);

            strOut = dtStamp.ToShortDateString() + " " + dtStamp.ToLongTimeString();
            // Bottom-right box inset by one twenty-fifth of each side. For example, a 100x75 image
            // with a 90x12 stamp gives x 6 and y 60.
            rctDraw = new Rectangle(
                imgNew.Width - (int) this.szStamp.Width - (imgNew.Width / 25),
                imgNew.Height - (int) this.szStamp.Height - (imgNew.Height / 25),
                (int) szStamp.Width,
                (int) szStamp.Height);

            // Background stamp
            grGraph.FillRectangle(this.brshBackGround, rctDraw);
            
            // Shadow Image
            iOffSet = (int) this.fontStamp.Size / 10;
            // One tenth of the font size, at least 1 pixel; a 10-pixel font gives 1.
            iOffSet = Math.Max(iOffSet, 1);

            // Four black copies at the diagonal offsets form an outline around the light text
            // drawn last.
            rctDraw.Offset(-iOffSet, -iOffSet);
            grGraph.DrawString(strOut, this.fontStamp, Brushes.Black, rctDraw, this.sfDraw);

            rctDraw.Offset(0, iOffSet * 2);
            grGraph.DrawString(strOut, this.fontStamp, Brushes.Black, rctDraw, this.sfDraw);

            rctDraw.Offset(iOffSet * 2, 0);
            grGraph.DrawString(strOut, this.fontStamp, Brushes.Black, rctDraw, this.sfDraw);

            rctDraw.Offset(0, iOffSet * -2);
            grGraph.DrawString(strOut, this.fontStamp, Brushes.Black, rctDraw, this.sfDraw);

            // Back to the centre for the light text on top.
            rctDraw.Offset(-iOffSet, iOffSet);
            grGraph.DrawString(strOut, this.fontStamp, Brushes.WhiteSmoke, rctDraw, this.sfDraw);

            grGraph.Dispose();
        }

        /// <summary>
        /// Checks the Font, and creates it if necessary
        /// </summary>
        /// <param name="flHeight">height to create</param>
        private void CheckFont(float flHeight)
        {
            flHeight = Math.Min(flHeight, 12);

            if (this.fontStamp != null)
            {
                // A font of a different height is replaced, which also clears the measured stamp
                // size.
                if (!(this.fontStamp.GetHeight() == flHeight))
                {
                    this.fontStamp.Dispose();
                    this.fontStamp = null;
                }
            }

            if (this.fontStamp == null)
            {
                this.fontStamp = new Font("Arial", flHeight, FontStyle.Bold, GraphicsUnit.Pixel);
                this.szStamp = SizeF.Empty;
            }
        }

        /// <summary>
        /// Checks the Stamp size, and figures it out if necessary
        /// </summary>
        /// <param name="grUse">graphics used for measuments</param>
        private void CheckStampSize(Graphics grUse)
        {
            if (this.szStamp.IsEmpty)
                this.szStamp = grUse.MeasureString("00/00/0000 00:00:00", this.fontStamp, 1000, this.sfDraw);
        }

        #endregion
    }
}
