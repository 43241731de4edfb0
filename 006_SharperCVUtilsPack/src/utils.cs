using System;

namespace SharperCV.UtilsPack
{
    public class Utils
    {
        public static CvImage fromBitmap(System.Drawing.Bitmap bm)
        {
            // A fixed file name means concurrent calls share one path.
            string tempfile = System.Environment.GetEnvironmentVariable("TEMP") + "\\managedCV.bmp";
            bm.Save(tempfile, System.Drawing.Imaging.ImageFormat.Bmp);
            CvImage i = new CvImage(tempfile, SharperCV.CVLoadImageType.CV_LOAD_IMAGE_UNCHANGED);
            System.IO.File.Delete(tempfile);
            return i;
        }
        public static System.Drawing.Bitmap ToBitmap(CvImage img)
        {
         
            // The bitmap wraps the image's pixel memory without copying, so the image must outlive
            // it; stride width*3 assumes three-byte pixels with no row padding, e.g. width 10
            // gives 30 bytes.
            System.Drawing.Bitmap bit = new System.Drawing.Bitmap(
                img.Size.width, img.Size.height,
                img.Size.width * 3, System.Drawing.Imaging.PixelFormat.Format24bppRgb,
                img.getPixelAddr(0, 0, 0));
            return bit;
        }
    }
}
