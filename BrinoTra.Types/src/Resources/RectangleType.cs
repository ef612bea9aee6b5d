using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.brinotra.com/templateReference/1.0")]
    public class RectangleType
    {
        private LocationType locationField;
        private SizeType sizeField;
        private double xField;
        private bool xFieldSpecified;
        private double yField;
        private bool yFieldSpecified;
        private double widthField;
        private bool widthFieldSpecified;
        private double heightField;
        private bool heightFieldSpecified;

        public LocationType Location
        {
            get => locationField;
            set => locationField = value;
        }

        public SizeType Size
        {
            get => sizeField;
            set => sizeField = value;
        }

        public double X
        {
            get => xField;
            set => xField = value;
        }

        [XmlIgnore]
        public bool XSpecified
        {
            get => xFieldSpecified;
            set => xFieldSpecified = value;
        }

        public double Y
        {
            get => yField;
            set => yField = value;
        }

        [XmlIgnore]
        public bool YSpecified
        {
            get => yFieldSpecified;
            set => yFieldSpecified = value;
        }

        public double Width
        {
            get => widthField;
            set => widthField = value;
        }

        [XmlIgnore]
        public bool WidthSpecified
        {
            get => widthFieldSpecified;
            set => widthFieldSpecified = value;
        }

        public double Height
        {
            get => heightField;
            set => heightField = value;
        }

        [XmlIgnore]
        public bool HeightSpecified
        {
            get => heightFieldSpecified;
            set => heightFieldSpecified = value;
        }
    }
}
