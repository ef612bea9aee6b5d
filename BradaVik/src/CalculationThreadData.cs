/*
 * Per-thread calculation data that holds a roof design, its index, and clones of the design's
 * active survey images. Explicit disposal disposes those clones.
 */
using System;
using System.Collections.Generic;

namespace BradaVik {
	public abstract class CalculationThreadData : IDisposable {
		private bool _alreadyDisposed;

		protected CalculationThreadData(int designIndex, RoofDesign roofDesign) {
			RoofDesign = roofDesign;
			RoofDesignIndex = designIndex;

			var activeSurveys = roofDesign.ActiveSurveys;
			ActiveSurveys = new Dictionary<string, RoofImage>();
			foreach (var pair in activeSurveys) {
				// The dictionary stores what Clone returns, not the design's own instances, so the
				// dispose loop acts only on these results.
				ActiveSurveys.Add(pair.Key, (RoofImage)pair.Value.Clone());
			}
		}

		public int RoofDesignIndex { get; private set; }
		public RoofDesign RoofDesign { get; private set; }
		public IDictionary<string, RoofImage> ActiveSurveys { get; private set; }

		#region IDisposable

		~CalculationThreadData() {
			Dispose(false);
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool isDisposing) {
			if (_alreadyDisposed) {
				return;
			}

			// The clones are touched only on explicit Dispose, because during finalization they
			// may already be finalized.
			if (isDisposing && ActiveSurveys != null) {
				foreach (var pair in ActiveSurveys) {
					pair.Value.Dispose();
				}

				ActiveSurveys = null;
			}

			// This is set on both paths, so any later call returns early.
			_alreadyDisposed = true;
		}

		#endregion
	}
}
