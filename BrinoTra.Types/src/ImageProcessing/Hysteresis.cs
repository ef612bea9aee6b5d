/*
 * Performs the thinning and thresholding stages of Canny edge detection over flat row-major
 * arrays. non_max_supp reads a gradient magnitude and its x and y parts, and marks pixels that
 * peak along their gradient as POSSIBLE_EDGE. apply_hysteresis takes that map as nms, derives a
 * high and low threshold from the magnitude histogram, and grows edges out from strong pixels
 * through follow_edges. All arrays share one layout, so one index addresses the same pixel in
 * each, and the final map holds only EDGE and NOEDGE.
 */
namespace BrinoTra.Types.ImageProcessing
{
    public static class Hysteresis
    {
        /// <summary>
        /// Accepted edges are written as 0 and background as 255, so a displayed map shows dark
        /// edges on white.
        /// </summary>
        private const int NOEDGE = 255;
        private const int POSSIBLE_EDGE = 128;
        private const int EDGE = 0;

        public static void follow_edges(int mapidx, byte[] edgemap, int magidx, short[] edgemag, short lowval, int cols)
        {
            int i;
            // These are the eight neighbour offsets, starting to the right and going
            // counter-clockwise. A positive y means the row above, hence the minus in the index
            // below.
            int[] x = {1,1,0,-1,-1,-1,0,1};
            int[] y = {0,1,1, 1, 0,-1,-1,-1};

            /*****************************************************************************
            * FOLLOW_EDGES: Attempt to follow an edge.
            *****************************************************************************/

            for (i = 0; i < 8; i++)
            {
                int tmpmapidx = mapidx - y[i]*cols + x[i];
                int tmpmagidx = magidx - y[i]*cols + x[i];
                // A neighbour joins only if it is still a candidate and its magnitude is strictly
                // above the low threshold.
                if ((edgemap[tmpmapidx] == POSSIBLE_EDGE) && (edgemag[tmpmagidx] > lowval))
                {
                    // Marking the neighbour before recursing stops it being entered again, so each
                    // pixel is followed at most once and the recursion ends. Its depth grows with
                    // the length of a connected chain.
                    edgemap[tmpmapidx] = EDGE;
                    follow_edges(tmpmapidx, edgemap, tmpmagidx, edgemag, lowval, cols);
                }
            }
        }

        /*******************************************************************************
        /* PROCEDURE: apply_hysteresis
        /* PURPOSE: This routine finds edges that are above some high threshold or
        /* are connected to a high pixel by a path of pixels greater than a low
        /* threshold.
        /*******************************************************************************/
        public static void apply_hysteresis(short[] mag, byte[] nms, int rows, int cols,
            float tlow, float thigh, byte[] edge)
        {
            int r, c, pos,numedges,highcount,lowthreshold,highthreshold;
            int[] hist = new int[32768];
            short maximumMagnitude = 0;

            /****************************************************************************
            * Initialize the edge map to possible edges everywhere the non-maximal
            * suppression suggested there could be an edge except for the border. At
            * the border we say there can not be an edge because it makes the
            * follow_edges algorithm more efficient to not worry about tracking an
            * edge off the side of the image.
            ****************************************************************************/
            for (r = 0, pos = 0; r < rows; r++)
            {
                for (c = 0; c < cols; c++,pos++)
                {
                    // Only candidates from non-maximum suppression stay POSSIBLE_EDGE. Every other
                    // value, including the 0 that non_max_supp writes on its border, becomes
                    // NOEDGE.
                    if (nms[pos] == POSSIBLE_EDGE) edge[pos] = POSSIBLE_EDGE;
                    else edge[pos] = NOEDGE;
                }
            }

            // The first and last columns, then the top and bottom rows, are forced to NOEDGE.
            // Border pixels are therefore never seeds or followed, which keeps follow_edges'
            // neighbour indices inside the array.
            for (r = 0, pos = 0; r < rows; r++, pos += cols)
            {
                edge[pos] = NOEDGE;
                edge[pos + cols - 1] = NOEDGE;
            }
            pos = (rows - 1) * cols;
            for (c = 0; c < cols;c++, pos++)
            {
                edge[c] = NOEDGE;
                edge[pos] = NOEDGE;
            }

            for (r = 0; r < 32768; r++)
            {
                hist[r] = 0;
            }

            for (r = 0, pos = 0; r < rows; r++)
            {
                for (c = 0; c < cols; c++,pos++)
                {
                    if (edge[pos] == POSSIBLE_EDGE)
                    {
                        // Only remaining candidates are counted, so the thresholds adapt to
                        // candidate magnitudes rather than to the whole image.
                        hist[mag[pos]]++;
                    }
                }
            }

            // Starting at 1 leaves zero-magnitude candidates out of the count, and
            // maximumMagnitude ends as the largest non-empty bucket.
            for (r = 1, numedges = 0; r < 32768; r++)
            {
                if (hist[r] != 0) maximumMagnitude = (short)r;
                numedges += hist[r];
            }

            // highcount is the rounded number of candidates that should lie at or below the high
            // threshold; with 1000 candidates and thigh 0.9 it is 900.
            highcount = (int)(numedges * thigh + 0.5);

            r = 1;
            numedges = hist[1];
            // This walks up the histogram cumulatively. r stops at the first magnitude whose
            // running count reaches highcount, or at maximumMagnitude - 1. If 900 is reached at
            // magnitude 40, the high threshold is 40 and roughly the top tenth become seeds.
            while ((r < (maximumMagnitude - 1)) && (numedges < highcount))
            {
                r++;
                numedges += hist[r];
            }

            highthreshold = r;
            // The low threshold is a rounded fraction of the high one; tlow 0.5 with a high of 40
            // gives 20.
            lowthreshold = (int) (highthreshold*tlow + 0.5);

            for (r = 0, pos = 0; r < rows; r++)
            {
                for (c = 0; c < cols; c++, pos++)
                {
                    // Each strong candidate (magnitude at or above the high threshold) becomes
                    // EDGE and pulls in its connected weaker candidates. Pixels already claimed by
                    // an earlier trace are EDGE and are skipped here.
                    if ((edge[pos] == POSSIBLE_EDGE) && (mag[pos] >= highthreshold))
                    {
                        edge[pos] = EDGE;
                        follow_edges(pos, edge, pos, mag, (short) lowthreshold, cols);
                    }
                }
            }

            /****************************************************************************
            * Set all the remaining possible edges to non-edges.
            ****************************************************************************/
            for (r = 0, pos = 0; r < rows; r++)
            {
                for (c = 0; c < cols; c++,pos++)
                {
                    if (edge[pos] != EDGE) edge[pos] = NOEDGE;                   
                }
            }
        }

