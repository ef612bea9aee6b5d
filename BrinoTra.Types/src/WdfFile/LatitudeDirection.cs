/*
 * Serializable latitude direction, either N or S.
 */
using System;

namespace BrinoTra.Types.WdfFile {
    [Serializable]
    public enum LatitudeDirection {
        N,
        S
    };
}
