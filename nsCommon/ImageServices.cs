/*
 * Shrinks or enlarges images three ways: by a direct scale factor, to fit inside a maximum width
 * and height, or until the encoded size fits a byte budget. The box and byte overloads only
 * compute a factor and call the factor overload, which draws the source into a new 32-bit ARGB
 * bitmap using high-quality settings. Every overload wraps any failure in a plain Exception whose
 * message starts with a fixed prefix followed by the inner message.
 */
using System;
using System.Drawing;

namespace nsCommon
{
    public static class ImageServices
    {
        public static Image ResizeImage(this Image image, double scaleFactor)
        {
            try
            {
                // A zero or negative factor yields null instead of throwing, so callers must check
                // the result.
                if (scaleFactor <= 0) return null;

                int newWidth = (int)(image.Width * scaleFactor);
                int newHeight = (int)(image.Height * scaleFactor);
                // Small factors can truncate a side to zero, for example 100 px times 0.005 gives
                // 0, which also yields null.
                if (newWidth <= 0 || newHeight <= 0) return null;

                Bitmap newImage = new Bitmap(newWidth, newHeight,
                                                System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                // Copying the source DPI keeps the resolution metadata the same as the source's.
                newImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

                using (Graphics graphics = Graphics.FromImage(newImage))
                {
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                    graphics.DrawImage(image, 0, 0, newImage.Width, newImage.Height);

                    return newImage;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri menení veľkosti obrázku\n\n" + ex.Message);
            }
        }

        public static Image ResizeImage(this Image image, int maxWidth, int maxHeight)
        {
            try
            {
                double originalWidth = (double)image.Width;
                double originalHeight = (double)image.Height;
                double imageAspectRatio = originalWidth / originalHeight; //aspect ratio of image
                double boxAspectRatio = maxWidth / (double)maxHeight;
                double scaleFactor = 0;

                // The narrower fit wins: a 400x200 image (ratio 2) in a 300x300 box (ratio 1)
                // takes 300/400 = 0.75, giving 300x150.
                if (boxAspectRatio > imageAspectRatio)
                    scaleFactor = maxHeight / originalHeight;
                else
                    scaleFactor = maxWidth / originalWidth;

                return ResizeImage(image, scaleFactor);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri menení veľkosti obrázku podľa definovaných maximálnych rozmerov\n\n" + ex.Message);
            }
        }

        public static Image ResizeImage(this Image image, int maxBytes)
        {
            try
            {
                int counter = 0;
                Image resizedImage = image;
                int originalLenght = ConvertValue.ToByteArray(image).Length;

                // Pixel count grows with the square of the factor, so for example 400000 bytes
                // against a 100000 budget starts at sqrt(0.25) = 0.5.
                double scaleFactor = Math.Sqrt((double)maxBytes / (double)originalLenght);

                int imageLenght = originalLenght;
                while (imageLenght > maxBytes)
                {
                    // The first pass uses the estimate unchanged, and each later pass lowers it by
                    // another 0.01, always resizing from the original image.
                    double decrement = (double)counter * .01;
                    counter++;

                    double newScaleFactor = scaleFactor - decrement;

                    resizedImage = image.ResizeImage(newScaleFactor);
                    if (resizedImage == null) return resizedImage;
                    imageLenght = ConvertValue.ToByteArray(resizedImage).Length;
                }
                // If the original already fits, the same instance is returned rather than a new
                // bitmap.
                return resizedImage;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri menení veľkosti obrázku podľa definovanej maximálnej veľkosti v bytoch\n\n" + ex.Message);
            }
        }
    }
}
