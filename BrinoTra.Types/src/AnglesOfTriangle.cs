namespace BrinoTra.Types
{
    /// <summary>
    /// Holds the value of each angle of a triangle.
    /// </summary>
   public class AnglesOfTriangle
    {
        /// <summary>
        /// The field names give the two sides that form each angle. For example, angleCA_BC lies
        /// between sides CA and BC, which is the angle at vertex C.
        /// </summary>
        public double angleCA_BC;
        public double angleAB_CA;
        public double angleAB_BC;

        /// <summary>
        /// Parametrized Constructor for AnglesOfTriangle.
        /// </summary>
        /// <param name="angleCA_BC"></param>
        /// <param name="angleAB_CA"></param>
        /// <param name="angleAB_BC"></param>
        public AnglesOfTriangle(double angleCA_BC, double angleAB_CA, double angleAB_BC)
        {
            // The values are stored as given. Their units are not checked, and neither is whether
            // they sum to a full triangle.
            this.angleCA_BC = angleCA_BC;
            this.angleAB_CA = angleAB_CA;
            this.angleAB_BC = angleAB_BC;
        }
    }
}
