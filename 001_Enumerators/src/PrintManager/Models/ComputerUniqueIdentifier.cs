/*
 * Builds a machine identifier from the baseboard's product and serial number and from the system
 * volume's serial, all read through WMI, and packs them into one length-prefixed string.
 * GetFromComputer queries the hardware. UiString writes each part as a three-digit length followed
 * by its text, and GetFromString reads that layout back, so the two must stay in step.
 */
using symeNex.Helpers;
using System;
using System.Text;
using System.Data;
using System.Text.RegularExpressions;
using System.Management;
using System.IO;

namespace symeNex.Models
{
    public class ComputerUniqueIdentifier
    {
        public String motherboardSerial { get; set; }
        public String volumeSerial { get; set; }
        /// <summary>
        /// For example, serials "ab" and "1234" give "002ab0041234". Both serials must be set,
        /// because a null one throws here. Lengths are expected to fit in the three digits that
        /// GetFromString reads.
        /// </summary>
        public String UiString { get { return (this.motherboardSerial.Length.ToString("000") + this.motherboardSerial + this.volumeSerial.Length.ToString("000") + this.volumeSerial); } }

        public ComputerUniqueIdentifier() { }
        public static ComputerUniqueIdentifier GetFromComputer()
        {
            ComputerUniqueIdentifier computerUniqueIdentifier = new ComputerUniqueIdentifier();
            computerUniqueIdentifier.motherboardSerial = string.Empty;

            ManagementObjectSearcher gabo = new ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard");

            // If several baseboard objects are returned, only the last one's values are kept. With
            // none returned, motherboardSerial stays empty.
            foreach (ManagementObject gdbo in gabo.Get())
            {

                // The cast and Trim throw if WMI returns null for Product or SerialNumber.
                string Manufacturer_ = ((string)gdbo["Product"]).Trim();
                string SerialNumber_ = ((string)gdbo["SerialNumber"]).Trim();
                // Joins the UTF-8 byte values of product plus serial as decimal numbers with no
                // separator, so the stored text holds digits only; for example, "AB" becomes
                // "6566".
                computerUniqueIdentifier.motherboardSerial = string.Join("", Encoding.UTF8.GetBytes(Manufacturer_ + SerialNumber_));
            }

            // The drive letter comes from the root of the system directory with every non-letter
            // removed (C:\ becomes C). A colon is added back for the WMI key.
            string driveLetter = Path.GetPathRoot(Environment.SystemDirectory);
            driveLetter = Regex.Replace(driveLetter, "[^A-Za-z]", "");

            ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"" + driveLetter + ":\"");
            // Get loads the disk object before VolumeSerialNumber is read from it.
            disk.Get();
            computerUniqueIdentifier.volumeSerial = disk["VolumeSerialNumber"].ToString().Trim();

            return computerUniqueIdentifier;
        }

        public static ComputerUniqueIdentifier GetFromString(String pcuidstring_)
        {
            // Blank input returns null rather than an empty identifier.
            if (string.IsNullOrWhiteSpace(pcuidstring_)) { return null; }
            ComputerUniqueIdentifier ComputesrUniqueId = new ComputerUniqueIdentifier();
            Int32 len = 0;
            len = GlobalHelper.toInt(GlobalHelper.substring(pcuidstring_, 0, 3));
            Int32 idx = 3;
            // Tem ainda caracteres para ler
            if (idx < pcuidstring_.Length)
            {
                // Each part is read only when characters remain after its length field, so a
                // truncated string leaves the later parts null.
                ComputesrUniqueId.motherboardSerial = GlobalHelper.substring(pcuidstring_, idx, len);
                idx += len;
                // idx now points past the first part. For "002ab0041234" it is 5, and the next
                // three characters give length 4.
                len = GlobalHelper.toInt(GlobalHelper.substring(pcuidstring_, idx, 3));
                idx += 3;
                if (idx < pcuidstring_.Length)
                {
                    ComputesrUniqueId.volumeSerial = GlobalHelper.substring(pcuidstring_, idx, len);
                }
            }
            return ComputesrUniqueId;
        }
    }


}
