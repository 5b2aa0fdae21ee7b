/*
 * Represents a barcode element on the drawing canvas. GenerateImage encodes the first value of
 * DataSourceList in the chosen symbology into a cached bitmap and resizes Rectangle to match it.
 * Draw paints that cache, rotated by AngleRound, and then regenerates it. DrawPrint and
 * NorviTraGenerateImage encode the data again and draw straight onto a print Graphics. The fields
 * zoom, height, textSpacing, font and type feed all of these paths, and height and zoom decide the
 * box size rather than the other way round. Dragging a handle in MoveHandleTo turns the drag
 * distance into a new zoom. State round-trips through SerializationInfo keys and XML, and
 * LoadFromXML ends by regenerating the image.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Resources;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using BarcodeLib;
using BarcodeLib.Symbologies;
using Tools;
using PrinterManager;
using PrinterManager.ZPL;
using System.Drawing.Text;
using DrawToolLib.CustomWindow;
using DrawToolLib.Hepler;
using ZXing;
using ZXing.Common;


namespace DrawToolLib
{
    public class DrawLibrary : DrawBarcode
    {
        #region 变量定义
        /// <summary>
        /// Key prefixes for SaveToStream and LoadFromStream. The object's order number is appended
        /// under the invariant culture, so entryZoom with order number 3 gives the key "Zoom3". The
        /// same names label the child elements written by SaveToXML. If a constant is renamed, it
        /// no longer matches data saved under the old name.
        /// </summary>
        protected const string entryHeight = "Height";
        protected const string entryZoom = "Zoom";
        protected const string entryType = "BarcodeType";
        protected const string entryChkgenerate = "HasLabel";
        protected const string entryDisplaPosition = "DisplaPosition";
        protected const string entryLocaltype = "Localtype";
        protected const string entryFont = "Font";
        protected const string entryBarcodeImage = "BarcodeImage";
        protected const string entryOriginalSize = "OrgSize";

        /// <summary>
        /// Symbology chosen for the element. EAN13, JAN13, ISBN and DATAMATRIX each have their own
        /// branch in GenerateImage, DrawPrint and NorviTraGenerateImage. Every other value goes
        /// through BarcodeLib's Barcode.Encode.
        /// </summary>
        private TYPE type;
        /// <summary>
        /// Cached picture that Draw paints and that SaveToStream and SaveToXML store. GenerateImage
        /// replaces it only when encoding returns an image. When encoding yields null, it keeps the
        /// previous picture and stamps an error icon on a copy of it.
        /// </summary>
        private Image encodeImage;
        /// <summary>
        /// Pixel width of the last generated image, recorded at the end of GenerateImage.
        /// MoveHandleTo divides drag distances by it to turn mouse movement into whole zoom steps.
        /// </summary>
        private int originalSize;
        /// <summary>
        /// When true, the data text is drawn under the bars, and the bars are made shorter by the
        /// font height plus textSpacing to leave room for it.
        /// </summary>
        private bool chkgenerate;
        /// <summary>
        /// Alignment of the data text. 1 draws it at the left edge, 2 centres it and 3 aligns it to
        /// the right edge. Any other value leaves the text band empty.
        /// </summary>
        private int displaPosition;
        /// <summary>
        /// Label position handed to BarcodeLib's Barcode.LabelPosition in the default encoding
        /// branches.
        /// </summary>
        private LabelPositions localtype;
        /// <summary>
        /// Horizontal scale factor. For BarcodeLib symbologies the final width is the raw encoded
        /// width times zoom divided by 3, so zoom 3 keeps the raw width. EAN13, JAN13 and ISBN
        /// receive it as Magnify, and the ZXing writer receives it as Zoom.
        /// </summary>
        private int zoom;
        /// <summary>
        /// Total height in pixels, including any text band. GenerateImage derives it when it is 0
        /// and raises it so the bars keep more than 5 pixels. It is the box height at angles 0 and
        /// 180 and the box width at 90 and 270.
        /// </summary>
        private int height;
        /// <summary>
        /// Pixels between the bars and the data text. It is subtracted from height, together with
        /// the font height, to get the bar height.
        /// </summary>
        private int textSpacing;

        public bool TextVisible { get; set; }//数据文本
        public string RawData { get; set; }//数据源

        private Color foreColor = Color.Black;
        private Color backColor = Color.White;
        /// <summary>
        /// Default text font. GenerateImage subtracts its Height, not its Size, from height to size
        /// the bars. Its Size is cast to byte for the EAN13, JAN13 and ISBN encoders.
        /// </summary>
        private Font font = new Font("Arial", 10, FontStyle.Regular);
        /// <summary>
        /// Colour of the bars and the text. It is passed to every encoder and used for the text
        /// brushes.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return this.foreColor;
            }
            set
            {
                this.foreColor = value;
            }
        }
        /// <summary>
        /// Background colour passed to the EAN13, JAN13, ISBN and BarcodeLib encoders. The ZXing
        /// writer only receives the foreground, and the text bands are filled with white whatever
        /// this value is.
        /// </summary>
        public Color BackColor
        {
            get
            {
                return this.backColor;
            }
            set
            {
                this.backColor = value;
            }
        }
        /// <summary>
        /// Font of the data text. Replacing it changes the bar height on the next GenerateImage,
        /// because font.Height is part of the height budget.
        /// </summary>
        public Font Font
        {
            get
            {
                return font;
            }
            set
            {
                this.font = value;
            }
        }
        /// <summary>
        /// Parameterless constructor, used by Clone, that places the object at the origin.
        /// </summary>
        public DrawLibrary() : this(0, 0) { }
        SolidBrush bru = new SolidBrush(Color.FromArgb(125, Color.Red));
        /// <summary>
        /// Bounds that MoveHandleTo applies to zoom when a handle is dragged. The Zoom property
        /// itself accepts any value.
        /// </summary>
        private int minimumZoom = 2;//最小缩放比例
        private int maximumZoom = 40;//最大缩放比例
        #endregion
        #region 方法
        /// <summary>
        /// Passes the position to the base class, sets KeyName to "BarCode" and then runs
        /// Initialize.
        /// </summary>
        public DrawLibrary(int x, int y)
            : base(x, y)
        {
            this.KeyName = "BarCode";
            Initialize();
        }
        /// <summary>
        /// Builds a working copy, which OnDoubleClick hands to the edit dialog. The cached bitmap
        /// and the Font are shared by reference, not copied. DataSourceList gets a new list that
        /// holds the same dictionary objects. FillDrawObjectFields then copies the fields kept by
        /// the base class.
        /// </summary>
        public override DrawObject Clone()
        {
            DrawLibrary newObject = new DrawLibrary();
            newObject.Rectangle = this.Rectangle;
            newObject.Data = this.Data;
            newObject.DataSource = this.DataSource;
            newObject.InitialValue = this.InitialValue;
            newObject.AddedValue = this.AddedValue;
            newObject.EndValue = this.EndValue;
            newObject.IntervalValue = this.IntervalValue;
            newObject.BarCodeHight = this.BarCodeHight;
            newObject.Key = this.Key;
            newObject.Type = this.Type;
            newObject.Chkgenerate = this.Chkgenerate;
            newObject.DisplaPosition = this.DisplaPosition;
            newObject.Localtype = this.Localtype;
            newObject.AngleRound = this.AngleRound;
            newObject.Font = this.Font;
            newObject.Zoom = this.Zoom;
            newObject.DataSourceList = new List<Dictionary<string, string>>(this.DataSourceList);
            newObject.foreColor = this.foreColor;
            newObject.backColor = this.backColor;
            newObject.textSpacing = this.textSpacing;
            newObject.height = this.height;
            newObject.encodeImage = this.encodeImage;
            FillDrawObjectFields(newObject);
            return newObject;
        }
        /// <summary>
        /// Paints the cached bitmap into the element's box and returns at once when nothing has
        /// been generated yet. The box size already matches the image (swapped at 90 and 270),
        /// because GenerateImage set it.
        /// </summary>
        public override void Draw(System.Drawing.Graphics g, int point)
        {
            if (encodeImage == null)
                return;
            Rectangle rect;
            // With point 0 the image goes at the element's normalized canvas position. Any other
            // value draws it at the origin of g at the same size.
            if (point == 0)
            {
                rect = DrawRectangle.GetNormalizedRectangle(this.Rectangle);
            }
            else
            {
                rect = new Rectangle(0, 0, this.Rectangle.Width, this.Rectangle.Height);
            }
            // Rotating a copy leaves the cached bitmap unrotated, so every paint starts from the
            // same unrotated source.
            Bitmap bitmap = new Bitmap(encodeImage);
            // Only 0, 90, 180 and 270 are handled; any other AngleRound paints nothing.
            switch (AngleRound)
            {
                case 0:
                    g.DrawImage(bitmap, rect.X, rect.Y, rect.Width, rect.Height);
                    break;
                case 90:
                    bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    g.DrawImage(bitmap, rect.X, rect.Y, rect.Width, rect.Height);
                    break;
                case 180:
                    bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    g.DrawImage(bitmap, rect.X, rect.Y, rect.Width, rect.Height);
                    break;
                case 270:
                    bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    g.DrawImage(bitmap, rect.X, rect.Y, rect.Width, rect.Height);
                    break;
            }
            bitmap.Dispose();
            // Rebuilds the cache after every paint, so the next paint reflects data or settings
            // changed in the meantime.
            GenerateImage();
        }

        /// <summary>
        /// Encodes PrintData again for output instead of using the cached bitmap, then draws it at
        /// Rectangle's position under a rotation about that corner. Returns without drawing when
        /// PrintData is empty.
        /// </summary>
        public override void DrawPrint(Graphics g, int point)
        {
            if (PrintData == "")
                return;
            // This local shadows the cached field, so printing never alters what the canvas shows.
            Bitmap encodeImage = null;
            int imageW = 0;
            switch (type)
            {
                case TYPE.EAN13:
                    EAN13 ean13 = new EAN13();
                    ean13.Magnify = (byte)(zoom);
                    // The byte cast keeps only the low 8 bits of height. A height of 300 becomes
                    // 44, so these encoders only see the intended value up to 255.
                    ean13.Heigth = (uint)(byte)(height); //条码高度
                    ean13.FontSize = (byte)(this.font.Size);
                    ean13.ForeColor = this.ForeColor;
                    ean13.BackColor = this.BackColor;
                    ean13.TextSpacing = this.textSpacing;
                    ean13.IncludeLabel = Chkgenerate;
                    ean13.Font = this.font;
                    encodeImage = ean13.GetCodeImage(PrintData);
                    imageW = encodeImage?.Width ?? imageW;
                    break;
                case TYPE.JAN13:
                    JAN13 jan13 = new JAN13();
                    jan13.Magnify = (byte)(zoom);
                    jan13.Heigth = (uint)(byte)(height); //条码高度
                    jan13.FontSize = (byte)(this.font.Size);
                    jan13.ForeColor = this.ForeColor;
                    jan13.BackColor = this.BackColor;
                    jan13.TextSpacing = this.textSpacing;
                    jan13.IncludeLabel = Chkgenerate;
                    jan13.Font = this.font;
                    encodeImage = jan13.GetCodeImage(PrintData);
                    imageW = encodeImage?.Width ?? imageW;
                    break;
                case TYPE.ISBN:
                    ISBN isbn = new ISBN();
                    isbn.Magnify = (byte)(zoom);
                    isbn.Heigth = (uint)(byte)(height); //条码高度
                    isbn.FontSize = (byte)(this.font.Size);
                    isbn.ForeColor = this.ForeColor;
                    isbn.BackColor = this.BackColor;
                    isbn.TextSpacing = this.textSpacing;
                    isbn.IncludeLabel = Chkgenerate;
                    isbn.Font = this.font;
                    encodeImage = isbn.GetCodeImage(PrintData);
                    imageW = encodeImage?.Width ?? imageW;
                    break;
                // The DATAMATRIX case writes a ZXing CODE_128 symbol with GS1 formatting. Its size
                // comes from height and zoom, and the writer prints its own text because
                // PureBarcode is false.
                case TYPE.DATAMATRIX:
                    BarcodeWriter barcodeWriter = new BarcodeWriter
                    {
                        Format = BarcodeFormat.CODE_128,
                        Options = new EncodingOptions
                        {
                            Height = height,
                            Zoom = zoom,
                            Foreground = this.ForeColor,
                            GS1Format = true,
                            PureBarcode = false
                        }
                    };
                    encodeImage = barcodeWriter.Write(PrintData);
                    imageW = encodeImage.Width;
                    break;
                default:
                    Barcode barcode = new Barcode();
                    barcode.ForeColor = ForeColor;
                    barcode.BackColor = BackColor;
                    barcode.LabelPosition = localtype;
                    // With the label enabled, the bars are requested shorter by the font height
                    // and textSpacing, so the bars plus the text fit in height.
                    if (Chkgenerate)
                    {
                        encodeImage = (Bitmap)barcode.Encode(type, PrintData, 10, height - this.font.Height - this.textSpacing);
                    }
                    else
                    {
                        encodeImage = (Bitmap)barcode.Encode(type, PrintData, 10, height);
                    }
                    // The BarcodeLib image is widened by zoom / 3. For example, a 150-pixel raw
                    // image at zoom 4 is drawn 200 pixels wide. If Encode returns null, imageW
                    // stays 0.
                    imageW = encodeImage?.Width * zoom / 3 ?? imageW; //条码图片的宽度与原始图片宽度比放大
                    break;
            }
            int w = imageW;
            int h = height;
            int x = this.Rectangle.X;
            int y = this.Rectangle.Y;
            // The matrix is a copy of the current transform. It is rotated about the element's
            // top-left corner and assigned back, and the same copy is used at the end to undo the
            // turn.
            Matrix mtrx = g.Transform;

            mtrx.RotateAt(AngleRound, new PointF(x, y));
            g.Transform = mtrx;
            // These offsets keep the rotated image inside the box that starts at (x, y). At 90
            // drawing at (x, y - h) lands on screen between x and x + h, and at 180 drawing at (x
            // - w, y - h) lands between x and x + w.
            switch (AngleRound)
            {
                case 90:
                    w = imageW;
                    h = height;
                    y = y - h;
                    break;
                case 180:
                    y = y - h;
                    x = x - w;
                    break;
                case 270:
                    w = imageW;
                    h = height;
                    x = x - w;
                    break;
            }
            if (encodeImage != null)
                g.DrawImage(encodeImage, x, y, w, h);
            switch (Type)
            {
                case TYPE.EAN13:

                    break;
                case TYPE.JAN13:

                    break;
                case TYPE.ISBN:

                    break;
                case TYPE.DATAMATRIX:
                    break;
                default:
                    {
                        if (Chkgenerate)
                        {
                        }
                        break;
                    }
            }

            // Rotating back by the same angle about the same point restores the transform for
            // whatever g draws next.
            mtrx.RotateAt(-AngleRound, new PointF(this.Rectangle.X, this.Rectangle.Y));
            g.Transform = mtrx;
        }
        /// <summary>
        /// Rebuilds the cached bitmap from the first data value and then sets Rectangle from the
        /// result. Draw, LoadFromXML, OnDoubleClick, ApplyProperties and MoveHandleTo call it after
        /// changing state. It returns early, leaving cache and box unchanged, when DataSourceList
        /// is null.
        /// </summary>
        public override void GenerateImage()
        {
            if (DataSourceList == null)
                return;
            // Only the first value is rendered on the canvas; the rest of the list is not used
            // here.
            string data = UtilsHelper.GetFirstValue(DataSourceList);
            // A height of 0 is rebuilt from BarCodeHight plus the text band. For example,
            // BarCodeHight 40 with a font height of 15 and spacing 2 gives 57.
            if (height == 0)
            {
                height = (int)BarCodeHight + this.font.Height + textSpacing;
            }
            // BarCodeHight is recomputed as what remains for the bars. If that is 5 or less,
            // height is raised to keep 5 pixels of bars. For example, height 20 with font height
            // 15 and spacing 2 leaves 3, so height becomes 22.
            if ((BarCodeHight = height - this.font.Height - textSpacing) <= 5)
            {
                height = this.font.Height + textSpacing + 5;
            }
            Bitmap encodeImage = null;
            // imageW starts at 1. If every encoder returns null and there is no earlier cache, the
            // box ends up 1 pixel wide.
            int imageW = 1;
            switch (type)
            {
                case TYPE.EAN13:
                    EAN13 ean13 = new EAN13();
                    ean13.Magnify = (byte)(zoom);
                    ean13.Heigth = (uint)(byte)(height); //条码高度
                    ean13.FontSize = (byte)(this.font.Size);
                    ean13.ForeColor = this.ForeColor;
                    ean13.BackColor = this.BackColor;
                    ean13.TextSpacing = this.textSpacing;
                    // The EAN13 encoder draws no label here. The digits are painted below by this
                    // method, so their positions follow the scaled bar layout.
                    ean13.IncludeLabel = false;
                    ean13.Font = this.font;
                    encodeImage = ean13.GetCodeImage(data);
                    // Replacing the cache only on success lets the failure path at the end reuse
                    // the last good image.
                    if (encodeImage != null)
                        this.encodeImage = encodeImage;
                    // The digit drawing needs data of at least 13 characters, because it takes
                    // substrings at 0, 1 to 6 and 7 to 12.
                    if (Chkgenerate && encodeImage != null)
                    {
                        // scale is Magnify / 3, so at zoom 3 the guard spans of 50 and 46 stay
                        // unscaled. FontWidth is used as the x where the first digit group starts.
                        var scale = ean13.Magnify / 3.0f;
                        var width = ean13.FontWidth;
                        var g = Graphics.FromImage(this.encodeImage);

                        if (width != 0 && ean13.FontSize != 0)
                        {
                            float mainX = 0;
                            float secondX = 0;
                            // The digits sit on a line one font height above the image's bottom
                            // edge.
                            var textY = ean13.Heigth - this.Font.Height;
                            // The leading digit is drawn alone at x 0, left of the bars.
                            g.DrawString(data.Substring(0, 1), this.Font, new SolidBrush(this.ForeColor), 0, textY);
                            mainX = width;
                            // The six left-group digits are spread over the 50 * scale pixels
                            // after mainX.
                            secondX = width + 50.0f * scale;
                            var chars = data.Substring(1, 6).ToCharArray();
                            SizeF digitsSize = g.MeasureString(data.Substring(1, 6), this.Font, int.MaxValue,
                                                               StringFormat.GenericTypographic);
                            // Each digit gets one seventh of the measured six-digit width, and the
                            // leftover space is split into seven gaps. For example, a span of 50
                            // with a measured width of 42 gives digitWidth 6 and digitGap of about
                            // 1.14. Digit i then starts at mainX + 7.14 * i + 1.14.
                            var digitWidth = digitsSize.Width / 7.0f;
                            var digitGap = (secondX - mainX - digitsSize.Width) / 7.0f;
                            for (var i = 0; i < chars.Length; i++)
                            {
                                g.DrawString(chars[i].ToString(), this.Font,
                                             new SolidBrush(this.ForeColor), mainX + (digitGap + digitWidth) * i + digitGap, textY);
                            }
                            chars = data.Substring(7, 6).ToCharArray();
                            mainX = width;
                            // The right group starts 46 * scale pixels after FontWidth and reuses
                            // the gap and width measured for the left group.
                            secondX = width + 46.0f * scale;
                            for (var i = 0; i < chars.Length; i++)
                            {
                                g.DrawString(chars[i].ToString(), this.Font,
                                new SolidBrush(this.ForeColor), secondX + (digitGap + digitWidth) * i + digitGap, textY);
                            }


                        }
                        g.Dispose();
                    }
                    imageW = encodeImage?.Width ?? imageW;
                    break;
                case TYPE.JAN13:
                    JAN13 jan13 = new JAN13();
                    jan13.Magnify = (byte)(zoom);
                    jan13.Heigth = (uint)(byte)(height); //条码高度
                    jan13.FontSize = (byte)(this.font.Size);
                    jan13.ForeColor = this.ForeColor;
                    jan13.BackColor = this.BackColor;
                    jan13.TextSpacing = this.textSpacing;
                    // JAN13 and ISBN let their encoder draw the label, so these branches add no
                    // text.
                    jan13.IncludeLabel = Chkgenerate;
                    jan13.Font = this.font;
                    encodeImage = jan13.GetCodeImage(data);
                    if (encodeImage != null)
                        this.encodeImage = encodeImage;
                    imageW = encodeImage?.Width ?? imageW;
                    break;
                case TYPE.ISBN:
                    ISBN isbn = new ISBN();
                    isbn.Magnify = (byte)(zoom);
                    isbn.Heigth = (uint)(byte)(height); //条码高度
                    isbn.FontSize = (byte)(this.font.Size);
                    isbn.ForeColor = this.ForeColor;
                    isbn.BackColor = this.BackColor;
                    isbn.TextSpacing = this.textSpacing;
                    isbn.IncludeLabel = Chkgenerate;
                    isbn.Font = this.font;
                    encodeImage = isbn.GetCodeImage(data);
                    if (encodeImage != null)
                        this.encodeImage = encodeImage;
                    imageW = encodeImage?.Width ?? imageW;
                    break;
                // This branch writes a ZXing CODE_128 symbol with GS1 formatting and no margin.
                // PureBarcode is the inverse of Chkgenerate, so ZXing draws its own text only when
                // the label is wanted.
                case TYPE.DATAMATRIX:
                    BarcodeWriter barcodeWriter = new BarcodeWriter
                    {
                        Format = BarcodeFormat.CODE_128,
                        Options = new EncodingOptions
                        {
                            Height = height,
                            Zoom = zoom,
                            Foreground = this.ForeColor,
                            GS1Format = true,
                            PureBarcode = !Chkgenerate,
                            TextSpacing = 1,
                            Margin = 0,
                        }
                    };
                    encodeImage = barcodeWriter.Write(data);
                    if (encodeImage != null)
                        this.encodeImage = encodeImage;
                    if (Chkgenerate)
                    {
                        //底部添加字符串显示
                        imageW = encodeImage.Width * this.zoom / 3;
                        Graphics g = Graphics.FromImage(this.encodeImage);
                        SizeF strSize = g.MeasureString(data, this.font);
                        // The bottom strip, one text line high, is painted white over ZXing's
                        // text, and the data is drawn again there at the chosen alignment.
                        g.FillRectangle(Brushes.White, new RectangleF(new PointF(0, encodeImage.Height - strSize.Height), new Size(encodeImage.Width, (int)strSize.Height)));
                        switch (this.DisplaPosition)
                        {
                            case 1:
                                g.DrawString(data, this.font, new SolidBrush(this.ForeColor), 0, encodeImage.Height - strSize.Height);
                                break;
                            case 2:
                                g.DrawString(data, this.font, new SolidBrush(this.ForeColor), (encodeImage.Width - strSize.Width) / 2, encodeImage.Height - strSize.Height);
                                break;
                            case 3:
                                g.DrawString(data, this.font, new SolidBrush(this.ForeColor), encodeImage.Width - strSize.Width, encodeImage.Height - strSize.Height);
                                break;
                        }
                        g.Dispose();
                    }
                    // The box width is the written image's width, so zoom only reaches this branch
                    // through the ZXing Zoom option.
                    imageW = encodeImage.Width;
                    break;
                default:
                    Barcode barcode = new Barcode();
                    barcode.ForeColor = ForeColor;
                    barcode.BackColor = BackColor;
                    barcode.LabelPosition = localtype;
                    // BarcodeLib is given only the bar height. The text band is added below when
                    // the composite image is built.
                    if (Chkgenerate)
                        encodeImage = (Bitmap)barcode.Encode(type, data, 10, height - this.font.Height - this.textSpacing);
                    else
                        encodeImage = (Bitmap)barcode.Encode(type, data, 10, height);
                    if (encodeImage != null)
                    {
                        // The raw image is stretched to imageW on a new canvas that is height
                        // tall. For example, a raw width of 150 at zoom 6 gives 300 pixels. The
                        // bars occupy the top encodeImage.Height rows.
                        imageW = encodeImage.Width * zoom / 3; //条码图片的宽度与原始图片宽度比放大
                        this.encodeImage = new Bitmap(imageW, height);
                        Graphics g = Graphics.FromImage(this.encodeImage);
                        //底部添加字符串显示
                        PointF strPoint = new PointF(0, encodeImage.Height);
                        // The band below the bars is filled white so the text never sits on a
                        // transparent background.
                        g.FillRectangle(Brushes.White, new RectangleF(strPoint, new Size(imageW, this.font.Height + textSpacing)));
                        // Nearest-neighbour sampling keeps the stretched bar edges hard instead of
                        // blending them into grey.
                        if (zoom != 2)
                            g.InterpolationMode = InterpolationMode.NearestNeighbor;//插值模式设置为NearestNeighbor
                        g.DrawImage(encodeImage, 0, 0, imageW, encodeImage.Height);
                        if (Chkgenerate)
                        {
                            SizeF strSize = g.MeasureString(data, this.font);
                            switch (this.DisplaPosition)
                            {
                                case 1:
                                    // The text baseline area starts textSpacing pixels below the
                                    // bars. Position 2 centres the measured string within imageW.
                                    g.DrawString(data, this.font, new SolidBrush(this.ForeColor), 0, encodeImage.Height + textSpacing);
                                    break;
                                case 2:
                                    g.DrawString(data, this.font, new SolidBrush(this.ForeColor), (imageW - strSize.Width) / 2, encodeImage.Height + textSpacing);
                                    break;
                                case 3:
                                    g.DrawString(data, this.font, new SolidBrush(this.ForeColor), imageW - strSize.Width, encodeImage.Height + textSpacing);
                                    break;
                            }
                        }
                        g.Dispose();
                    }
                    break;
            }
            // Records the width that MoveHandleTo will use as the zoom reference on the next drag.
            originalSize = imageW;
            // Encoding produced nothing but an earlier picture exists. A copy of that picture gets
            // an error icon, and the box follows the copy's size, swapped at 90 and 270.
            if (encodeImage == null && this.encodeImage != null)
            {
                Bitmap errorImage = new Bitmap(this.encodeImage.Width, this.encodeImage.Height);
                Graphics g = Graphics.FromImage(errorImage);
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                // The icon edge is half the image height, capped at 32 pixels.
                var iconSize = errorImage.Height / 2 > 32 ? 32 : errorImage.Height / 2;
                g.DrawImage(this.encodeImage, 0, 0);
                g.DrawImage(DrawResource.symeDex_Error, new Rectangle(
                        (this.encodeImage.Width - 32) / 2, (this.encodeImage.Height - 32) / 2, iconSize, iconSize));
                g.Dispose();
                this.encodeImage = errorImage;
                if (this.AngleRound % 180 == 0)
                    SetRectangle(Rectangle.X, Rectangle.Y, this.encodeImage.Width, this.encodeImage.Height);
                else
                    SetRectangle(Rectangle.X, Rectangle.Y, this.encodeImage.Height, this.encodeImage.Width);
            }
            else
            {
                // On success, the box is imageW by height at 0 and 180 and height by imageW at 90
                // and 270, so the canvas box always follows the generated image.
                if (this.AngleRound % 180 == 0)
                    SetRectangle(Rectangle.X, Rectangle.Y, imageW, this.height);
                else
                    SetRectangle(Rectangle.X, Rectangle.Y, this.height, imageW);
            }
        }

        /// <summary>
        /// Renders the barcode described by barCode straight onto _g at StartX and StartY without
        /// touching the cached bitmap. It uses the attribute's data, size, zoom, colours and label
        /// settings. As a side effect it assigns barCode.Font to this object's Font. It returns
        /// when the data is empty.
        /// </summary>
        public void NorviTraGenerateImage(AttributeHepler.Attribute barCode, Graphics _g)
        {
            if (barCode.Data == "")
                return;
            Bitmap encodeImage = null;
            int imageW = 0;
            // Declared outside the switch so the label step after drawing can read the EAN13
            // encoder's FontWidth and Magnify.
            EAN13 ea = new EAN13();
            switch (barCode.Type)
            {
                case TYPE.EAN13:
                    {
                        ea.Magnify = (byte)(barCode.Zoom);
                        // The attribute's Width and Height describe the box on the page, so at 90
                        // and 270 the bar length is the box width.
                        ea.Heigth = (uint)(byte)(barCode.AngleRound % 180 == 0 ? barCode.Height : barCode.Width); //条码高度
                        ea.FontSize = (byte)(barCode.Font.Size);
                        ea.IncludeLabel = false;
                        ea.ForeColor = barCode.ForeColor;
                        ea.TextSpacing = barCode.TextSpacing;
                        ea.Font = this.Font = barCode.Font;
                        encodeImage = ea.GetCodeImage(barCode.Data);
                        imageW = encodeImage?.Width ?? imageW;
                        break;
                    }
                case TYPE.JAN13:
                    JAN13 ja = new JAN13();
                    ja.Magnify = (byte)(barCode.Zoom);
                    ja.Heigth = (uint)(byte)(barCode.AngleRound % 180 == 0 ? barCode.Height : barCode.Width); //条码高度
                    ja.FontSize = (byte)(barCode.Font.Size);
                    ja.IncludeLabel = barCode.HasLabel;
                    ja.ForeColor = barCode.ForeColor;
                    ja.TextSpacing = barCode.TextSpacing;
                    ja.Font = this.Font = barCode.Font;
                    encodeImage = ja.GetCodeImage(barCode.Data);
                    imageW = encodeImage?.Width ?? imageW;
                    break;
                case TYPE.ISBN:
                    ISBN isbn = new ISBN();
                    isbn.Magnify = (byte)(barCode.Zoom);
                    isbn.Heigth = (uint)(byte)(barCode.AngleRound % 180 == 0 ? barCode.Height : barCode.Width); //条码高度
                    isbn.FontSize = (byte)(barCode.Font.Size);
                    isbn.IncludeLabel = barCode.HasLabel;
                    isbn.ForeColor = barCode.ForeColor;
                    isbn.TextSpacing = barCode.TextSpacing;
                    isbn.Font = this.Font = barCode.Font;
                    encodeImage = isbn.GetCodeImage(barCode.Data);
                    imageW = encodeImage?.Width ?? imageW;
                    break;
                // Same ZXing CODE_128 writer as in GenerateImage, sized by the attribute and
                // drawing its own text only when HasLabel is set.
                case TYPE.DATAMATRIX:
                    BarcodeWriter barcodeWriter = new BarcodeWriter
                    {
                        Format = BarcodeFormat.CODE_128,
                        Options = new EncodingOptions
                        {
                            Height = barCode.AngleRound % 180 == 0 ? barCode.Height : barCode.Width,
                            Zoom = barCode.Zoom,
                            Foreground = barCode.ForeColor,
                            GS1Format = true,
                            PureBarcode = !barCode.HasLabel,
                            TextSpacing = 1,
                            Margin = 0,
                        }
                    };
                    encodeImage = barcodeWriter.Write(barCode.Data);
                    imageW = encodeImage.Width;
                    break;
                default:
                    Barcode barcoder = new Barcode();
                    barcoder.LabelFont = this.Font = barCode.Font;
                    barcoder.ForeColor = barCode.ForeColor;
                    // The background colour and LabelPosition come from this object, not from the
                    // attribute.
                    barcoder.BackColor = this.BackColor;
                    barcoder.LabelPosition = localtype;
                    if (barCode.HasLabel)
                        encodeImage = (Bitmap)barcoder.Encode(barCode.Type, barCode.Data, 10, barCode.Height - this.font.Height - barCode.TextSpacing);
                    else
                        encodeImage = (Bitmap)barcoder.Encode(barCode.Type, barCode.Data, 10, barCode.Height);
                    // Same zoom / 3 widening as in GenerateImage. For example, raw width 120 at
                    // zoom 5 gives 200.
                    imageW = encodeImage.Width * barCode.Zoom / 3; //条码图片的宽度与原始图片宽度比放大
                    break;
            }
            int w = imageW;
            int h = barCode.Height;
            int x = barCode.StartX;
            int y = barCode.StartY;
            Matrix mtrx = _g.Transform;
            mtrx.RotateAt(barCode.AngleRound, new PointF(x, y));
            _g.Transform = mtrx;
            // At 90 and 270 the image is stretched to the attribute's box with width and height
            // swapped. At 0 and 180 it keeps the computed width and the attribute height, and the
            // offsets keep the turned image inside the box.
            switch (barCode.AngleRound)
            {
                case 90:
                    w = barCode.Height;
                    h = barCode.Width;
                    y = y - h;
                    break;
                case 180:
                    y = y - h;
                    x = x - w;
                    break;
                case 270:
                    w = barCode.Height;
                    h = barCode.Width;
                    x = x - w;
                    break;
            }
            if (encodeImage != null)
            {
                _g.DrawImage(encodeImage, x, y, w, h);
            }
            switch (barCode.Type)
            {
                // The EAN13 digits are drawn on _g with the same gap arithmetic as in
                // GenerateImage, shifted by x and y. Their y is the encoder height minus one font
                // height.
                case TYPE.EAN13:
                    {
                        var scale = ea.Magnify / 3.0f;
                        var width = ea.FontWidth;
                        if (encodeImage == null)
                            break;
                        var g = Graphics.FromImage(encodeImage);
                        if (width != 0 && ea.FontSize != 0 && barCode.HasLabel)
                        {
                            float mainX = 0;
                            float secondX = 0;
                            var textY = ea.Heigth - this.Font.Height;
                            _g.DrawString(barCode.Data.Substring(0, 1), this.Font, new SolidBrush(this.ForeColor), x, textY + y);
                            mainX = width;
                            secondX = width + 50.0f * scale;
                            var chars = barCode.Data.Substring(1, 6).ToCharArray();
                            SizeF digitsSize = _g.MeasureString(barCode.Data.Substring(1, 6), this.Font, int.MaxValue,
                                                               StringFormat.GenericTypographic);
                            var digitWidth = digitsSize.Width / 7.0f;
                            var digitGap = (secondX - mainX - digitsSize.Width) / 7.0f;
                            for (var i = 0; i < chars.Length; i++)
                            {
                                _g.DrawString(chars[i].ToString(), this.Font,
                                             new SolidBrush(this.ForeColor), mainX + (digitGap + digitWidth) * i + digitGap + x, textY + y);
                            }
                            chars = barCode.Data.Substring(7, 6).ToCharArray();
                            mainX = width;
                            secondX = width + 46.0f * scale;
                            for (var i = 0; i < chars.Length; i++)
                            {
                                _g.DrawString(chars[i].ToString(), this.Font,
                                              new SolidBrush(this.ForeColor), secondX + (digitGap + digitWidth) * i + digitGap + x, textY + y);
                            }
                        }
                        break;
                    }
                case TYPE.JAN13:
                    break;
                case TYPE.ISBN:
                    break;
                // The label goes in a white strip at the bottom of the attribute's box, aligned
                // within barCode.Width.
                case TYPE.DATAMATRIX:
                    //文字显示
                    if (barCode.HasLabel)
                    {
                        SizeF strSize = _g.MeasureString(barCode.Data, barCode.Font);
                        _g.FillRectangle(Brushes.White, new RectangleF(new PointF(x, y + barCode.Height - strSize.Height), new Size(barCode.Width, (int)strSize.Height)));
                        switch (barCode.DisplaPosition)
                        {
                            case 1:
                                _g.DrawString(barCode.Data, barCode.Font, new SolidBrush(this.ForeColor), x, y + barCode.Height - strSize.Height);
                                break;
                            case 2:
                                _g.DrawString(barCode.Data, barCode.Font, new SolidBrush(this.ForeColor), x + (barCode.Width - strSize.Width) / 2, y + barCode.Height - strSize.Height);
                                break;
                            case 3:
                                _g.DrawString(barCode.Data, barCode.Font, new SolidBrush(this.ForeColor), x + (barCode.Width - strSize.Width), y + barCode.Height - strSize.Height);
                                break;
                        }
                    }
                    break;
                default:
                    if (barCode.HasLabel)
                    {
                        // The white strip starts one text band above the bottom of h and is one
                        // pixel wider on the left, so it covers the bar image's edge.
                        PointF strPoint = new PointF(x - 1, (h - barCode.Font.Height - barCode.TextSpacing) + y);
                        SizeF strSize = _g.MeasureString(barCode.Data, barCode.Font);
                        _g.FillRectangle(Brushes.White, new RectangleF(strPoint, new Size(w + 1, barCode.Font.Height + barCode.TextSpacing)));
                        switch (barCode.DisplaPosition)
                        {
                            case 1:
                                // Position 1 places the text from the raw image's height and
                                // StartY, position 2 from h and y, and position 3 right-aligns it
                                // at StartX + imageW.
                                _g.DrawString(barCode.Data, barCode.Font, new SolidBrush(barCode.ForeColor), barCode.StartX, (encodeImage.Height - barCode.Font.Height + barCode.TextSpacing) + barCode.StartY);
                                break;
                            case 2:
                                _g.DrawString(barCode.Data, barCode.Font, new SolidBrush(barCode.ForeColor), (w - strSize.Width) / 2 + x, (h - barCode.Font.Height + barCode.TextSpacing) + y);
                                break;
                            case 3:
                                _g.DrawString(barCode.Data, barCode.Font, new SolidBrush(barCode.ForeColor), barCode.StartX + imageW - strSize.Width,
                                              encodeImage.Height - barCode.Font.Height + barCode.TextSpacing + barCode.StartY);
                                break;
                        }
                    }
                    break;
            }

            // Undoes the rotation about the attribute's start point so later drawing on _g is
            // unrotated.
            mtrx.RotateAt(-barCode.AngleRound, new PointF(barCode.StartX, barCode.StartY));
            _g.Transform = mtrx;
        }

        /// <summary>
        /// Restores the element from keys made of a prefix and the order number. Each key must
        /// match one written by SaveToStream. The stored bitmap becomes the cache as is, with no
        /// regeneration here. base.LoadFromStream runs last, after the barcode fields.
        /// </summary>
        public override void LoadFromStream(SerializationInfo info, int orderNumber)
        {
            encodeImage = (Bitmap)info.GetValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryBarcodeImage, orderNumber), typeof(System.Drawing.Bitmap));
            type = (TYPE)info.GetInt32(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryType, orderNumber));
            chkgenerate = info.GetBoolean(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryChkgenerate, orderNumber));
            localtype = (LabelPositions)info.GetInt32(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryLocaltype, orderNumber));
            AngleRound = (int)info.GetValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryAngleRound, orderNumber), typeof(int));
            font = (Font)info.GetValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryFont, orderNumber), typeof(Font));
            height = info.GetInt32(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryHeight, orderNumber));
            zoom = info.GetInt32(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryZoom, orderNumber));
            originalSize = info.GetInt32(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryOriginalSize, orderNumber));
            AddedValue = info.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryAddedValue, orderNumber));
            InitialValue = info.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryInitialValue, orderNumber));
            EndValue = info.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryEndValue, orderNumber));
            IntervalValue = info.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryIntervalValue, orderNumber));
            // BarCodeHight is read back through GetString and parsed, although it was stored as a
            // float.
            BarCodeHight = float.Parse(info.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryBarCodeHight, orderNumber)));
            Key = info.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryKey, orderNumber));
            // DisplaPosition was stored as an int and is read as text and parsed back with
            // int.Parse.
            DisplaPosition = int.Parse(info.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryDisplaPosition, orderNumber)));
            DataSource.DataSourceType = info.GetUInt16(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryDataSourceType, orderNumber));
            DataSource.FirstValue = info.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryFirstValue, orderNumber));
            DataSource.ColumnName = info.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryColumnName, orderNumber));
            DataSource.QuerySql = info.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryQuerySql, orderNumber));
            DataSource.ConnectionStr = info.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryConnectionStr, orderNumber));
            DataSource.TableName = info.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryTableName, orderNumber));
            ForeColor = Color.FromArgb(info.GetInt32(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryForeColor, orderNumber)));
            TextSpacing = info.GetInt32(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryTextSpacing, orderNumber));
            DataSourceList = XmlDocumentHelper.StringToListForDictionary(info.GetString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryDataSourceList, orderNumber)));
            base.LoadFromStream(info, orderNumber);
        }

        /// <summary>
        /// Writes every barcode field under prefix plus order number for LoadFromStream, including
        /// the rendered bitmap, the data-source settings and DataSourceList flattened to a string
        /// by XmlDocumentHelper. Then the base class writes its own fields.
        /// </summary>
        public override void SaveToStream(SerializationInfo info, int orderNumber)
        {
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryBarcodeImage, orderNumber), encodeImage);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryType, orderNumber), type);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryChkgenerate, orderNumber), chkgenerate);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryLocaltype, orderNumber), localtype);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryAngleRound, orderNumber), AngleRound);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryFont, orderNumber), font);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryHeight, orderNumber), height);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryZoom, orderNumber), zoom);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryOriginalSize, orderNumber), originalSize);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryAddedValue, orderNumber), AddedValue);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryInitialValue, orderNumber), InitialValue);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryEndValue, orderNumber), EndValue);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryIntervalValue, orderNumber), IntervalValue);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryBarCodeHight, orderNumber), BarCodeHight);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryKey, orderNumber), Key);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryDisplaPosition, orderNumber), displaPosition);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryDataSourceType, orderNumber), DataSource.DataSourceType);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryFirstValue, orderNumber), DataSource.FirstValue);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryColumnName, orderNumber), DataSource.ColumnName);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryQuerySql, orderNumber), DataSource.QuerySql);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryConnectionStr, orderNumber), DataSource.ConnectionStr);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryForeColor, orderNumber), ForeColor.ToArgb());
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryTextSpacing, orderNumber), TextSpacing);
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryDataSourceList, orderNumber), XmlDocumentHelper.DictionaryListToString(DataSourceList));
            info.AddValue(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", entryTableName, orderNumber), DataSource.TableName);
            base.SaveToStream(info, orderNumber);
        }

        /// <summary>
        /// Writes the cached image, type, label flag and position, font, zoom, width reference,
        /// alignment, colour and spacing as child elements of node, then passes node to
        /// base.SaveToXML.
        /// </summary>
        public override void SaveToXML(XmlElement node)
        {
            XmlDocumentHelper.AddImage2Xml(node, entryBarcodeImage, encodeImage);
            XmlDocumentHelper.AddXmlElement(node, entryType, type.ToString());
            XmlDocumentHelper.AddXmlElement(node, entryChkgenerate, chkgenerate);
            XmlDocumentHelper.AddXmlElement(node, entryLocaltype, localtype);
            XmlDocumentHelper.AddFont2Xml(node, entryFont, font);
            XmlDocumentHelper.AddXmlElement(node, entryZoom, zoom);
            XmlDocumentHelper.AddXmlElement(node, entryOriginalSize, originalSize);
            XmlDocumentHelper.AddXmlElement(node, entryDisplaPosition, displaPosition);
            XmlDocumentHelper.AddXmlElement(node, entryForeColor, this.ForeColor.ToArgb());
            XmlDocumentHelper.AddXmlElement(node, entryTextSpacing, this.TextSpacing);
            base.SaveToXML(node);
        }

        /// <summary>
        /// Rebuilds the element from XML and finishes with GenerateImage. The image read from the
        /// file is therefore replaced by a fresh rendering, or stamped with the error icon if
        /// encoding fails.
        /// </summary>
        public override void LoadFromXML(XmlNode node, DrawArea drawarea)
        {
            encodeImage = XmlDocumentHelper.ReadImage2Xml(node, entryBarcodeImage);
            try
            {
                // A type name that Enum.Parse does not recognise falls back to CODE39 instead of
                // aborting the load.
                type = (TYPE)Enum.Parse(typeof(TYPE), XmlDocumentHelper.ReadXmlElement(node, entryType));
            }
            catch
            {
                type = TYPE.CODE39;
            }
            chkgenerate = Convert.ToBoolean(XmlDocumentHelper.ReadXmlElement(node, entryChkgenerate));
            localtype = (LabelPositions)Enum.Parse(typeof(LabelPositions), XmlDocumentHelper.ReadXmlElement(node, entryLocaltype));
            AngleRound = Convert.ToInt32(XmlDocumentHelper.ReadXmlElement(node, entryAngleRound));
            font = XmlDocumentHelper.ReadFont2Xml(node, entryFont);
            height = Convert.ToInt32(XmlDocumentHelper.ReadXmlElement(node, entryHeight));
            zoom = Convert.ToInt32(XmlDocumentHelper.ReadXmlElement(node, entryZoom));
            originalSize = Convert.ToInt32(XmlDocumentHelper.ReadXmlElement(node, entryOriginalSize));
            displaPosition = Convert.ToInt32(XmlDocumentHelper.ReadXmlElement(node, entryDisplaPosition));
            // At 90 and 270 the box is stored turned, so the bar height comes from the "Width"
            // element.
            if (AngleRound % 180 == 90)
            {
                height = Convert.ToInt32(XmlDocumentHelper.ReadXmlElement(node, "Width"));
            }
            // A missing or unreadable colour leaves ForeColor as it was, black by default. A
            // missing spacing becomes 0.
            try
            {
                this.ForeColor = Color.FromArgb(Convert.ToInt32(XmlDocumentHelper.ReadXmlElement(node, entryForeColor)));
            }
            catch (Exception)
            {
            }
            try
            {
                textSpacing = Convert.ToInt32(XmlDocumentHelper.ReadXmlElement(node, entryTextSpacing));
            }
            catch (Exception)
            {
                textSpacing = 0;
            }
            base.LoadFromXML(node, drawarea);
            XmlDocumentHelper.CountLoadedStep(node);
            GenerateImage();
        }

        public override void OnDoubleClick(DrawArea d, MouseEventArgs e)
        {
            // The dialog edits a clone, so Cancel leaves this element untouched. Only the fields
            // copied on OK change.
            using (LibraryDialog dlg = new LibraryDialog(d.GraphicsList, (DrawLibrary)Clone()))
            {
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.Chkgenerate = dlg.DrawLibrary.Chkgenerate;
                    this.Type = dlg.DrawLibrary.Type;
                    this.Zoom = dlg.DrawLibrary.Zoom;
                    this.AngleRound = dlg.DrawLibrary.AngleRound;
                    this.DataSourceList = dlg.DrawLibrary.DataSourceList;
                    this.ForeColor = dlg.DrawLibrary.ForeColor;
                    this.BackColor = dlg.DrawLibrary.BackColor;
                    this.TextSpacing = dlg.DrawLibrary.TextSpacing;
                    // Setting Height through the property also resizes Rectangle before
                    // GenerateImage recalculates it.
                    this.Height = dlg.DrawLibrary.Height;
                    GenerateImage();
                    d.Refresh();
                }
            }
        }

        /// <summary>
        /// Cursor for each resize handle. Corners 1 and 5 get the NW–SE arrow, 3 and 7 the NE–SW
        /// arrow, 2 and 6 vertical, 4 and 8 horizontal, and any other number the default arrow.
        /// </summary>
        public override Cursor GetHandleCursor(int handleNumber)
        {
            if (this.AngleRound % 180 == 0)
            {
                switch (handleNumber)
                {
                    case 1: return Cursors.SizeNWSE;
                    case 2: return Cursors.SizeNS;
                    case 5: return Cursors.SizeNWSE;
                    case 6: return Cursors.SizeNS;
                    case 7: return Cursors.SizeNESW;
                    case 8: return Cursors.SizeWE;
                    case 3: return Cursors.SizeNESW;
                    case 4: return Cursors.SizeWE;
                    default: return Cursors.Default;
                }
            }
            else
            {
                switch (handleNumber)
                {
                    case 1: return Cursors.SizeNWSE;
                    case 2: return Cursors.SizeNS;
                    case 3: return Cursors.SizeNESW;
                    case 7: return Cursors.SizeNESW;
                    case 8: return Cursors.SizeWE;
                    case 5: return Cursors.SizeNWSE;
                    case 6: return Cursors.SizeNS;
                    case 4: return Cursors.SizeWE;
                    default: return Cursors.Default;
                }
            }
        }
        /// <summary>
        /// Draws the selection handles of a selected element as filled ellipses: translucent grey
        /// when locked, translucent red when it is the first selection, otherwise black.
        /// </summary>
        public override void DrawTracker(Graphics g)
        {
            if (!this.Selected)
                return;
            SolidBrush m_pBrush = new SolidBrush(Color.Black);
            if (this.Lock)
                m_pBrush.Color = Color.FromArgb(125, Color.Gray);

            else if (this.FirstSelected)
                m_pBrush.Color = Color.FromArgb(125, Color.Red);

            for (int i = 1; i <= this.HandleCount; i++)
            {
                g.FillEllipse(m_pBrush, GetHandleRectangle(i));
            }
            m_pBrush.Dispose();

            this.bru.Dispose();
        }

        /// <summary>
        /// Resizes by changing zoom instead of stretching. When unrotated, horizontal drags change
        /// zoom and vertical drags change height; at 90 and 270 the roles swap. Each new zoom is
        /// computed in whole steps relative to originalSize, which GenerateImage updates after each
        /// change. Any exception is caught and logged, and the step is dropped.
        /// </summary>
        public override void MoveHandleTo(Point point, int handleNumber)
        {
            try
            {
                // Without a recorded width, the image height stands in as the reference, so the
                // divisions below do not hit zero.
                if (originalSize == 0) originalSize = this.encodeImage.Height;
                int left = Rectangle.Left;
                int top = Rectangle.Top;
                int right = Rectangle.Right;
                int buttom = Rectangle.Bottom;
                // last_zoom is accepted only if it differs from zoom and lies between minimumZoom
                // and maximumZoom. Otherwise the drag leaves zoom unchanged.
                int last_zoom = this.zoom;
                if (AngleRound % 180 == 0)
                {
                    switch (handleNumber)
                    {
                        case 1:
                            // Left-side handles ignore drags shorter than one zoom step, where
                            // distance times zoom is below originalSize.
                            if (Math.Abs(left - point.X) * zoom < originalSize)
                            {
                            }
                            else
                            {
                                // Example: zoom 4 with originalSize 200, dragging the left edge 50
                                // pixels outward gives 50 * 4 / 200 + 4 = 5. Dragging inward gives
                                // a negative term and a smaller zoom.
                                last_zoom = (left - point.X) * zoom / originalSize + zoom;
                                if (last_zoom != zoom && last_zoom <= maximumZoom && last_zoom >= minimumZoom)
                                {
                                    zoom = last_zoom;
                                    GenerateImage();
                                    // After regeneration the left edge moves so that the right
                                    // edge stays where it was.
                                    left = right - encodeImage.Width;
                                }
                            }
                            top = point.Y;
                            break;

                        case 2:
                            top = point.Y;
                            break;
                        case 3:
                            if (Math.Abs(point.X - right) * zoom / originalSize < 1)
                            { }
                            else
                            {
                                // Right-side handles scale zoom by the new width over the old. For
                                // example, left 100 with the mouse at 350, zoom 4 and originalSize
                                // 200 gives 250 * 4 / 200 = 5.
                                last_zoom = (point.X - left) * zoom / originalSize;
                                if (last_zoom != zoom && last_zoom <= maximumZoom && last_zoom >= minimumZoom)
                                {
                                    zoom = last_zoom;
                                    GenerateImage();
                                    right = point.X + encodeImage.Width;
                                }
                            }
                            top = point.Y;
                            break;
                        case 4:
                            if (Math.Abs(point.X - right) * zoom / originalSize < 1)
                            {
                            }
                            else
                            {
                                last_zoom = (point.X - left) * zoom / originalSize;
                                if (last_zoom != zoom && last_zoom <= maximumZoom && last_zoom >= minimumZoom)
                                {
                                    zoom = last_zoom;
                                    GenerateImage();
                                    right = point.X + encodeImage.Width;
                                }
                            }
                            break;
                        case 5:
                            if (Math.Abs(point.X - right) * zoom / originalSize < 1)
                            { }
                            else
                            {
                                last_zoom = (point.X - left) * zoom / originalSize;
                                if (last_zoom != zoom && last_zoom <= maximumZoom && last_zoom >= minimumZoom)
                                {
                                    zoom = last_zoom;
                                    GenerateImage();
                                    right = point.X + encodeImage.Width;
                                }
                            }
                            buttom = point.Y;
                            break;
                        case 6:
                            buttom = point.Y;
                            break;
                        case 7:
                            if (Math.Abs(left - point.X) * zoom < originalSize)
                            {
                            }
                            else
                            {
                                last_zoom = (left - point.X) * zoom / originalSize + zoom;
                                if (last_zoom != zoom && last_zoom <= maximumZoom && last_zoom >= minimumZoom)
                                {
                                    zoom = last_zoom;
                                    GenerateImage();
                                    left = right - encodeImage.Width;
                                }
                            }
                            buttom = point.Y;
                            break;
                        case 8:
                            if (Math.Abs(left - point.X) * zoom < originalSize)
                            {
                            }
                            else
                            {
                                // Handle 8 clamps the result into the bounds instead of rejecting
                                // it.
                                zoom = (left - point.X) * zoom / originalSize + zoom;
                                zoom = zoom <= maximumZoom ? zoom : maximumZoom;
                                zoom = zoom >= minimumZoom ? zoom : minimumZoom;
                                GenerateImage();
                                left = right - encodeImage.Width;
                            }
                            break;
                    }

                    // The vertical extent becomes height, which GenerateImage then uses as the box
                    // height.
                    height = Math.Abs(buttom - top);
                }
                else
                {
                    switch (handleNumber)
                    {
                        case 1:
                            if (Math.Abs(buttom - point.Y) * zoom / originalSize < 1)
                            {
                            }
                            else
                            {
                                // At 90 and 270 the top handles keep the bottom edge fixed and
                                // scale by vertical extent. For example, bottom 400 with the mouse
                                // at 150, zoom 4 and originalSize 200 gives 5.
                                last_zoom = (buttom - point.Y) * zoom / originalSize;
                                if (last_zoom != zoom && last_zoom <= maximumZoom && last_zoom >= minimumZoom)
                                {
                                    zoom = last_zoom;
                                    GenerateImage();
                                    top = buttom - encodeImage.Width;
                                }
                            }
                            left = point.X;
                            break;
                        case 2:
                            if (Math.Abs(buttom - point.Y) * zoom / originalSize < 1)
                            { }
                            else
                            {

                                last_zoom = (buttom - point.Y) * zoom / originalSize;
                                if (last_zoom != zoom && last_zoom <= maximumZoom && last_zoom >= minimumZoom)
                                {
                                    zoom = last_zoom;
                                    GenerateImage();
                                    top = buttom - encodeImage.Width;
                                }
                            }
                            break;
                        case 3:
                            if (Math.Abs(buttom - point.Y) * zoom / originalSize < 1)
                            {
                            }
                            else
                            {
                                last_zoom = (buttom - point.Y) * zoom / originalSize;
                                if (last_zoom != zoom && last_zoom <= maximumZoom && last_zoom >= minimumZoom)
                                {
                                    zoom = last_zoom;
                                    GenerateImage();
                                    top = buttom - encodeImage.Width;
                                }
                            }
                            right = point.X;
                            break;
                        case 4:
                            right = point.X;
                            break;
                        case 5:
                            if (Math.Abs(point.Y - buttom) * zoom / originalSize < 1)
                            {
                            }
                            else
                            {
                                // The bottom handles measure from the fixed top edge instead.
                                last_zoom = (point.Y - top) * zoom / originalSize;
                                if (last_zoom != zoom && last_zoom <= maximumZoom && last_zoom >= minimumZoom)
                                {
                                    zoom = last_zoom;
                                    GenerateImage();
                                    buttom = top + encodeImage.Width;
                                }
                            }
                            right = point.X;
                            break;
                        case 6:
                            if (Math.Abs(point.Y - buttom) * zoom / originalSize < 1)
                            { }
                            else
                            {
                                last_zoom = (point.Y - top) * zoom / originalSize;
                                if (last_zoom != zoom && last_zoom <= maximumZoom && last_zoom >= minimumZoom)
                                {
                                    zoom = last_zoom;
                                    GenerateImage();
                                    buttom = top + encodeImage.Width;
                                }
                            }
                            break;
                        case 7:
                            if (Math.Abs(point.Y - buttom) * zoom / originalSize < 1)
                            {
                            }
                            else
                            {
                                last_zoom = (point.Y - top) * zoom / originalSize;
                                if (last_zoom != zoom && last_zoom <= maximumZoom && last_zoom >= minimumZoom)
                                {
                                    zoom = last_zoom;
                                    GenerateImage();
                                    buttom = top + encodeImage.Width;
                                }
                            }
                            left = point.X;
                            break;
                        case 8:
                            left = point.X;
                            break;
                    }
                    // When rotated, the horizontal extent is the bar height.
                    height = Math.Abs(right - left);
                }
                // Applies the new corners, then regenerates so the box snaps back to the image
                // size computed from zoom and height.
                SetRectangle(left, top, right - left, buttom - top);
                GenerateImage();
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
            }
        }

        #endregion
        #region 属性
        /// <summary>
        /// Setting Height resizes the box's height at 0 and 180 and its width at 90 and 270, so the
        /// box and the stored height stay consistent until the next GenerateImage.
        /// </summary>
        public int Height
        {
            get
            {
                return height;
            }
            set
            {
                if (this.AngleRound % 180 == 0)
                {
                    SetRectangle(this.Rectangle.X, this.Rectangle.Y, this.Rectangle.Width, value);
                }
                else
                {
                    SetRectangle(this.Rectangle.X, this.Rectangle.Y, value, this.Rectangle.Height);
                }
                height = value;
            }
        }
        /// <summary>
        /// No bounds are applied here; only MoveHandleTo limits zoom to the 2 to 40 range.
        /// </summary>
        public int Zoom
        {
            get
            {
                return zoom;
            }
            set
            {
                zoom = value;
            }
        }
        public int TextSpacing
        {
            get
            {
                return textSpacing;
            }
            set
            {
                textSpacing = value;
            }
        }

        public TYPE Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
        public bool Chkgenerate
        {
            get
            {
                return chkgenerate;
            }
            set
            {
                chkgenerate = value;
            }
        }
        /// <summary>
        /// Valid values are 1, 2 and 3, matching the text alignments in GenerateImage and
        /// NorviTraGenerateImage.
        /// </summary>
        public int DisplaPosition
        {
            get
            {
                return displaPosition;
            }
            set
            {
                displaPosition = value;
            }
        }
        public LabelPositions Localtype
        {
            get
            {
                return localtype;
            }
            set
            {
                localtype = value;
            }
        }
        #endregion
        /// <summary>
        /// Regenerates the image after a property change so the box and the cache follow the new
        /// values.
        /// </summary>
        public override void ApplyProperties()
        {
            GenerateImage();
        }
        /// <summary>
        /// Builds ZPL from the bounding box, zoom, current data, angle, type and label flag at the
        /// given printer dpi, delegating the command text to ZPLPrinterHelper.
        /// </summary>
        public override string Translate2ZPL(int dpi)
        {
            Rectangle r = this.GetBoundingBox();
            System.Text.StringBuilder barcodeZPL = new System.Text.StringBuilder();
            barcodeZPL.Append(ZPLPrinterHelper.ZPL_DrawBarcode(r.X, r.Y, r.Width, r.Height, zoom, GetData(), AngleRound, Type, Chkgenerate, dpi));
            return barcodeZPL.ToString();
        }

        /// <summary>
        /// Removes the most recently added object from the drawing area's list, after clearing the
        /// selection, and switches the tool back to the pointer.
        /// </summary>
        protected void DeleteLastObject(DrawArea drawArea)
        {
            drawArea.GraphicsList.UnselectAll();
            drawArea.GraphicsList.DeleteLastAddedObject();
            // We redraw the entire area as the object could be overlapping other ones.
            drawArea.ActiveTool = DrawToolType.Pointer;
            drawArea.ReleaseTool();
            drawArea.Refresh();
            drawArea.SetDirty();
        }
    }



}
