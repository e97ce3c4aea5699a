/*
 * Draws a light-spot marker onto camera bitmaps and saves captured images to disk in the
 * background. SaveImg hands the work to a thread-pool delegate. SaveImgAsync rebuilds a Bitmap
 * from raw bytes, asks PathHandler for a dated file path, optionally overlays the spot via
 * AddLightSpot, and writes a PNG. AddLightSpot reads the current metro unit's CCD settings from
 * Global, converts the spot size to pixels and calls SetLightSpotToImage, which draws an ellipse
 * and a cross with the two drawing helpers.
 */
using Cimetrix.CimControlFramework.Configuration;
using Cimetrix.Library;
using TALTALOR.Common;
using TALTALOR.Common.Logging;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows;

namespace TALTALOR.Common.Base
{
    public static class ImageHandle
    {
        private static PixelFormat[] indexedPixelFormats =
        {
            PixelFormat.Undefined,
            PixelFormat.Undefined,
            PixelFormat.Format16bppArgb1555,
            PixelFormat.Format1bppIndexed,
            PixelFormat.Format4bppIndexed,
            PixelFormat.Format8bppIndexed
        };
        private static string Name = "ImageHandle";

        /// <summary>
        /// 绘制椭圆
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="x1"></param>
        /// <param name="x2"></param>
        /// <param name="y1"></param>
        /// <param name="y2"></param>
        public static void DrawEllipseToImage(ref Bitmap bmp, double x1, double x2, double y1, double y2)
        {
            // Arguments come as x1, x2, y1, y2, not as two points. The ellipse fills the box with
            // corner (x1, y1), width x2 - x1 and height y2 - y1, drawn with a red 3-pixel pen.
            // Graphics.FromImage throws on indexed pixel formats, so bmp must not be one.
            using (Pen p = new Pen(System.Drawing.Color.Red, 3))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.DrawEllipse(p, (float)x1, (float)y1, (float)(x2 - x1), (float)(y2 - y1));
            }
        }

