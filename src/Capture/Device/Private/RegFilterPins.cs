using System;
using System.Runtime.InteropServices;

using DirectShowLib;

namespace StreamingAssistant.Capture.Device.Private
{
    /// <summary>
    /// Struct for the values in the DirectShow fileters Registry settings
    /// </summary>
    public struct RegFilterPins
    {
        /// <summary>
        /// Marshalled as a wide-character string pointer, so the native side must see a UTF-16
        /// null-terminated name.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)] 
        public string Name;
        /// <summary>
        /// Marshalled as a 4-byte Win32 BOOL, not a 1-byte bool, so the field offsets line up with
        /// the native layout.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool Rendered;
        [MarshalAs(UnmanagedType.Bool)]
        public bool Output;
        [MarshalAs(UnmanagedType.Bool)]
        public bool Zero;
        [MarshalAs(UnmanagedType.Bool)]
        public bool Many;
        /// <summary>
        /// Raw native pointers are kept as IntPtr so the managed side does not copy or free them.
        /// </summary>
        public IntPtr ConnectsToFilter;
        [MarshalAs(UnmanagedType.LPWStr)] 
        public string ConnectsToPin;
        /// <summary>
        /// Count of entries that MediaType points to, each expected to be a RegPinTypes.
        /// </summary>
        public int MediaTypeCount;
        public IntPtr MediaType;
    }

    /// <summary>
    /// Struct for the values in the DirectShow fileters Registry settings
    /// </summary>
    public struct RegPinTypes
    {
        /// <summary>
        /// Both fields are pointers to GUIDs rather than inline GUIDs, matching the registry
        /// pin-type layout.
        /// </summary>
        public IntPtr MajorType;
        public IntPtr MinorType;
    }
}
