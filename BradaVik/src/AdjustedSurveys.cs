/*
 * Keeps an ordered list of adjusted surveys and disposes their images. Add wraps an image with its
 * base name and location in a new entry. The indexer reads, replaces, appends or removes entries,
 * and quietly ignores indexes out of range. Clear disposes every entry and empties the list.
 * Dispose disposes the entries but leaves them in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace BradaVik
{
    public class AdjustedSurveys : IDisposable, IEnumerable
    {
        #region public Members

        /// <summary>
        /// Reading outside 0..Count-1 returns null rather than throwing.
        /// </summary>
        public AdjustedSurveyData this[int index]
        {
            get
            {
                if (index < 0 || index >= this._adjustedSurveys.Count)
                    return null;

                return this._adjustedSurveys[index];
            }
            set
            {
                // Count itself is accepted, so that writing one past the end appends.
                if (index < 0 || index > this._adjustedSurveys.Count)
                    return;

                // With three entries, writing index 3 appends a non-null value; writing null there
                // changes nothing.
                if (index == this._adjustedSurveys.Count)
                {
                    if (value != null)
                        this._adjustedSurveys.Add(value);

                    return;
                }

                // Assigning null removes the entry, so later entries each move down one index.
                if (value == null)
                {
                    this._adjustedSurveys.RemoveAt(index);
                    return;
                }

                this._adjustedSurveys[index] = value;
            }
        }

        public void Clear()
        {
            // Each entry is disposed before the list drops it, so no image is left undisposed by
            // Clear.
            foreach (var adjustedImage in this._adjustedSurveys)
                adjustedImage.Dispose();
            this._adjustedSurveys.Clear();
        }

        public void Add(string baseSurveyName, PointF surveyLocation, RoofImage adjustedSurvey)
        {
            var data = new AdjustedSurveyData();
            data.BaseName = baseSurveyName;
            data.Location = surveyLocation;
            // The entry now holds the caller's image and disposes it when the entry is cleared or
            // disposed.
            data.RoofImage = adjustedSurvey;

            this._adjustedSurveys.Add(data);
        }

        public AdjustedSurveyData[] ToArray()
        {
            // The array is new, but its items are the same objects the list holds.
            return this._adjustedSurveys.ToArray();
        }
        #endregion


        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return this._adjustedSurveys.GetEnumerator();
        }

        #endregion

        #region constructors & destructor

        ~AdjustedSurveys()
        {
            this.Dispose(false);
        }

        #endregion

        #region Dispose Pattern

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region private Members

        private void Dispose(bool isDisposing)
        {
            if (this._alreadyDisposed)
                return;

            // Entries are disposed only on explicit Dispose; the finalizer path leaves them alone.
            if (isDisposing)
            {
                foreach (var adjustedSurvey in this._adjustedSurveys)
                {
                    if (adjustedSurvey != null)
                        adjustedSurvey.Dispose();
                }
            }

            this._alreadyDisposed = true;
        }

        private readonly List<AdjustedSurveyData> _adjustedSurveys = new List<AdjustedSurveyData>();
        private bool _alreadyDisposed = false;

        #endregion
    }
}
