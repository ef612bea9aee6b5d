/*
 * Stores horizontal and vertical spacing as floats and uses -1 to mark a value as unset. IsEmpty
 * reports that state and is left out of the XML. DefaultInit returns the spacing held by the user
 * configuration.
 */
using System;
using System.Xml.Serialization;

namespace BrinoTra.Types.Serialization
{
    [Serializable]
    public class ModuleSpacing
    {
        private float _horizontal = -1;
        private float _vertical = -1;

        public ModuleSpacing(double horizontal, double vertical)
        {
            // The doubles are narrowed to float, so precision beyond about seven significant
            // digits is lost. A negative argument makes IsEmpty true.
            _horizontal = (float)horizontal;
            _vertical = (float)vertical;
        }

        public ModuleSpacing()
        {
            _vertical = -1;
            _horizontal = -1;
        }

        [XmlIgnore]
        public bool IsEmpty
        {
            get
            {
                // Any negative value counts as unset, not just -1, while a spacing of 0 counts as
                // set.
                if (_horizontal < 0 || _vertical < 0)
                {
                    return true;
                }

                return false;
            }
        }

        public float Horizontal
        {
            get { return _horizontal; }
            set { _horizontal = value; }
        }

        public float Vertical
        {
            get { return _vertical; }
            set { _vertical = value; }
        }

        public static ModuleSpacing DefaultInit()
        {
            return UserConfigDb.ModuleSpacing;
        }
    }
}
