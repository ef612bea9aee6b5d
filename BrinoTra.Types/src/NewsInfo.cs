using System;

namespace BrinoTra.Types
{
    /// <summary>
    /// One news item: its date and its text.
    /// </summary>
    public class NewsInfo
    {
        public DateTime Date;
        public string News;
    }
}
