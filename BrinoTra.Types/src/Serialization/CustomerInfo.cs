/*
 * Holds a customer's name, three address lines and an array of past usage values for XML
 * serialization.
 */
using System;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    [Serializable]
    public class CustomerInfo
    {
        public string Name { get; set; }

        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        public string AddressLine3 { get; set; }

        public double[] HistoricalUsage { get; set; }

        [XmlIgnore]
        public bool ContainsData
        {
            get
            {
                // True when the name or any address line has non-whitespace text. HistoricalUsage
                // is not checked, so a record with usage values but no text reports no data.
                return !string.IsNullOrWhiteSpace(Name) || !string.IsNullOrWhiteSpace(AddressLine1) ||
                       !string.IsNullOrWhiteSpace(AddressLine2) || !string.IsNullOrWhiteSpace(AddressLine3);
            }
        }
    }
}
