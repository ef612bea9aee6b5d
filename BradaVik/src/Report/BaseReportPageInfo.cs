/*
 * Holds the header and title text for a report page and counts pages for derived page types.
 * SetHeaderText builds the header, and each read of NewPageTitle advances the protected page
 * counter.
 */
using System;
using BrinoTra.Types.Serialization;

namespace BradaVik.Report
{
    public abstract class BaseReportPageInfo
    {
        protected BaseReportPageInfo()
        {
            PageNumber = 0;
        }

        protected int PageNumber
        {
            get; set;
        }

        public string HeaderText
        {
            get;
            private set;
        }

        public void SetHeaderText(Company company, string headerText)
        {
            string newHeaderText = null;
            // A company name, when present, becomes the first line. For example, name "X" with
            // header "Y" gives "X", a newline, then "Y". A null company with a null header gives
            // an empty string.
            if (company != null && company.Name != null)
            {
                newHeaderText = $"{company.Name}";
            }
            if (!string.IsNullOrEmpty(newHeaderText))
            {
                newHeaderText += Environment.NewLine;
            }
            newHeaderText += $"{headerText}";
            HeaderText = newHeaderText;
        }

        /// <summary>
        /// Page title, without the page count
        /// </summary>
        public string PageTitle
        {
            get; protected set;
        }

        public virtual string NewPageTitle
        {
            get
            {
                // Reading this property has a side effect: the first read moves PageNumber from 0
                // to 1, and every further read adds one.
                PageNumber++;
                return PageTitle;
            }
        }
    }
}
