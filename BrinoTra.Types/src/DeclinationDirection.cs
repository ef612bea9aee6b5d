/*
 * Two serializable directions a declination can take: east or west.
 */
using System;

namespace BrinoTra.Types {
    [Serializable]
    public enum DeclinationDirection {
        East,
        West
    };
}
