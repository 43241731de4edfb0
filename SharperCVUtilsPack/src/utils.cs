/*
 * Converts images between System.Drawing bitmaps and CvImage. fromBitmap goes through a BMP file
 * in the TEMP directory: it saves, loads and deletes it. ToBitmap copies pixel rows through one
 * reused buffer into a new 24-bit bitmap.
 */
using System;
using System.Runtime.InteropServices;

namespace SharperCV.UtilsPack
{
    public class Utils
    {
        public static CvImage fromBitmap(System.Drawing.Bitmap bm)
        {
            // The path is the TEMP variable plus a fixed file name.
            string tempfile = System.Environment.GetEnvironmentVariable("TEMP") + "\\managedCV.bmp";
            bm.Save(tempfile, System.Drawing.Imaging.ImageFormat.Bmp);
            CvImage i = new CvImage(tempfile, SharperCV.CVLoadImageType.CV_LOAD_IMAGE_UNCHANGED);
            System.IO.File.Delete(tempfile);
            return i;
        }
        public static System.Drawing.Bitmap ToBitmap(CvImage img)
        {
         
            // The pixels are copied row by row into a bitmap of its own (libgdiplus cannot wrap
            // three-byte pixels in place); each row is width*3 bytes, e.g. width 10 gives 30.
            System.Drawing.Bitmap bit = new System.Drawing.Bitmap(
                img.Size.width, img.Size.height,
                System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            System.Drawing.Imaging.BitmapData data = bit.LockBits(
                new System.Drawing.Rectangle(0, 0, img.Size.width, img.Size.height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly, bit.PixelFormat);
            byte[] row = new byte[img.Size.width * 3];
            for (int y = 0; y < img.Size.height; y++)
            {
                // Reads width*3 bytes starting at pixel (0, y), channel 0, of the source image.
                Marshal.Copy(img.getPixelAddr(0, y, 0), row, 0, row.Length);
                // Bitmap rows are padded to a multiple of four bytes, so offsets use Stride rather
                // than the row length: width 10 gives 30 bytes but a stride of 32.
                Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
            }
            // Unlocking commits the written pixels before the bitmap is returned.
            bit.UnlockBits(data);
            return bit;
        }
    }
}
