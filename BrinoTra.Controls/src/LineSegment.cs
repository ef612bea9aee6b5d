/*
 * Pairs two corner points with an index and a distance; equality and hashing look only at the two
 * nodes, compared by reference, so PointIndex and Distance do not affect matching.
 */
namespace BrinoTra.Controls
{
    public class LineSegment
    {
        public LineSegment(CornerPoint node1, CornerPoint node2, int pointIndex, double distance)
        {
            Node1 = node1;
            Node2 = node2;
            PointIndex = pointIndex;
            Distance = distance;
        }

        public CornerPoint Node1 { get; set; }

        public CornerPoint Node2 { get; set; }

        public int PointIndex { get; set; }

        public double Distance { get; set; }

        public override bool Equals(object obj)
        {
            LineSegment other = obj as LineSegment;
            if (other == null)
            {
                return false;
            }

            // Node order matters: A to B does not equal B to A, although XOR gives both the same
            // hash.
            return other.Node1 == Node1 &&
                other.Node2 == Node2;
        }

        public override int GetHashCode()
        {
            return Node1.GetHashCode()
                ^ Node2.GetHashCode();
        }
    }
}
