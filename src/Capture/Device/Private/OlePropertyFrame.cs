namespace StreamingAssistant.Capture.Device.Private
{
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Access to the OLE property frame used to show the property pages of a filter.
/// </summary>
internal class OlePropertyFrame
{
    /// <summary>
    /// PreserveSig is false, so a failing HRESULT from the frame is thrown as an exception.
    /// </summary>
    [DllImport("oleaut32.dll", EntryPoint = "OleCreatePropertyFrame", PreserveSig = false)]
    public static extern void OleCreatePropertyFrame(
        IntPtr hwndOwner,
        uint x,
        uint y,
        [MarshalAs(UnmanagedType.LPWStr)] string caption,
        uint objectCount,
        [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown, SizeParamIndex = 4)] object[] unk,
        uint pageCount,
        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 6)] Guid[] pageClsIDs,
        uint lcid,
        uint reserved1,
        IntPtr reserved2);
}
}
