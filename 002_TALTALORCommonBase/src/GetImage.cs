/*
 * Turns image files, GDI+ bitmaps and raw byte arrays into WPF BitmapImage objects, and exports a
 * file as Base64. Each WPF conversion decodes fully from an in-memory stream during EndInit
 * (OnLoad caching), so the stream can be disposed at once. It then freezes the result so it can be
 * used from other threads.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;
using System;
using System.Drawing;

namespace TALTALOR.Common.Base
{
    public class GetImage
    {
        /// <summary>
        /// 从文件获取Image
        /// </summary>
        /// <param name="imagePath"></param>
        /// <returns></returns>
        public static BitmapImage GetImageSource(string imagePath)
        {
            BitmapImage imageSource = new BitmapImage();
            // A missing file yields an empty BitmapImage that was never initialized or frozen. The
            // file is read into memory first, so the image does not keep the file open.
            if (File.Exists(imagePath))
            {
                imageSource.BeginInit();
                imageSource.CacheOption = BitmapCacheOption.OnLoad;
                using (var fs = new MemoryStream(File.ReadAllBytes(imagePath)))
                {
                    imageSource.StreamSource = fs;
                    imageSource.EndInit();
                    imageSource.Freeze();
                }
            }

            return imageSource;
        }
        /// <summary>
        /// Bitmap转为BitmapImage
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static BitmapImage BitmapToBitmapImage(Bitmap bitmap)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);
                // Save leaves the stream position at the end, so it must be rewound before the
                // decoder reads.
                memory.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = memory;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }
              
        public static BitmapImage ByteArrayToBitmapImage(byte[] data)
        {
            // Null or empty input returns null rather than an image. PreservePixelFormat keeps the
            // stored pixel format instead of letting the decoder convert it.
            if (data == null || data.Length == 0)
                return null;
            var image = new BitmapImage();
            using (var mem = new MemoryStream(data))
            {
                mem.Position = 0;
                image.BeginInit();
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = null;
                image.StreamSource = mem;
                image.EndInit();
            }
            // Freezing after the stream is disposed works because OnLoad already decoded all
            // pixels inside EndInit.
            image.Freeze();
            return image;
        }

        /// <summary>
        /// Unlike the static conversions this is an instance method, so callers need a GetImage
        /// object.
        /// </summary>
        public string GetBase64FromImage(string imagefile)
        {
            string strbaser64 = "";
            try
            {
                // Re-encodes the file as BMP before Base64, so the output is a BMP whatever the
                // source format; any failure becomes a generic exception. The bitmap is disposed,
                // releasing the file, once it is saved.
                MemoryStream ms = new MemoryStream();
                using (Bitmap bmp = new Bitmap(imagefile))
                {
                    bmp.Save(ms, ImageFormat.Bmp);
                }
                Byte[] arr = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(arr, 0, (int)ms.Length);
                ms.Close();
                strbaser64 = Convert.ToBase64String(arr);
            }
            catch (Exception)
            {
                throw new Exception("Something wrong during convert!");
            }
            return strbaser64;
        }

    }
}
