using System;
using System.Xml.Serialization;

namespace BradaVik.CSITool
{
    /// <summary>
    /// Class to hold data extracted for a single module in the modules.xml file from
    /// the web service required for the CSI calculation.
    /// </summary>
    [Serializable]
    public class CSIDesignData
    {
        /// <summary>
        /// Constructor that sets the web status to 'Stale'.  Creating a new CSIDesignData
        /// implies that the data is faked or needs to be updated through the web.
        /// </summary>
        public CSIDesignData()
        {
            // WebStatus is marked XmlIgnore, so an instance read back from XML comes out of this
            // constructor as Stale, never as Current.
            this.WebStatus = WebStatus.Stale;
        }

        /// <summary>
        /// Get or set the manufacturer name of the solar module used to compute the CSI 
        /// </summary>
        public String Manufacturer { get; set; }

        /// <summary>
        /// Get or set the model name of the solar module used to compute the CSI 
        /// </summary>
        public String Model { get; set; }

        /// <summary>
        /// Get or set the CEC Rating that comes from the Manufacturer and Model through
        /// the web server.
        /// </summary>
        public Double CECRating { get; set; }

        /// <summary>
        /// Get or set the CSI Rating that comes from the Manufacturer and Model through
        /// the web server.
        /// </summary>
        public Double CSIRating { get; set; }

        /// <summary>
        /// Get or set the design factor which is a combined effect of the design and
        /// geographic corrections and the computed optimal tilt and azimuth.
        /// </summary>
        public Double DesignFactor { get; set; }

        /// <summary>
        /// Get or set the incentive rate (i.e., the momey received per watt produced).
        /// </summary>
        public Double IncentiveRate { get; set; }

        /// <summary>
        /// Get or set the incentive (i.e., the monthly incentive the customer receives)
        /// as computed by multiplying the incentive rate with the cec rating with the 
        /// design factor.
        /// </summary>
        public Double Incentive { get; set; }

        /// <summary>
        /// Get or set the optimal tilt that is identified as part of the computing CSI.
        /// </summary>
        public Double OptimalTilt { get; set; }

        /// <summary>
        /// Get or set the optimal azimuth that is identified as part of the computing CSI.
        /// </summary>
        public Double OptimalAzimuth { get; set; }

        /// <summary>
        /// Get or set a flag that identifies whether this is 'Current' data from the
        /// web or previous 'Stale' data from some memory source.
        /// </summary>
        [XmlIgnore]
        public WebStatus WebStatus { get; set; }
    }
}
