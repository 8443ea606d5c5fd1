/*
 * Checks the integer codes CheckNetworkUSB and CheckPCBUSB return for device lists given as lines
 * of tab-separated Name=Value properties. Check writes a list to a temporary file and points
 * WMI_DEVICES at it, so the management searcher serves exactly those devices to a new USBDevices.
 */
using System;
using System.IO;
using Xunit;

namespace MysteryFastlyForward.Tests
{
    // Every test that sets WMI_DEVICES stays in this class, so they run one at a time.
    public class USBDevicesTests
    {
        /// <summary>
        /// The two IDs differ in vendor and product, and each check expects -92 when its list holds
        /// only the other's ID or an empty one.
        /// </summary>
        private const string Network = @"DeviceID=USB\VID_1D6B&PID_0104\6&1A2B&0&1";
        private const string Board = @"DeviceID=USB\VID_1F3A&PID_EFE8\5&3C4D&0&2";

        /// <summary>
        /// The finally block runs even if the check throws, so no later test reads a stale variable
        /// or a leftover file.
        /// </summary>
        private static int Check(Func<USBDevices, int> check, string[] devices)
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(path, devices);
                Environment.SetEnvironmentVariable("WMI_DEVICES", path);
                return check(new USBDevices());
            }
            finally
            {
                Environment.SetEnvironmentVariable("WMI_DEVICES", null);
                File.Delete(path);
            }
        }

        /// <summary>
        /// Two matches, one present and one absent, expect -91, as the absent one alone does, while
        /// a usbccgp parent beside an MI_00 child on usbrndis6 expects 1.
        /// </summary>
        [Theory]
        [InlineData(1, Network + "\tPresent=True\tService=usbrndis6")]
        [InlineData(-91, Network + "\tPresent=False\tService=usbrndis6")]
        [InlineData(-99, Network + "\tPresent=True\tService=WinUSB")]
        [InlineData(-98, Network + "\tPresent=True\tService=")]
        [InlineData(-92, Board + "\tPresent=True\tService=usbrndis6")]
        [InlineData(-91, Network + "\tPresent=True\tService=usbrndis6", Network + "\tPresent=False\tService=usbrndis6")]
        [InlineData(1, Network + "\tPresent=True\tService=usbccgp", @"DeviceID=USB\VID_1D6B&PID_0104&MI_00\7&2B3C&0&0000" + "\tPresent=True\tService=usbrndis6")]
        [InlineData(1, Network, Network + "\tPresent=True\tService=usbrndis6")]
        public void CheckNetworkUSB_ReturnsCodeOfItsDevices(int expected, params string[] devices)
        {
            Assert.Equal(expected, Check(usb => usb.CheckNetworkUSB(), devices));
        }

        /// <summary>
        /// An empty value reaches the code as null, so a missing Service expects -98, the same as
        /// an empty one.
        /// </summary>
        [Theory]
        [InlineData(1, Board + "\tPresent=True\tService=WinUSB")]
        [InlineData(-91, Board + "\tPresent=False\tService=WinUSB")]
        [InlineData(-99, Board + "\tPresent=True\tService=usbser")]
        [InlineData(-98, Board + "\tPresent=True\tService=")]
        [InlineData(-92, "DeviceID=\tPresent=True\tService=WinUSB", Network + "\tPresent=True\tService=WinUSB")]
        [InlineData(-98, Board + "\tPresent=True")]
        [InlineData(-99, Board + "\tService=usbser")]
        public void CheckPCBUSB_ReturnsCodeOfItsDevices(int expected, params string[] devices)
        {
            Assert.Equal(expected, Check(usb => usb.CheckPCBUSB(), devices));
        }
    }
}
