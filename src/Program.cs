/*
 * Creates one USBDevices and prints the integer codes of its network check, then its board check.
 */
using System;

namespace MysteryFastlyForward
{
    static class Program
    {
        static void Main()
        {
            USBDevices usbDevices = new USBDevices();
            Console.WriteLine("CheckNetworkUSB: " + usbDevices.CheckNetworkUSB());
            Console.WriteLine("CheckPCBUSB: " + usbDevices.CheckPCBUSB());
        }
    }
}
