using System;

namespace BrinoTra.Types
{
    /// <summary>
    /// Thrown with no message or data; the type alone tells which collision happened.
    /// </summary>
    public class RightLeftCollision : System.Exception
    {
        public RightLeftCollision() 
        { }
    }
    /// <summary>
    /// Marked serializable, unlike RightLeftCollision.
    /// </summary>
    [Serializable]
    public class ForwardBackwardCollision : System.Exception
    {
        public ForwardBackwardCollision()
        { }
    }
}
