using System;
using System.Xml.Serialization;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;

namespace BradaVik.CSITool
{
    /// <summary>
    /// Holds the user selections of the CSI tool and performs the checks that decide whether
    /// a report is able to obtain a CSI rating.
    /// </summary>
    [Serializable]
    public class CSIReportData
    {
        /// <summary>
        /// Get or set the CSI Utility Type if the user has selected one
        /// </summary>
        public CSIUtilityType UtilityType { get; set; }

        /// <summary>
        /// Get or set the CSI Customer Type if the user has selected one
        /// </summary>
        public CSICustomerType CustomerType { get; set; }

        /// <summary>
        /// Get or set the CSI Incentive Type if the user has selected one
        /// </summary>
        public CSIIncentiveType IncentiveType { get; set; }

        /// <summary>
        /// Get or set the CSI mounting method if the user has selected one
        /// </summary>
        public CSIMountingMethod MountingMethod { get; set; }

        /// <summary>
        /// Set a property to identify that a given report is in the CSI satisfying location code.
        /// </summary>
        /// <param name="location">Obtained from the report location property.</param>
        /// <returns></returns>
        public static bool CSILocation(CodedLocation location)
        {
            bool isCSILocation = false;
            // The null check comes first to guard the property access. The code type must be
            // exactly "ZipCode", with matching case. The ZIP lookup loads the embedded map on
            // first use and can throw if that map cannot be loaded.
            if ((location != null) && (location.CodeType.Equals("ZipCode")) && (CSIUtilityZipManager.IsSupportedZipCode(location.Code)))
            {
                isCSILocation = true;
            }
            return isCSILocation;
        }

        /// <summary>
        /// Set a property to identify that a given user might not have selected a utility type yet.
        /// </summary>
        public Boolean IsCSIUtilityType
        {
            get
            {
                // Undefined is 0, so data built by the default constructor or deserialized without
                // this field counts as having no utility selected.
                if (UtilityType == CSIUtilityType.Undefined)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Set a property to identify that a given user might not have selected a customer value yet.
        /// </summary>
        public Boolean IsCSICustomerType
        {
            get
            {
                // Undefined is 0, so a default CSIReportData always fails this check until a
                // customer type is set.
                if (CustomerType == CSICustomerType.Undefined)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Set a property to identify that a given report supplies enough survey points.
        /// </summary>
        public static Boolean IsCSISurveyPoints(IReport report)
        {
            // At least 4 traces are required; a report with 3 or fewer traces is never CSI
            // capable.
            if (report.TraceCount >= 4)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set a property to identify that a given report is in the CSI satisfying location code, supplies enough tracing points, and provides valid utility
        /// and customer types.
        /// </summary>
        /// <param name="report">Obtained by the OnReportEditComplete("GetReport") callback command.</param>
        /// <param name="codedLocation">Obtained from the report location property.</param>
        /// <returns></returns>
        public bool IsCSICapable(IReport report, CodedLocation codedLocation)
        {
            // The checks run in order and stop at the first failure, so the survey point check,
            // which needs a non-null report, is skipped whenever an earlier check fails.
            Boolean result = true;
            if (!CSILocation(codedLocation))
            {
                result = false;
            }
            else if (!IsCSIUtilityType)
            {
                result = false;
            }
            else if (!IsCSICustomerType)
            {
                result = false;
            }
            else if (!IsCSISurveyPoints(report))
            {
                result = false;
            }
            return result;
        }
    }
}
