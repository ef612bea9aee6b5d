using System;
using System.Globalization;
using System.Management;
using System.Text;

namespace BrinoTra.Types
{
    /// <summary>
    /// Reads the serial number of the first physical hard drive.
    /// </summary>
    public class HardDrive
    {
        public string SerialNo { get; private set; }

        public HardDrive()
        {
            // Search for the hard disk in the workstation
            using (ManagementObjectSearcher moSearch = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia"))
            {
                // We use the object ManagementObjectSearcher to retrieve
                // each hard disk present on the machine.
                foreach (ManagementObject wmi_HD in moSearch.Get())
                {
                    // We have only one hard disk so we could get the serial number
                    // of the first HD, and exit the loop
                    if (wmi_HD["Tag"].ToString().EndsWith("PHYSICALDRIVE0", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // This value is stored when WMI reports no serial. It is distinct from the
                        // "<unknown>" value set further down when the decoded serial is blank.
                        if (wmi_HD["SerialNumber"] == null)
                        {
                            this.SerialNo = "None";
                        }
                        else
                        {
                            var serial = wmi_HD["SerialNumber"].ToString();
                            // The serial is read as hex text, two characters per byte. An odd
                            // trailing character is dropped, so "41424" yields two bytes.
                            var bytes = new byte[serial.Length / 2];

                            for (int i = 0; i + 1 < serial.Length; i += 2)
                            {
                                var j = i / 2;
                                var d1 = serial[i];
                                var d2 = serial[i + 1];
                                var sb = new StringBuilder();
                                sb.Append(d1);
                                sb.Append(d2);
                                byte byte16;
                                if (!byte.TryParse(sb.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte16))
                                {
                                    // A pair of characters that is not valid hex becomes a space,
                                    // so a plain non-hex serial decodes to blanks and ends up as
                                    // "<unknown>".
                                    byte16 = 32; // ascii for space
                                }

                                bytes[j] = byte16;
                                Console.WriteLine((int)byte16);
                            }

                            // Adjacent bytes are swapped in pairs. For example, hex "3132" gives
                            // bytes "12", which become "21" after the swap.
                            for (int i = 0; i + 1 < bytes.Length; i += 2)
                            {
                                var tmp = bytes[i];
                                bytes[i] = bytes[i + 1];
                                bytes[i + 1] = tmp;
                            }

                            // ASCII decoding turns bytes above 127 into '?'. Trim then removes the
                            // padding spaces.
                            var str = System.Text.Encoding.ASCII.GetString(bytes);
                            str = str.Trim();

                            if (string.IsNullOrEmpty(str))
                            {
                                this.SerialNo = "<unknown>";
                            }
                            else
                            {
                                this.SerialNo = str;
                            }
                        }

                        break;
                    }
                }
            }
        }
    }
}
