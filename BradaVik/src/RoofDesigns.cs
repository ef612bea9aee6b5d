namespace BradaVik
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Container for <see cref="RoofDesign">RoofDesigns</see>.
    /// </summary>
    public class RoofDesigns : IDisposable, IEnumerable<RoofDesign>
    {
        /// <summary>
        /// Creates a <see cref="RoofDesigns"/> container.
        /// </summary>
        public RoofDesigns()
        {
        }

        ~RoofDesigns()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Returns the RoofDesign at the specified index. 
        /// <para>
        /// Returns null if invalid index.
        /// </para>
        /// </summary>
        public RoofDesign this[int index]
        {
            get
            {
                if (index < 0 || index >= this._roofDesigns.Count)
                {
                    return null;
                }

                return this._roofDesigns[index];
            }

            set
            {
                // Indices below 0 or past Count are ignored silently rather than throwing.
                if (index < 0 || index > this._roofDesigns.Count)
                {
                    return;
                }

                // Writing at Count appends, and this is the only way to grow the list. A null
                // value here is ignored, so the setter never stores null.
                if (index == this._roofDesigns.Count)
                {
                    if (value != null)
                    {
                        this._roofDesigns.Add(value);
                    }

                    return;
                }

                // Assigning null inside the range removes the design, so every later design moves
                // down one index. For example, clearing index 1 of 3 leaves 2 designs at 0 and 1.
                if (value == null)
                {
                    this._roofDesigns.RemoveAt(index);
                    return;
                }

                this._roofDesigns[index] = value;
            }
        }

        /// <summary>
        /// Returns the next available index in the container, which is also its count.
        /// </summary>
        public int GetNextAvailableIndex
        {
            get
            {
                return this._roofDesigns.Count;
            }
        }

        /// <summary>
        /// Returns an array of RoofDesigns.
        /// </summary>
        public RoofDesign[] ToArray()
        {
            return this._roofDesigns.ToArray();
        }

        /// <summary>
        /// Returns the index of the <paramref name="roofDesign" /> if it exists in this container.
        /// Returns -1 if not found.
        /// </summary>
        /// <param name="roofDesign"><see cref="RoofDesign"/>.</param>
        /// <returns>The index of the <paramref name="roofDesign" /> if it exists in this container, and -1 if not found.</returns>
        public int GetIndex(RoofDesign roofDesign)
        {
            for (int index = 0; index < this._roofDesigns.Count; index++)
            {
                RoofDesign arrayRoofDesign = this._roofDesigns[index];

                // Equals is called on the argument, so a null roofDesign throws. If a design
                // appears more than once, the first index is returned.
                if (roofDesign.Equals(arrayRoofDesign))
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the enumerator for this <see cref="RoofDesigns"/>.
        /// </summary>
        public IEnumerator<RoofDesign> GetEnumerator()
        {
            return this._roofDesigns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
            this.Dispose(true);
            // The designs are already released, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        private readonly List<RoofDesign> _roofDesigns = new List<RoofDesign>();

        private bool _alreadyDisposed = false;

        private void Dispose(bool isDisposing)
        {
            if (this._alreadyDisposed)
            {
                return;
            }

            // Designs are disposed only on an explicit Dispose call. From the finalizer they may
            // already be finalized, so they are left alone.
            if (isDisposing)
            {
                // Free managed objects by calling their dispose methods
                foreach (RoofDesign roofDesign in this._roofDesigns)
                {
                    roofDesign?.Dispose();
                }
            }

            // Set a flag so this method doesn't run twice
            this._alreadyDisposed = true;
        }
    }
}
