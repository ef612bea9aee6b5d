/*
 * Company details for reports: a name, three address lines, a footer and an optional logo image.
 * The copy constructor builds a new ImageInfo from the source's image data rather than sharing the
 * source's instance. Every read or write of ImageInfo drops an ImageInfo that yields no image, so
 * callers see either a usable image or null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml.Serialization;
using BrinoTra.Types.Resources;

namespace BrinoTra.Types.Serialization
{
    [Serializable]
    [XmlType(TypeName = XmlTypeNames.CompanyType, Namespace = XmlTypeNames.SchemaUrl)]
    public class Company
    {
        private ImageInfo _imageInfo;

        public Company()
        {
        }

        public Company(Company copyFrom)
        {
            Name = copyFrom.Name;
            AddressLine1 = copyFrom.AddressLine1;
            AddressLine2 = copyFrom.AddressLine2;
            AddressLine3 = copyFrom.AddressLine3;

            Footer1 = copyFrom.Footer1;
            ImageInfo = copyFrom.ImageInfo == null ? null : new ImageInfo(copyFrom.ImageInfo.ImageData);
        }

        public string Name { get; set; }

        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string Footer1 { get; set; }

        public ImageInfo ImageInfo
        {
            get { TestImageInfo(); return _imageInfo; }
            set { _imageInfo = value; TestImageInfo(); }
        }

        private void TestImageInfo()
        {
            // An ImageInfo whose image cannot be produced is replaced by null, so stored data
            // without a valid image never reaches callers.
            if (_imageInfo != null && _imageInfo.GetImage() == null)
            {
                _imageInfo = null;
            }
        }

        public static string DefaultBELVATECFooter
        {
            get
            {
                // The footer text is a format string whose placeholder takes the entry assembly's
                // version. When there is no entry assembly, such as when called from unmanaged
                // code, a fallback text is used instead.
                var build =TextMessages.ReportGeneratedBySolarPa;
                var version = TextMessages.UnknownWAB;
                var entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly != null)
                {
                    version = entryAssembly.GetName().Version.ToString();
                }

                return string.Format(CultureInfo.CurrentCulture, build, version);
            }
        }
    }
}
