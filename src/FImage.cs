/*
 * Builds resized thumbnails and cropped JPEG copies of image files on disk, using the folder
 * creation and file deletion inherited from FFile. Each method loads the source with
 * Image.FromFile and renders a new image. It then creates the target directory and saves to the
 * directory string with the name appended directly. Both images are disposed before the optional
 * delete of the source, since GDI+ keeps the file locked while its Image is open.
 */
using System;

namespace NorleRen
{
    /// <summary>
    /// 图片文件操作类
    /// </summary>
    public class FImage : FFile
    {
        /// <summary>
        /// 生成缩略图
        /// </summary>
        /// <param name="OriginalImageFullPath">原始图片文件完整路径(包含原始图片文件名)</param>
        /// <param name="ThumbnailImageWidth">缩略图片宽度</param>
        /// <param name="ThumbnailImageHeight">缩略图片高度</param>
        /// <param name="ThumbnailImagePath">缩略图片存放目录(目录不区分大小写)</param>
        /// <param name="ThumbnailImageName">缩略图片名称(只允许输入jpg，gif和png格式的图片)</param>
        /// <param name="OrignalImageDelte">生成缩略图片后是否删除原始图片</param>
        public void CreateThumbnailImage(string OriginalImageFullPath, int ThumbnailImageWidth, int ThumbnailImageHeight, string ThumbnailImagePath, string ThumbnailImageName, bool OrignalImageDelte)
        {
            System.Drawing.Image orignalImage = System.Drawing.Image.FromFile(OriginalImageFullPath);
            // A zero in one dimension keeps the aspect ratio. For an 800x600 original with height
            // 150 and width 0, width becomes 800*150/600 = 200, and integer division truncates any
            // fraction.
            if (ThumbnailImageWidth == 0 || ThumbnailImageHeight == 0)
            {
                if (ThumbnailImageWidth == 0)
                {
                    ThumbnailImageWidth = orignalImage.Width * ThumbnailImageHeight / orignalImage.Height;
                }
                else
                {
                    if (ThumbnailImageHeight == 0)
                    {
                        ThumbnailImageHeight = orignalImage.Height * ThumbnailImageWidth / orignalImage.Width;
                    }
                    else
                    {
                        ThumbnailImageWidth = orignalImage.Width;
                        ThumbnailImageHeight = orignalImage.Height;
                    }
                }
            }
            else
            {
                // A height of -1 with a positive width scales by width but caps the height at the
                // width. For a 600x800 original and width 200, height becomes 266, which exceeds
                // 200, so height is set to 200 and width to 600*200/800 = 150. Other positive
                // pairs are used as given.
                if (ThumbnailImageWidth > 0 && ThumbnailImageHeight == -1)
                {
                    ThumbnailImageHeight = orignalImage.Height * ThumbnailImageWidth / orignalImage.Width;
                    if (ThumbnailImageHeight > ThumbnailImageWidth)
                    {
                        ThumbnailImageHeight = ThumbnailImageWidth;
                        ThumbnailImageWidth = orignalImage.Width * ThumbnailImageHeight / orignalImage.Height;
                    }
                }
            }
            // GetThumbnailImage requires an abort delegate, and ThumbnailCallback returns false,
            // so generation is not aborted.
            System.Drawing.Image.GetThumbnailImageAbort myCallback = new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);
            System.Drawing.Image ThumbnailImage = orignalImage.GetThumbnailImage(ThumbnailImageWidth, ThumbnailImageHeight, myCallback, IntPtr.Zero);
            CreateFolder(ThumbnailImagePath);
            // The directory string must end with a path separator because the file name is
            // appended to it directly.
            ThumbnailImage.Save(ThumbnailImagePath + ThumbnailImageName);
            orignalImage.Dispose();
            ThumbnailImage.Dispose();
            if (OrignalImageDelte)
            {
                FileDelete(OriginalImageFullPath);
            }

        }

        /// <summary>
        /// Gif缩略图片不执行回调函数
        /// </summary>
        /// <returns>返回false</returns>
        private bool ThumbnailCallback()
        {
            return false;
        }

        /// <summary>
        /// 创建图片缩放图
        /// </summary>
        /// <param name="OriginalImageFullPath">原始图片文件完整路径(包含原始图片文件名)</param>
        /// <param name="ZoomImagePath">缩放图片存放目录(目录不区分大小写)</param>
        /// <param name="ZoomStartPointX">缩放处理的初始位置由横轴x点坐标</param>
        /// <param name="ZoomStartPointY">缩放处理的初始位置由横轴y点坐标</param>
        /// <param name="ZoomWidth">缩放图片宽度(必须大于0)</param>
        /// <param name="ZoomHeight">缩放图片高度(必须大于0)</param>
        /// <param name="OrignalImageDelte">生成缩放图片后是否删除原始图片</param>
        /// <param name="ZoomImageName">缩放图片名称(一律按jpg格式保存)</param>
        public void CreateZoomImage(string OriginalImageFullPath, int ZoomStartPointX, int ZoomStartPointY, int ZoomWidth, int ZoomHeight, string ZoomImagePath, string ZoomImageName, bool OrignalImageDelte)
        {

            // Forces a .jpg extension to match the JPEG format used on save. "pic.png" becomes
            // "pic.jpg" and "pic" becomes "pic.jpg". A dot only at index 0 counts as no extension,
            // so ".png" becomes ".png.jpg".
            if (ZoomImageName.LastIndexOf(".") > 0)
            {
                if (ZoomImageName.Substring(ZoomImageName.LastIndexOf(".")).ToLower() != ".jpg")
                {
                    ZoomImageName = ZoomImageName.Substring(0, ZoomImageName.LastIndexOf(".")) + ".jpg";
                }
            }
            else
            {
                ZoomImageName = ZoomImageName + ".jpg";
            }
            System.Drawing.Image orignalImage = System.Drawing.Image.FromFile(OriginalImageFullPath);
            System.Drawing.Bitmap ZoomImage = new System.Drawing.Bitmap(ZoomWidth, ZoomHeight);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(ZoomImage);

            System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(0, 0, ZoomWidth, ZoomHeight);
            // The source and destination rectangles are the same size, so this copies the region
            // starting at the given point pixel for pixel rather than scaling it. Any part of that
            // region lying outside the original is not drawn.
            System.Drawing.Rectangle srcRect = new System.Drawing.Rectangle(ZoomStartPointX, ZoomStartPointY, ZoomWidth, ZoomHeight);
            graphics.DrawImage(orignalImage, destRect, srcRect, System.Drawing.GraphicsUnit.Pixel);
            CreateFolder(ZoomImagePath);
            ZoomImage.Save(ZoomImagePath + ZoomImageName, System.Drawing.Imaging.ImageFormat.Jpeg);
            ZoomImage.Dispose();
            orignalImage.Dispose();
            if (OrignalImageDelte)
            {
                FileDelete(OriginalImageFullPath);
            }
        }
    }
}