        public static void non_max_supp(short[] mag, short[] gradx, short[] grady,
                int nrows, int ncols, byte[] result)
        {
            int rowcount, colcount, count, pos, pointOne, pointTwo, pointFour;
            int magRow, gradxRow, gradyRow, resultRow;
            short z1, z2;
            short gx = 0, gy = 0;

            float mag1, mag2, xPerp = 0, yPerp = 0;

            /****************************************************************************
            * Zero the edges of the result image.
            ****************************************************************************/
            for (colcount = 0, count = 0, pos = ncols * (nrows - 1); colcount < ncols;
                    colcount++, pos++, count++)
            {
                // The top and bottom rows are cleared together: count walks row 0 while pos walks
                // the last row.
                result[count] = result[pos] = 0;
            }

            for (rowcount = 0, pos = 0, count = ncols - 1; rowcount<nrows;
                    rowcount++, pos += ncols, count += ncols)
            {
                result[pos] = result[count] = 0;
            }

            /****************************************
            * Suppress non-maximum points.
            ****************************************/
            for (rowcount = 1, magRow = ncols + 1, gradxRow = ncols + 1, gradyRow = ncols + 1,
                 resultRow = ncols + 1; rowcount < nrows - 2;
                 rowcount++, magRow += ncols, gradxRow += ncols, gradyRow += ncols, resultRow += ncols)
            {
                // The four cursors move in step because mag, gradx, grady and result share one
                // layout, and all start at ncols + 1 (row 1, column 1). Rows stop before nrows - 2
                // and columns before ncols - 2, so neighbour reads at plus or minus ncols and plus
                // or minus 1 stay inside the array.
                for (colcount = 1, pointOne = magRow, pointTwo = gradxRow, pointFour = gradyRow, count = resultRow;
                     colcount < ncols - 2; colcount++, pointOne++, pointTwo++, pointFour++, count++)
                {
                    short m00 = mag[pointOne];
                    if (m00 == 0)
                    {
                        result[count] = (byte)NOEDGE;
                    }
                    else
                    {
                        // xPerp and yPerp are the gradient components divided by the magnitude,
                        // with x negated. The branches below weight neighbour differences by them,
                        // to compare the centre with an interpolated magnitude on each side along
                        // the gradient.
                        xPerp = -(gx = gradx[pointTwo])/((float) m00);
                        yPerp = (gy = grady[pointFour])/((float) m00);
                    }

                    // The signs of gx and gy, and which one is larger, pick one of eight octants.
                    // Each octant names two neighbours on one side (z1, z2) and the mirrored pair
                    // on the other.
                    if (gx >= 0)
                    {
                        if (gy >= 0)
                        {
                            // For example, gx >= gy >= 0 is a mostly horizontal gradient. It
                            // compares the left and upper-left pixels on one side with the right
                            // and lower-right pixels on the other.
                            if (gx >= gy)
                            {
                                z1 = mag[pointOne - 1];
                                z2 = mag[pointOne - ncols - 1];

                                mag1 = (m00 - z1)*xPerp + (z2 - z1)*yPerp;

                                z1 = mag[pointOne + 1];
                                z2 = mag[pointOne + ncols + 1];

                                mag2 = (m00 - z1)*xPerp + (z2 - z1)*yPerp;
                            }
                            else
                            {
                                z1 = mag[pointOne - ncols];
                                z2 = mag[pointOne - ncols - 1];

                                mag1 = (z1 - z2)*xPerp + (z1 - m00)*yPerp;

                                z1 = mag[pointOne + ncols];
                                z2 = mag[pointOne + ncols + 1];

                                mag2 = (z1 - z2)*xPerp + (z1 - m00)*yPerp;
                            }
                        }
                        else
                        {
                            if (gx >= -gy)
                            {
                                z1 = mag[pointOne - 1];
                                z2 = mag[pointOne + ncols - 1];

                                mag1 = (m00 - z1)*xPerp + (z1 - z2)*yPerp;

                                z1 = mag[pointOne + 1];
                                z2 = mag[pointOne - ncols + 1];

                                mag2 = (m00 - z1)*xPerp + (z1 - z2)*yPerp;
                            }
                            else
                            {
                                z1 = mag[pointOne + ncols];
                                z2 = mag[pointOne + ncols - 1];

                                mag1 = (z1 - z2)*xPerp + (m00 - z1)*yPerp;

                                z1 = mag[pointOne - ncols];
                                z2 = mag[pointOne - ncols + 1];

                                mag2 = (z1 - z2)*xPerp + (m00 - z1)*yPerp;
                            }
                        }
                    }
                    else if ((gy = grady[pointFour]) >= 0)
                    {
                        if (-gx >= gy)
                        {
                            z1 = mag[pointOne + 1];
                            z2 = mag[pointOne - ncols + 1];

                            mag1 = (z1 - m00)*xPerp + (z2 - z1)*yPerp;

                            z1 = mag[pointOne - 1];
                            z2 = mag[pointOne + ncols - 1];

                            mag2 = (z1 - m00)*xPerp + (z2 - z1)*yPerp;
                        }
                        else
                        {
                            z1 = mag[pointOne - ncols];
                            z2 = mag[pointOne - ncols + 1];

                            mag1 = (z2 - z1)*xPerp + (z1 - m00)*yPerp;

                            z1 = mag[pointOne + ncols];
                            z2 = mag[pointOne + ncols - 1];

                            mag2 = (z2 - z1)*xPerp + (z1 - m00)*yPerp;
                        }
                    }
                    else
                    {
                        if (-gx > -gy)
                        {
                            z1 = mag[pointOne + 1];
                            z2 = mag[pointOne + ncols + 1];

                            mag1 = (z1 - m00)*xPerp + (z1 - z2)*yPerp;

                            z1 = mag[pointOne - 1];
                            z2 = mag[pointOne - ncols - 1];

                            mag2 = (z1 - m00)*xPerp + (z1 - z2)*yPerp;
                        }
                        else
                        {
                            z1 = mag[pointOne + ncols];
                            z2 = mag[pointOne + ncols + 1];

                            mag1 = (z2 - z1)*xPerp + (m00 - z1)*yPerp;

                            z1 = mag[pointOne - ncols];
                            z2 = mag[pointOne - ncols - 1];

                            mag2 = (z2 - z1)*xPerp + (m00 - z1)*yPerp;
                        }
                    }

                    /* Now determine if the current point is a maximum point */
                    if ((mag1 > 0.0) || (mag2 > 0.0))
                    {
                        result[count] = (byte)NOEDGE;
                    }
                    else
                    {
                        // A tie on the first side still counts as a maximum but a tie on the
                        // second does not, which breaks ties toward one side.
                        if (mag2 == 0.0)
                            result[count] = (byte)NOEDGE;
                        else
                            result[count] = (byte)(POSSIBLE_EDGE);
                    }
                }
            }
        }
    }
}
