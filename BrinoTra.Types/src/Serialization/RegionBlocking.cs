using System;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// Region's that are blocked the the specified Guid's
    /// </summary>
    [Serializable]
    public class RegionBlocking : ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RegionBlocking" /> class.
        /// </summary>
        public RegionBlocking()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="RegionBlocking" /> class.
        /// </summary>
        /// <param name="region">The region.</param>
        /// <param name="type">The type.</param>
        public RegionBlocking(DistanceObstructionRegion region, RegionBlockingType type)
        {
            // region must not be null, because RegionId is read from it here. Guid is the only
            // link written to XML, since Region is XmlIgnore.
            Region = region;
            Type = type;
            Guid = region.RegionId;
        }

        /// <summary>
        /// Gets or sets the <see cref="DistanceObstructionRegion" />.  This set is ignored when writing to a saved file
        /// </summary>
        /// <value>The region.</value>
        [XmlIgnore]
        public DistanceObstructionRegion Region { get; set; }

        /// <summary>
        /// Gets or sets the GUID of the <see cref="DistanceObstructionRegion" />
        /// </summary>
        /// <value>The region guid.</value>
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets the blocking type for the <see cref="DistanceObstructionRegion" />
        /// </summary>
        /// <value>The type.</value>
        public RegionBlockingType Type { get; set; }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            // When set, Region is cloned rather than shared. Guid and Type are copied so the link
            // can be rebuilt by RegionId, as ShadeDistanceInfo.FixUpReferences does.
            var rb = new RegionBlocking();
            if (Region != null)
            {
                rb.Region = (DistanceObstructionRegion)Region.Clone();
            }
            rb.Guid = Guid;
            rb.Type = Type;
            return rb;
        }
    }
}
