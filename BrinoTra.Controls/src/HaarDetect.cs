/*
 * Finds markers in a picture by running every OpenCV Haar cascade XML file found under a folder of
 * the machine-wide application data directory. LevelDetect searches the centre cell of a
 * three-by-three grid, and CompassDetect searches the middle third of the lower half with a larger
 * minimum size. If the folder is missing, both log an error and return an empty list.
 * DoMultipleHaarDetects copies the search region into its own image and runs the cascades in turn,
 * retrying each once at a finer scale step. It stops at the first pass that finds anything and
 * returns those hits in full-image coordinates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrinoTra.Types;
using OpenCvSharp;

namespace BrinoTra.Controls
{
    public static class HaarDetect
    {
        /// <summary>
        /// Detects level markers in the given IplImage.
        /// </summary>
        /// <param name="original">The image to locate markers in.</param>
        /// <returns>List of CvRect, where a CvRect represents the location of a found marker in the image in
        /// terms of the original.</returns>
        public static List<CvRect> LevelDetect(IplImage original)
        {
            string xmlDirectory = GeneralHelpers.GetMachineWideAppDataDirectory();
            List<CvRect> retVal = new List<CvRect>();

            xmlDirectory = Path.Combine(xmlDirectory, @"LevelCascades");
            if (Directory.Exists(xmlDirectory))
            {
                System.IO.DirectoryInfo di = new DirectoryInfo(xmlDirectory);
                // Subfolders are searched too, and the cascades run in the order GetFiles returns
                // them, so an earlier file that finds a hit stops the rest from running.
                List<string> allCascadeFiles = di.GetFiles("*.xml", System.IO.SearchOption.AllDirectories).Select(@file => @file.FullName).ToList();

                // For a 900x600 image this is (300, 200, 300, 200), the centre cell of a
                // three-by-three grid.
                CvRect subRect = new CvRect(original.Width / 3, original.Height / 3
                    , original.Width / 3, original.Height / 3);
                // Level markers may be as small as 5x5 pixels.
                CvSize minimumSize = new CvSize(5, 5);

                retVal = DoMultipleHaarDetects(original, subRect, allCascadeFiles, minimumSize);
            }
            else
            {
                Logger.LogError("[HaarDetect::LevelDetect] Directory does not exist: " + xmlDirectory);
            }

            return retVal;
        }

        public static List<CvRect> CompassDetect(IplImage original)
        {
            string xmlDirectory = GeneralHelpers.GetMachineWideAppDataDirectory();
            List<CvRect> retVal = new List<CvRect>();

            xmlDirectory = Path.Combine(xmlDirectory, @"CompassCascades");
            if (Directory.Exists(xmlDirectory))
            {
                DirectoryInfo di = new DirectoryInfo(xmlDirectory);
                List<string> allCascadeFiles = di.GetFiles("*.xml", System.IO.SearchOption.AllDirectories).Select(@file => @file.FullName).ToList();

                // For a 900x600 image this is (300, 300, 300, 300): the middle third across and
                // the lower half down.
                CvRect subRect = new CvRect(
                    original.Width / 3, 
                    original.Height / 2,
                    original.Width / 3, 
                    original.Height / 2);

                // The minimum detection size grows with the image, e.g. a 900-wide image needs
                // hits of at least 150x150.
                int subDimension = original.Width / 6;
                CvSize minimumSize = new CvSize(subDimension, subDimension);

                retVal = DoMultipleHaarDetects(original, subRect, allCascadeFiles, minimumSize);
            }
            else
            {
                Logger.LogError("[HaarDetect::CompassDetect] Directory does not exist: " + xmlDirectory);
            }

            return retVal;
        }

        private static List<CvRect> DoMultipleHaarDetects(
            IplImage original, 
            CvRect subRect, 
            List<string> cascadeFiles, 
            CvSize minimumSize)
        {
            List<CvRect> retVal = new List<CvRect>();

            // With the region of interest set, Copy reads only the search area; the ROI is reset
            // right after so the caller's image is left whole.
            Cv.SetImageROI(original, subRect);

            // The copy is 8-bit three-channel, and OpenCV's Copy needs source and destination of
            // the same type, so the original must match.
            using (IplImage srcOriginal = Cv.CreateImage(
                new CvSize(subRect.Width, subRect.Height),
                BitDepth.U8, 3))
            {
                // Copy 
                Cv.Copy(original, srcOriginal);

                // Reset roi
                Cv.ResetImageROI(original);

                // Do Haar
                foreach (string file in cascadeFiles)
                {
                    CvHaarClassifierCascade cascade = CvHaarClassifierCascade.FromFile(file);
                    // The first pass uses a scale step of 1.1 with one required neighbour.
                    double scaleFactor = 1.1;
                    // Fallback scale steps to try after a pass finds nothing; only 1.01 is queued,
                    // so each cascade gets at most two passes, at 1.1 and then at 1.01.
                    Queue<double> stepQueue = new Queue<double>();
                    stepQueue.Enqueue(1.01);

                    using (CvMemStorage storage = Cv.CreateMemStorage(0))
                    {
                        // A scaleFactor of 0 is the signal that this cascade is finished.
                        while (scaleFactor > 0)
                        {
                            storage.Clear();
                            CvSeq<CvAvgComp> faces = Cv.HaarDetectObjects(srcOriginal, cascade, storage, 
                                scaleFactor, 1, HaarDetectionType.Zero, minimumSize);

                            // A null sequence pointer is treated as zero hits.
                            for (int i = 0; i < ((faces.Ptr != IntPtr.Zero) ? faces.Total : 0); i++)
                            {
                                CvRect r = faces[i].Value.Rect;
                                // Hits are relative to the copied sub-image, so the sub-rectangle
                                // origin is added back, e.g. subRect.X 300 plus hit X 20 gives
                                // 320.
                                int x = subRect.X + r.X;
                                int y = subRect.Y + r.Y;
                                CvRect recettangle = new CvRect(x, y, r.Width, r.Height);
                                retVal.Add(recettangle);
                            }

                            // retVal is still empty whenever this is reached without returning, so
                            // the hits returned all come from a single pass of a single cascade.
                            if (retVal.Count > 0) // Found the marker
                            {
                                return retVal;
                            }

                            // Couldn't find the marker, so adjust the parameters and retry.  Pop the queue until 
                            // it's exhausted or until we reach a value less than scaleFactor, and set scaleFactor
                            // to the popped value.

                            if (stepQueue.Count == 0) // searched to conclusion.
                            {
                                scaleFactor = 0;
                                continue;
                            }

                            // Discards queued steps that are not smaller than the current one, so
                            // scale steps only decrease; 1.01 is kept after 1.1 and then used.
                            while (stepQueue.Count > 0 &&
                                (stepQueue.Peek() >= scaleFactor))
                            {
                                stepQueue.Dequeue();
                            }

                            if (stepQueue.Count == 0) // in the event we made no sets...
                            {
                                scaleFactor = 0;
                            }
                            else
                            {
                                scaleFactor = stepQueue.Dequeue();
                            }
                        }
                    }
                }
            }

            // Reached only when no cascade found anything, so the list is empty.
            return retVal;
        }
    }
}
