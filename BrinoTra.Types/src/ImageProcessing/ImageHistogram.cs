namespace BrinoTra.Types.ImageProcessing
{
    /// <summary>
    /// Represents the pixel color histogram of an image.
    /// </summary>
    public static class ImageHistogram
    {
        /// <summary>
        /// Calculates the average index for the image when represented in
        /// black and white
        /// </summary>
        /// <param name="image"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public static int AverageIndex(byte[] image, int height, int width)
        {
            // Returns the median gray level: the first level where the running count reaches half
            // the pixels. Example: levels 10, 10, 200, 200 give 10.
            long[]  hist = new long[256];
            float[] fprob = new float[256];
            float maxprob;
            long totalPixels = height * width;
            long currentPixels;
            int averageIndex;

            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    int grayIndex = image[row*width + col];
                    hist[grayIndex]++;
                }
            }

            /* Compute probability of each intensity level */
            maxprob = 0.0f;
            currentPixels = 0;
            averageIndex = -1;
            for (int count = 0; count < 256; count++)
            {
                fprob[count] = (float)hist[count] / (float)totalPixels;
                // Half is integer division, e.g. 2 for 5 pixels. With fewer than two pixels the
                // condition never holds and -1 is returned.
                if ((currentPixels < totalPixels/2) && ((currentPixels + hist[count]) >= totalPixels/2))
                {
                    averageIndex = count;
                }
                currentPixels += hist[count];
                if (fprob[count] > maxprob) maxprob = fprob[count];
            }

            return averageIndex;
        }
    }
}
