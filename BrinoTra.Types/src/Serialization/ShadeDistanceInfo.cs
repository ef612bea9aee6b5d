using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// Data about a single collected shade data point
    /// </summary>
    [Serializable]
    public class ShadeDistanceInfo : ICloneable, IDisposable
    {
        private bool _alreadyDisposed;
        /// <summary>
        /// Initializes a new instance of the <see cref="ShadeDistanceInfo" /> class.
        /// </summary>
        public ShadeDistanceInfo()
        {
            // Lists start empty, not null, because FixUpReferences reads their Count without a
            // null check.
            ShadeDataPoints = new List<ShadeDataPoint>();
            BlockedShadeDataPoints = new List<ShadeDataPoint>();
            DistanceObstructionRegions = new List<DistanceObstructionRegion>();
        }

        /// <summary>
        /// Gets or sets the distance obstruction regions.
        /// </summary>
        /// <value>The distance obstruction regions.</value>
        public List<DistanceObstructionRegion> DistanceObstructionRegions { get; set; }

        /// <summary>
        /// Gets or sets the raw collection of shade data points.
        /// </summary>
        /// <value>The shade data points.</value>
        public List<ShadeDataPoint> ShadeDataPoints { get; set; }

        /// <summary>
        /// Gets or sets the blocked shade data points.
        /// </summary>
        /// <value>The blocked shade data points.</value>
        public List<ShadeDataPoint> BlockedShadeDataPoints { get; set; }

        /// <summary>
        /// Gets or sets the level <see cref="OffsetFactor" />.
        /// </summary>
        /// <value>The <see cref="OffsetFactor" />.</value>
        public OffsetFactor LevelOffset { get; set; }

        /// <summary>
        /// Gets or sets the compass offset.
        /// </summary>
        /// <value>The <see cref="OffsetFactor" />.</value>
        public OffsetFactor CompassOffset { get; set; }

        /// <summary>
        /// Gets a value indicating whether the data points have been moved.
        /// </summary>
        /// <value><c>true</c> if [movement]; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        public bool MovedDataPoints => Math.Abs(UpDown) > .00001 || Math.Abs(RightLeft) > .00001 || Math.Abs(ForwardBackward) > .00001;

        /// <summary>
        /// Gets or sets the adjusted distance.
        /// </summary>
        public string AdjustedDistance { get; set; }

        /// <summary>
        /// Gets or sets the offset of the manual height error movement.
        /// </summary>
        /// <value>The up down.</value>
        public double UpDown { get; set; }

        /// <summary>
        /// Gets or sets the offset of the manual lateral error movement.
        /// </summary>
        /// <value>The right left.</value>
        public double RightLeft { get; set; }

        /// <summary>
        /// Gets or sets the offset of the manual longitudinal error movement.
        /// </summary>
        /// <value>The forward backward.</value>
        public double ForwardBackward { get; set; }

        /// <summary>
        /// Clears the distance obstruction regions.
        /// </summary>
        public void ClearDistanceObstructionRegions()
        {
            // Only the regions and the manual offsets are reset; ShadeDataPoints and
            // BlockedShadeDataPoints are kept. With all three offsets at 0, MovedDataPoints
            // becomes false.
            DistanceObstructionRegions.Clear();
            UpDown = 0;
            RightLeft = 0;
            ForwardBackward = 0;
            AdjustedDistance = null;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            // MemberwiseClone copies the scalar offsets and AdjustedDistance. Every non-null list
            // and offset reference it copies is replaced below, and a list that is null stays null
            // in the clone.
            var clone = (ShadeDistanceInfo)MemberwiseClone();

            if (DistanceObstructionRegions != null)
            {
                clone.DistanceObstructionRegions = new List<DistanceObstructionRegion>();
                foreach (var region in DistanceObstructionRegions)
                {
                    var cloned = (DistanceObstructionRegion)region.Clone();
                    // The cloned region's point list is emptied so FixUpReferences refills it from
                    // the clone's own points.
                    cloned.ShadeDataPoints = new List<ShadeDataPoint>();
                    clone.DistanceObstructionRegions.Add(cloned);
                }
            }

            if (CompassOffset != null)
            {
                clone.CompassOffset = (OffsetFactor)CompassOffset.Clone();
            }
            if (LevelOffset != null)
            {
                clone.LevelOffset = (OffsetFactor)LevelOffset.Clone();
            }

            if (BlockedShadeDataPoints != null)
            {
                clone.BlockedShadeDataPoints = new List<ShadeDataPoint>();
                foreach (var sdp in BlockedShadeDataPoints)
                {
                    clone.BlockedShadeDataPoints.Add((ShadeDataPoint)sdp.Clone());
                }
            }

            if (ShadeDataPoints != null)
            {
                clone.ShadeDataPoints = new List<ShadeDataPoint>();
                foreach (var sdp in ShadeDataPoints)
                {
                    clone.ShadeDataPoints.Add((ShadeDataPoint)sdp.Clone());
                }
            }
            
            // This must run after ShadeDataPoints is cloned, so regions and blocking links end up
            // pointing at the clone's objects rather than the original's.
            clone.FixUpReferences();

            return clone;
        }

        /// <summary>
        /// Fixes the up references in <see cref="DistanceObstructionRegions" /> and <see cref="ShadeDataPoint" /> objects to each other.
        /// </summary>
        public void FixUpReferences()
        {
            // Does nothing unless both lists have items. With no shade points,
            // RegionBlocking.Region links are not resolved either.
            if (ShadeDataPoints.Count > 0 && DistanceObstructionRegions.Count > 0)
            {
                foreach (var region in DistanceObstructionRegions)
                {
                    if (region.ShadeDataPoints == null)
                    {
                        region.ShadeDataPoints = new List<ShadeDataPoint>();
                    }

                    // A region that already has points is not refilled, but its points still get
                    // the back-reference below.
                    if (region.ShadeDataPoints.Count == 0)
                    {
                        foreach (var sdp in ShadeDataPoints)
                        {
                            // A point whose RegionId matches no region is never attached to one.
                            if (sdp.RegionId == region.RegionId)
                            {
                                region.ShadeDataPoints.Add(sdp);
                            }

                            // This check runs for every point during each refill pass, not only
                            // for this region's points. The MarkerBuddy null check skips points
                            // already paired.
                            if (sdp.MarkerType == MarkerType.End && sdp.MarkerBuddy == null)
                            {
                                sdp.InitMarkerBuddy(ShadeDataPoints);
                            }
                        }
                    }

                    foreach (var sdp in region.ShadeDataPoints)
                    {
                        sdp.DistanceObstructionRegion = region;
                    }
                }

                // Region is XmlIgnore, so after loading it is null until matched here by Guid. The
                // first region with that RegionId wins, and an unmatched Guid leaves Region as it
                // was.
                foreach (var region in DistanceObstructionRegions)
                {
                    foreach (var blocking in region.RegionBlockingList)
                    {
                        foreach (var innerRegion in DistanceObstructionRegions)
                        {
                            if (blocking.Guid.Equals(innerRegion.RegionId))
                            {
                                blocking.Region = innerRegion;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ShadeDistanceInfo" /> class.
        /// </summary>
        ~ShadeDistanceInfo()
        {
            Dispose(false);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of retained resources
        /// </summary>
        /// <param name="isDisposing">if set to <c>true</c> [is disposing].</param>
        private void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            if (DistanceObstructionRegions != null)
            {
                // Each region is removed before it is disposed, so the list ends empty. The shade
                // point lists are left as they are.
                while (DistanceObstructionRegions.Count > 0)
                {
                    var item = DistanceObstructionRegions[0];
                    DistanceObstructionRegions.Remove(item);
                    item.Dispose();
                }
            }
            _alreadyDisposed = true;
        }
    }
}