        /// <summary>
        /// 绘制直线
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="x1"></param>
        /// <param name="x2"></param>
        /// <param name="y1"></param>
        /// <param name="y2"></param>
        public static void DrawLineToImage(ref Bitmap bmp, double x1, double x2, double y1, double y2)
        {
            // Draws one black 2-pixel line from (x1, y1) to (x2, y2), taking its arguments in the
            // same order as the ellipse helper.
            using (Pen p = new Pen(System.Drawing.Color.Black, 2))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.DrawLine(p, (float)x1, (float)y1, (float)x2, (float)y2);
            }
        }

        /// <summary>
        /// BBR光斑在照片的位置
        /// </summary>
        /// <param name="pixX"></param>
        /// <param name="pixY"></param>
        /// <param name="pixWidth"></param>
        /// <param name="pixHeight"></param>
        /// <param name="bitmap"></param>
        public static void SetLightSpotToImage(double pixX, double pixY, double pixWidth, double pixHeight, ref Bitmap bitmap)
        {
            // The box is centered on (pixX, pixY): a center of 100 with a width of 40 gives left
            // 80 and right 120.
            double pixXLeft = pixX - pixWidth / 2;
            double pixXRight = pixX + pixWidth / 2;
            double pixYTop = pixY - pixHeight / 2;
            double pixYBottom = pixY + pixHeight / 2;
            // Returns without drawing when the left or top edge is negative or past the bitmap, or
            // the right or bottom edge is past the width or height.
            if (pixXLeft > bitmap.Width || pixXLeft < 0)
            {
                return;
            }
            if (pixXRight > bitmap.Width || pixXLeft < 0)
            {
                return;
            }
            if (pixYTop > bitmap.Height || pixYTop < 0)
            {
                return;
            }
            if (pixYBottom > bitmap.Height || pixXLeft < 0)
            {
                return;
            }

            ImageHandle.DrawEllipseToImage(ref bitmap, pixXLeft, pixXRight, pixYTop, pixYBottom);
            // The cross lines stop 8 pixels inside the box: with left 80 and right 120 the
            // horizontal line runs from 88 to 112 at the vertical center.
            double x1 = pixXLeft + 8;
            double x2 = pixXRight - 8;
            double y1 = (pixYTop + pixYBottom) / 2;
            double y2 = (pixYTop + pixYBottom) / 2;
            ImageHandle.DrawLineToImage(ref bitmap, x1, x2, y1, y2);
            x1 = (pixXLeft + pixXRight) / 2;
            x2 = (pixXLeft + pixXRight) / 2;
            y1 = pixYTop + 8;
            y2 = pixYBottom - 8;
            ImageHandle.DrawLineToImage(ref bitmap, x1, x2, y1, y2);
        }

        /// <summary>
        /// 设置光斑的位置 Bitmap
        /// </summary>
        public static void AddLightSpot(ref Bitmap bitmap)
        {
            CCDInfo CCD = new CCDInfo();
            // Takes unit A's CCD when A is selected and unit B's for any other selection, without
            // checking that the unit exists.
            if (Global.MetroUnitUseNow == MetroUnitType.MetroUnitA)
            {
                CCD = Global.ComponentsConfig.MetroUnitA.CCD;
            }
            else
            {
                CCD = Global.ComponentsConfig.MetroUnitB.CCD;
            }
            double lightSpotCentX = CCD.LightSpotX;
            double lightSpotCentY = CCD.LightSpotY;
            double lightSpotWid = CCD.LightSpotWidth;
            double lightSpotHeight = CCD.LightSpotHeight;
            double cameraMult = CCD.Magnification;
            double cameraPixSize = CCD.PixelSize;
            double lightSpotPixWid = 0;
            double lightSpotPixHigh = 0;
            // Divides the spot width and height by 1000, then MathLib.DistmmToPix turns them into
            // pixel sizes using the camera pixel size and magnification. The results come back
            // through ref.
            MathLib.DistmmToPix((lightSpotWid / 1000), cameraPixSize, cameraMult, 1, ref lightSpotPixWid);
            MathLib.DistmmToPix((lightSpotHeight / 1000), cameraPixSize, cameraMult, 1, ref lightSpotPixHigh);
            ImageHandle.SetLightSpotToImage(lightSpotCentX, lightSpotCentY, lightSpotPixWid, lightSpotPixHigh, ref bitmap);
        }

        /// <summary>
        /// 单独线程save Img 将byte[]转换成Bitmap 无需等待直接下一步动作(tm.save())
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="ImgData"></param>
        /// <param name="ImgWidth"></param>
        /// <param name="ImgHeight"></param>
        /// <param name="IsTemplate"></param>
        /// <returns></returns>
        private static bool SaveImgAsync(string fileName, string recipeName, byte[] imgData, int imgWidth, int imgHeight, bool isTemplate)
        {
            Bitmap bmp = null;
            IntPtr addr = IntPtr.Zero;
            try
            {
                Log.WriteIfEnabled(LogCategory.Image, Name, "Save Img Name = " + fileName + " ");
                string date = System.DateTime.Now.ToString("yyyyMMdd");
                // Lot and wafer IDs are read from DVMap when the save runs, not when SaveImg was
                // called. A missing entry throws, and the failed save is only logged.
                string LotID = (string)Global.DVMap["LotID"].Value;
                string waferID = (string)Global.DVMap["WaferID"].Value;
                string path = PathHandler.GetImagePath(recipeName, LotID, waferID, fileName);
                MathLib.ByteToBitMap(imgData, imgWidth, imgHeight, ref bmp, ref addr);
                //光斑
                if (ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.GetParameterValue("ECS.Alignment.AddLightSpotToImage", false) && !isTemplate)
                {
                    // Reached only when the configuration parameter
                    // ECS.Alignment.AddLightSpotToImage is true (default false) and the image is
                    // not a template; the drawing follows MathLib.Bit8To32.
                    MathLib.Bit8To32(ref bmp);
                    AddLightSpot(ref bmp);
                }
                // Writes the image as PNG whatever extension fileName has. Failures are logged and
                // swallowed, and the method returns true in every case.
                bmp.Save(path, ImageFormat.Png);
            }
            catch (Exception ex)
            {
                Log.WriteIfEnabled(LogCategory.Image, Name, "Save Img Failed, Ignore! " + ex.Message);
            }
            finally
            {
                // Saved or not, the bitmap is disposed. addr is the unmanaged pixel buffer behind
                // bmp; it is freed only after the bitmap is disposed, so the bitmap never reads
                // freed memory.
                if (bmp != null) bmp.Dispose();
                Marshal.FreeHGlobal(addr);
            }
            
            return true;
        }

        /// <summary>
        /// 保存图片
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="recipeName"></param>
        /// <param name="imgData"></param>
        /// <param name="imgWidth"></param>
        /// <param name="imgHeight"></param>
        /// <param name="isTemplate"></param>
        public static void SaveImg(string fileName, string recipeName, byte[] imgData, int imgWidth, int imgHeight, bool isTemplate)
        {
            // Starts SaveImgAsync on a thread-pool thread through the delegate's BeginInvoke and
            // returns at once, with no callback or EndInvoke, so the caller learns nothing of the
            // result. imgData is read later on that thread, so the caller must not change the
            // array afterwards. Delegate BeginInvoke is supported only on .NET Framework.
            Func<string, string, byte[], int, int, bool, bool> func = SaveImgAsync;
            func.BeginInvoke(fileName, recipeName, imgData, imgWidth, imgHeight, isTemplate, null, null);
        }

        /// <summary>
        /// Checks linearly whether the format equals any entry of indexedPixelFormats.
        /// </summary>
        private static bool IsPixelFormatIndexed(PixelFormat imgPixelFormat)
        {
            foreach (PixelFormat pf in indexedPixelFormats)
            {
                if (pf.Equals(imgPixelFormat))
                    return true;
            }

            return false;
        }

        private static void handle()
        {
        }
    }
}
