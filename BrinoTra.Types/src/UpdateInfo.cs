/*
 * Update details that UpdateChecker.CheckForUpdate parses from the server's XML.
 */
using System;

namespace BrinoTra.Types
{
    public class UpdateInfo
    {
        public string Version;
        public DateTime Date;
        public string Url;
        public string Comments;
    }
}
