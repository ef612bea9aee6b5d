/*
 * Event arguments with a Cancel flag that handlers can set.
 */
using System;

namespace BrinoTra.Controls
{
    public class MoveEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }
}
