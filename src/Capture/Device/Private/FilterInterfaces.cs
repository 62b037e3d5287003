/*
 * COM interop declarations for the capture filter and DirectShow registration: IAxCapChannel
 * starts or aborts channel synchronization, IAxPropertySet sets named filter properties,
 * IFilterMapper2 registers and unregisters filters in a category, and RegFilter2 describes a
 * filter for RegisterFilter. Every method uses PreserveSig, so failures come back as HRESULT ints
 * that callers check or pass to DsError.ThrowExceptionForHR instead of as exceptions.
 */
namespace StreamingAssistant.Capture.Device.Private
{
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using DirectShowLib;

[ComImport, Guid("4a98cca7-288e-4ef7-927a-8b7383e97a30"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), SuppressUnmanagedCodeSecurity]
public interface IAxCapChannel
{
    /// <summary>
    /// The raw result is mapped by the service: 0 to Updated, 1 to OK, and specific failure codes
    /// to other SyncResult values.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int Synchronize();

    /// <summary>
    /// The service passes this result to DsError.ThrowExceptionForHR.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int Abort();
}

[ComImport, Guid("DE69F62B-FCEC-4902-BCDD-1E6E44331275"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), SuppressUnmanagedCodeSecurity]
interface IAxPropertySet
{
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetProperty(string propName, out object propValue);

    /// <summary>
    /// The service calls this with integer millisecond values and ignores the returned HRESULT.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int SetProperty(string propName, object propValue);
}

/// <summary>
/// Member order must match the native vtable, so methods cannot be reordered or removed.
/// </summary>
[ComImport, Guid("b79bb0b0-33c1-11d1-abe1-00a0c905f375"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), SuppressUnmanagedCodeSecurity]
public interface IFilterMapper2
{
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int CreateCategory(
        [MarshalAs(UnmanagedType.LPStruct), In] Guid clsidCategory,
        [In] Merit categoryMerit,
        [MarshalAs(UnmanagedType.LPWStr), In] string description);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int UnregisterFilter(
        [MarshalAs(UnmanagedType.LPStruct), In] Guid clsidCategory,
        [MarshalAs(UnmanagedType.LPWStr), In] string instance,
        [MarshalAs(UnmanagedType.LPStruct), In] Guid filter);

    /// <summary>
    /// The moniker argument goes in null and comes back as the new registration's moniker, which
    /// the service then loads into a CapDevice.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int RegisterFilter(
        [MarshalAs(UnmanagedType.LPStruct), In] Guid clsidFilter,
        [MarshalAs(UnmanagedType.LPWStr), In] string name,
        [In, Out] ref IMoniker moniker,
        [MarshalAs(UnmanagedType.LPStruct), In] DsGuid clsidCategory,
        [MarshalAs(UnmanagedType.LPWStr), In] string instance,
        ref RegFilter2 rf2);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int EnumMatchingFilters(
        out IEnumMoniker enumMoniker,
        [In] int flags,
        [In, MarshalAs(UnmanagedType.Bool)] bool exactMatch,
        [In] Merit merit,
        [In, MarshalAs(UnmanagedType.Bool)] bool inputNeeded,
        [In] int inputTypeCount,
        [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct)] Guid[] inputTypes,
        [In] RegPinMedium medIn,
        [In] DsGuid pinCategoryIn,
        [In, MarshalAs(UnmanagedType.Bool)] bool render,
        [In, MarshalAs(UnmanagedType.Bool)] bool outputNeeded,
        [In] int outputTypeCount,
        [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct)] Guid[] outputTypes,
        [In] RegPinMedium medOut,
        [In] DsGuid pinCategoryOut);
}

/// <summary>
/// Pins points to unmanaged memory built by CreateFilterInfo and freed by FreeFilterInfo after
/// RegisterFilter returns.
/// </summary>
public struct RegFilter2
{
    public int Version;
    public int Merit;
    public int PinCount;
    public IntPtr Pins;
}
}
