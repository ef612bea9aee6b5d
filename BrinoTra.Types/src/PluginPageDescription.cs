/*
 * Holds a plugin page's title, GetPageData value, button and report types, all set once in the
 * constructor because the setters are private.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BrinoTra.Plugin.Interfaces;

namespace BrinoTra.Types
{
    public class PluginPageDescription
    {
        public PluginPageDescription(string title, GetPageData pageData, Button button, List<string> reportTypes)
        {
            Title = title;
            PageData = pageData;
            Button = button;
            // The list is kept by reference, so later changes the caller makes to it show here.
            ReportTypes = reportTypes;
        }

        public string Title { get; private set; }
        public GetPageData PageData { get; private set; }
        public Button Button { get; private set; }
        public List<string> ReportTypes { get; private set; }
    }
}
