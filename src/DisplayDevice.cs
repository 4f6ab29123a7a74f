/*
 * Looks up a display's description string through the Win32 EnumDisplayDevices call.
 * GetDisplayName first asks for the adapter at the given index, then passes that adapter's device
 * name back into the same call with index 0 to get the first monitor on it, and returns that
 * monitor's description; null means no adapter exists at that index.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class DisplayDevice
{
    [DllImport("user32.dll")]
    private static extern Boolean EnumDisplayDevices(
         String lpDevice,           // device name
         UInt32 iDevNum,            // display device
         ref DISPLAY_DEVICE lpDisplayDevice, // device information
         UInt32 dwFlags);           // flags
                                    // returns 0 on failure, nonzero on success

    public static string GetDisplayName(int index)
    {
        var d1 = new DISPLAY_DEVICE();
        // The API reads cb to learn the structure's size, so it must be set before each call.
        d1.cb = Marshal.SizeOf(d1);
        // calling the unmanaged API function
        if (EnumDisplayDevices(null, (UInt32)index, ref d1, 0) != false)
        {
            var d2 = new DISPLAY_DEVICE();
            d2.cb = Marshal.SizeOf(d2);
            EnumDisplayDevices(d1.DeviceName, 0, ref d2, 0);
            return d2.DeviceString;
        }
        return null;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct DISPLAY_DEVICE
    {
        public int cb;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DeviceName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceString; // device model (via driver)
        public int StateFlags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceKey;
    }
}
