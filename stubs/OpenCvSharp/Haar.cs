// Stands in for OpenCvSharp 2.x (not served here): a Haar cascade read from the old haartraining
// XML format and Cv.CreateMemStorage / Cv.HaarDetectObjects, evaluated in managed code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace OpenCvSharp
{
    /// <summary>
    /// Cascade of boosted stages; each stage sums its trees' leaf values and passes when the sum
    /// reaches the stage threshold. Tree nodes test one upright Haar-like feature (weighted rect
    /// sums, normalised by window area and standard deviation) against the node threshold: below
    /// goes left. Tilted (45-degree) features are not supported.
    /// </summary>
    public class CvHaarClassifierCascade
    {
        private sealed class Node
        {
            public int[] Rects;            // x, y, w, h per rect in the base window
            public double[] Weights;
            public double Threshold;
            public int Left, Right;        // child node index, or -1 for a leaf value
            public double LeftVal, RightVal;
        }

        private sealed class Stage
        {
            public Node[][] Trees;
            public double Threshold;
        }

        private int _winW, _winH;
        private Stage[] _stages;

        private CvHaarClassifierCascade() { }

        /// <summary>Loads an old-format cascade (opencv_storage / type_id "opencv-haar-classifier").</summary>
        public static CvHaarClassifierCascade FromFile(string fileName)
        {
            XElement root = XDocument.Load(fileName).Root.Elements().First();
            int[] size = Numbers(root.Element("size")).Select(v => (int)v).ToArray();
            var cascade = new CvHaarClassifierCascade { _winW = size[0], _winH = size[1] };
            cascade._stages = root.Element("stages").Elements("_").Select(st => new Stage
            {
                Threshold = Number(st.Element("stage_threshold")),
                Trees = st.Element("trees").Elements("_").Select(tree => tree.Elements("_").Select(ParseNode).ToArray()).ToArray()
            }).ToArray();
            if (cascade._stages.Length == 0) throw new FormatException("No stages in cascade " + fileName);
            return cascade;
        }

        private static Node ParseNode(XElement n)
        {
            XElement feature = n.Element("feature");
            if ((int)Number(feature.Element("tilted")) != 0)
                throw new NotSupportedException("Tilted Haar features are not supported by this stand-in.");
            double[][] rects = feature.Element("rects").Elements("_").Select(r => Numbers(r).ToArray()).ToArray();
            return new Node
            {
                Rects = rects.SelectMany(r => new[] { (int)r[0], (int)r[1], (int)r[2], (int)r[3] }).ToArray(),
                Weights = rects.Select(r => r[4]).ToArray(),
                Threshold = Number(n.Element("threshold")),
                Left = n.Element("left_node") != null ? (int)Number(n.Element("left_node")) : -1,
                Right = n.Element("right_node") != null ? (int)Number(n.Element("right_node")) : -1,
                LeftVal = n.Element("left_val") != null ? Number(n.Element("left_val")) : 0,
                RightVal = n.Element("right_val") != null ? Number(n.Element("right_val")) : 0,
            };
        }

        private static IEnumerable<double> Numbers(XElement e)
        {
            return e.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        private static double Number(XElement e) { return Numbers(e).Single(); }

        /// <summary>
        /// Raw hits: every window position (step max(2, round(scale)) pixels) at every scale
        /// 1, f, f^2, ... whose window fits the image and is at least minSize, that passes all stages.
        /// </summary>
        internal List<CvRect> Detect(byte[] gray, int w, int h, double scaleFactor, CvSize minSize)
        {
            // Integral images with a zero first row and column: I(x, y) = sum over [0, x) x [0, y).
            int iw = w + 1;
            var sum = new long[iw * (h + 1)];
            var sqsum = new long[iw * (h + 1)];
            for (int y = 0; y < h; y++)
            {
                long rs = 0, rq = 0;
                for (int x = 0; x < w; x++)
                {
                    int p = gray[y * w + x];
                    rs += p;
                    rq += p * p;
                    sum[(y + 1) * iw + x + 1] = sum[y * iw + x + 1] + rs;
                    sqsum[(y + 1) * iw + x + 1] = sqsum[y * iw + x + 1] + rq;
                }
            }

            var hits = new List<CvRect>();
            double baseArea = _winW * _winH;
            for (double scale = 1; ; scale *= scaleFactor)
            {
                int ww = (int)Math.Round(_winW * scale), wh = (int)Math.Round(_winH * scale);
                if (ww > w || wh > h) break;
                if (ww < minSize.Width || wh < minSize.Height) continue;

                // Rects scaled into the window as (offset of top-left corner, width, height) and a
                // coefficient weight * baseRectArea / scaledRectArea, so the feature equals the
                // base-window weighted sum of rect means times base area.
                var scaled = _stages.Select(st => st.Trees.Select(t => t.Select(node =>
                {
                    int k = node.Weights.Length;
                    var r = new int[k * 3];
                    var c = new double[k];
                    for (int i = 0; i < k; i++)
                    {
                        int rx = (int)Math.Round(node.Rects[4 * i] * scale), ry = (int)Math.Round(node.Rects[4 * i + 1] * scale);
                        int rw = Math.Max(1, (int)Math.Round(node.Rects[4 * i + 2] * scale));
                        int rh = Math.Max(1, (int)Math.Round(node.Rects[4 * i + 3] * scale));
                        rw = Math.Min(rw, ww - rx);
                        rh = Math.Min(rh, wh - ry);
                        r[3 * i] = ry * iw + rx;
                        r[3 * i + 1] = rw;
                        r[3 * i + 2] = rh;
                        c[i] = node.Weights[i] * node.Rects[4 * i + 2] * node.Rects[4 * i + 3] / ((double)rw * rh);
                    }
                    return (r, c);
                }).ToArray()).ToArray()).ToArray();

                int step = Math.Max(2, (int)Math.Round(scale));
                double n = (double)ww * wh;
                for (int y = 0; y + wh <= h; y += step)
                {
                    for (int x = 0; x + ww <= w; x += step)
                    {
                        int o = y * iw + x;
                        double mean = RectSum(sum, o, ww, wh, iw) / n;
                        double var = RectSum(sqsum, o, ww, wh, iw) / n - mean * mean;
                        double norm = baseArea * (var > 0 ? Math.Sqrt(var) : 1);
                        if (Passes(sum, iw, o, norm, scaled))
                            hits.Add(new CvRect(x, y, ww, wh));
                    }
                }
            }
            return hits;
        }

        private bool Passes(long[] sum, int iw, int o, double norm, (int[] r, double[] c)[][][] scaled)
        {
            for (int s = 0; s < _stages.Length; s++)
            {
                Stage stage = _stages[s];
                double total = 0;
                for (int t = 0; t < stage.Trees.Length; t++)
                {
                    int idx = 0;
                    while (true)
                    {
                        Node node = stage.Trees[t][idx];
                        var (r, c) = scaled[s][t][idx];
                        double f = 0;
                        for (int i = 0; i < c.Length; i++)
                            f += c[i] * RectSum(sum, o + r[3 * i], r[3 * i + 1], r[3 * i + 2], iw);
                        bool left = f < node.Threshold * norm;
                        int next = left ? node.Left : node.Right;
                        if (next < 0)
                        {
                            total += left ? node.LeftVal : node.RightVal;
                            break;
                        }
                        idx = next;
                    }
                }
                if (total < stage.Threshold) return false;
            }
            return true;
        }

        private static long RectSum(long[] ii, int o, int w, int h, int iw)
        {
            return ii[o] - ii[o + w] - ii[o + h * iw] + ii[o + h * iw + w];
        }

        /// <summary>
        /// Clusters hits whose corresponding edges lie within 20% of their mean size of each other;
        /// clusters of more than minNeighbors hits are returned as their average rectangle
        /// (minNeighbors 0 returns the raw hits).
        /// </summary>
        internal static List<CvRect> Group(List<CvRect> hits, int minNeighbors)
        {
            if (minNeighbors <= 0) return hits;
            hits = hits.OrderBy(r => r.X).ToList();
            var parent = Enumerable.Range(0, hits.Count).ToArray();
            Func<int, int> find = i =>
            {
                while (parent[i] != i) i = parent[i] = parent[parent[i]];
                return i;
            };
            for (int i = 0; i < hits.Count; i++)
                for (int j = i + 1; j < hits.Count; j++)
                {
                    CvRect a = hits[i], b = hits[j];
                    double delta = 0.2 * (Math.Min(a.Width, b.Width) + Math.Min(a.Height, b.Height)) / 2;
                    if (b.X - a.X > 0.2 * (a.Width + a.Height) / 2) break; // sorted by X: no later b is close
                    if (Math.Abs(a.X - b.X) <= delta && Math.Abs(a.Y - b.Y) <= delta &&
                        Math.Abs(a.Right - b.Right) <= delta && Math.Abs(a.Bottom - b.Bottom) <= delta)
                        parent[find(i)] = find(j);
                }
            return Enumerable.Range(0, hits.Count).GroupBy(find)
                .Where(g => g.Count() > minNeighbors)
                .Select(g => new CvRect(
                    (int)Math.Round(g.Average(i => hits[i].X)), (int)Math.Round(g.Average(i => hits[i].Y)),
                    (int)Math.Round(g.Average(i => hits[i].Width)), (int)Math.Round(g.Average(i => hits[i].Height))))
                .ToList();
        }
    }

    public static partial class Cv
    {
        public static CvMemStorage CreateMemStorage(int blockSize) { return new CvMemStorage(); }

        /// <summary>
        /// Runs the cascade over the image's ROI (3-channel BGR is converted to gray first) and
        /// returns grouped detections in ROI coordinates.
        /// </summary>
        public static CvSeq<CvAvgComp> HaarDetectObjects(IplImage image, CvHaarClassifierCascade cascade, CvMemStorage storage,
            double scaleFactor, int minNeighbors, HaarDetectionType flags, CvSize minSize)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            if (cascade == null) throw new ArgumentNullException(nameof(cascade));
            if (scaleFactor <= 1) throw new ArgumentOutOfRangeException(nameof(scaleFactor), "Scale factor must be greater than 1.");

            CvRect roi = image.Region;
            var gray = new byte[roi.Width * roi.Height];
            for (int y = 0; y < roi.Height; y++)
            {
                int o = image.Offset(y, 0);
                for (int x = 0; x < roi.Width; x++)
                    gray[y * roi.Width + x] = image.NChannels == 1 ? image.Data[o + x]
                        : Gray(image.Data[o + 3 * x], image.Data[o + 3 * x + 1], image.Data[o + 3 * x + 2]);
            }

            List<CvRect> hits = CvHaarClassifierCascade.Group(cascade.Detect(gray, roi.Width, roi.Height, scaleFactor, minSize), minNeighbors);
            return new CvSeq<CvAvgComp>(hits.Select(r => new CvAvgComp { Rect = r }).ToArray());
        }
    }
}
