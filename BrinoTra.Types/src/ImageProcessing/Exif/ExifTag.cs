/*
 * Holds one Exif record: a numeric id and two text labels fixed at construction, plus a value that
 * stays null until assigned and can be changed later. ToString joins them as the description, then
 * the field name in parentheses, then the value.
 */
using System;

namespace BrinoTra.Types.ImageProcessing.Exif
{
    /// <summary>
    /// Container to hold a single Exif record.
    /// </summary>
    public sealed class ExifTag
    {
        private readonly int _id;
        private readonly string _description;
        private readonly string _fieldName;

        private string _value;

        public int Id
        {
            get
            {
                return _id;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
        }

        public string FieldName
        {
            get
            {
                return _fieldName;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// The parameter order is fieldName, then description, which differs from the field order,
        /// so swapped arguments silently swap the two labels.
        /// </summary>
        public ExifTag(int id, string fieldName, string description)
        {
            _id = id;
            _description = description;
            _fieldName = fieldName;
        }

        public override string ToString()
        {
            return String.Format("{0} ({1}) = {2}", Description, FieldName, Value);
        }
    }
}
