// Stand-in for DirectShowLib (not served by NuGet): the declarations that the program uses, written from
// its calls. The COM objects behind them come from Windows' DirectShow in the original; here they come
// from the stand-ins in Host.cs.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
        public static readonly Guid AudioInputDevice = new Guid("33D9A762-90C8-11d0-BD43-00A0C911CE86");

        // The program touches this class first, before its first new FilterMapper2().
        static FilterCategory() { Host.Activation.Register(); }
    }

    public static class MediaType
    {
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
        public static readonly Guid Audio = new Guid("73647561-0000-0010-8000-00AA00389B71");
    }

    public enum Merit
    {
        DoNotUse = 0x200000,
    }

    [StructLayout(LayoutKind.Sequential)]
    public class DsGuid
    {
        private Guid guid;

        public DsGuid(Guid guid) { this.guid = guid; }

        public static implicit operator DsGuid(Guid guid) => new DsGuid(guid);
    }

    [StructLayout(LayoutKind.Sequential)]
    public class RegPinMedium
    {
        public Guid clsMedium;
        public int dw1;
        public int dw2;
    }

    public static class DsError
    {
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0)
            {
                Marshal.ThrowExceptionForHR(hr);
            }
        }
    }

    /// <summary>A device of a filter category, as the device registry lists it.</summary>
    public class DsDevice : IDisposable
    {
        static DsDevice() { Host.Activation.Register(); }

        /// <summary>
        /// DirectShowLib builds a DsDevice from the moniker alone and reads Name and DevicePath
        /// from it. In this stub they are passed in and stay fixed.
        /// </summary>
        public DsDevice(IMoniker moniker, string name, string devicePath)
        {
            Mon = moniker;
            Name = name;
            DevicePath = devicePath;
        }

        public IMoniker Mon { get; private set; }
        public string Name { get; private set; }
        public string DevicePath { get; private set; }

        /// <summary>
        /// The devices come from Host.DeviceRegistry, not from Windows' system device enumerator as
        /// in DirectShowLib.
        /// </summary>
        public static DsDevice[] GetDevicesOfCat(Guid filterCategory) => Host.DeviceRegistry.GetDevices(filterCategory);

        public void Dispose()
        {
            if (Mon is not null)
            {
                Marshal.ReleaseComObject(Mon);
                Mon = null;
            }
        }
    }

    [ComImport, Guid("CDA42200-BD88-11d0-BD4E-00A0C911CE86")]
    public class FilterMapper2 { }

    [ComImport, Guid("e436ebb3-524f-11ce-9f53-0020af0ba770")]
    public class FilterGraph { }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FilterInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string achName;
        [MarshalAs(UnmanagedType.Interface)]
        public IFilterGraph pGraph;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DsCAUUID
    {
        public int cElems;
        public IntPtr pElems;

        public Guid[] ToGuidArray()
        {
            var guids = new Guid[cElems];
            for (int i = 0; i < cElems; i++)
            {
                guids[i] = (Guid)Marshal.PtrToStructure(pElems + i * Marshal.SizeOf(typeof(Guid)), typeof(Guid));
            }
            return guids;
        }
    }

    [Flags]
    public enum WindowStyle
    {
        Child = 0x40000000,
        ClipSiblings = 0x04000000,
        ClipChildren = 0x02000000,
    }

    [ComImport, Guid("56a86895-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBaseFilter
    {
        [PreserveSig]
        int EnumPins(out IEnumPins ppEnum);

        [PreserveSig]
        int QueryFilterInfo(out FilterInfo pInfo);
    }

    [ComImport, Guid("56a86891-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPin { }

    [ComImport, Guid("56a86892-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumPins
    {
        // Mono does not copy interface arrays back from native code, so the pins come back through
        // PinArrayMarshaler.
        [PreserveSig]
        int Next(int cPins,
            [In, Out, MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(PinArrayMarshaler))] IPin[] ppPins,
            IntPtr pcFetched);
    }

    [ComImport, Guid("56a8689f-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFilterGraph { }

    [ComImport, Guid("56a868a9-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGraphBuilder
    {
        [PreserveSig]
        int AddFilter(IBaseFilter pFilter, [MarshalAs(UnmanagedType.LPWStr)] string pName);

        [PreserveSig]
        int Render(IPin ppinOut);
    }

    [ComImport, Guid("56a868b1-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMediaControl
    {
        [PreserveSig]
        int Run();

        [PreserveSig]
        int Stop();
    }

    [ComImport, Guid("56a868b4-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVideoWindow
    {
        [PreserveSig]
        int put_WindowStyle(WindowStyle windowStyle);

        [PreserveSig]
        int put_Owner(IntPtr owner);

        [PreserveSig]
        int SetWindowPosition(int left, int top, int width, int height);
    }

    [ComImport, Guid("56a868b5-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBasicVideo
    {
        [PreserveSig]
        int GetVideoSize(out int pWidth, out int pHeight);
    }

    [ComImport, Guid("B196B28B-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISpecifyPropertyPages
    {
        [PreserveSig]
        int GetPages(out DsCAUUID pPages);
    }

    [ComImport, Guid("3127CA40-446E-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IErrorLog { }

    [ComImport, Guid("55272A00-42CB-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPropertyBag
    {
        // Values cross as IUnknown, not VARIANT: Mono on Linux has no SAFEARRAY for byte[] values.
        [PreserveSig]
        int Read([In, MarshalAs(UnmanagedType.LPWStr)] string pszPropName,
            [MarshalAs(UnmanagedType.IUnknown)] out object pVar, [In] IErrorLog pErrorLog);

        [PreserveSig]
        int Write([In, MarshalAs(UnmanagedType.LPWStr)] string pszPropName,
            [In, MarshalAs(UnmanagedType.IUnknown)] ref object pVar);
    }

    /// <summary>Fills an IPin[] from the native array that IEnumPins.Next wrote.</summary>
    public class PinArrayMarshaler : ICustomMarshaler
    {
        [ThreadStatic]
        private static Dictionary<IntPtr, Array> pending;

        public static ICustomMarshaler GetInstance(string cookie) => new PinArrayMarshaler();

        public IntPtr MarshalManagedToNative(object managedObj)
        {
            var array = (Array)managedObj;
            var native = Marshal.AllocHGlobal(IntPtr.Size * array.Length);
            for (int i = 0; i < array.Length; i++)
            {
                Marshal.WriteIntPtr(native, i * IntPtr.Size, IntPtr.Zero);
            }
            (pending ??= new Dictionary<IntPtr, Array>())[native] = array;
            return native;
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            if (pending is not null && pending.TryGetValue(pNativeData, out var array))
            {
                pending.Remove(pNativeData);
                for (int i = 0; i < array.Length; i++)
                {
                    var pin = Marshal.ReadIntPtr(pNativeData, i * IntPtr.Size);
                    if (pin != IntPtr.Zero)
                    {
                        array.SetValue(Marshal.GetObjectForIUnknown(pin), i);
                        Marshal.Release(pin);
                    }
                }
            }
            Marshal.FreeHGlobal(pNativeData);
        }

        public object MarshalNativeToManaged(IntPtr pNativeData) => null;

        public void CleanUpManagedData(object managedObj) { }

        public int GetNativeDataSize() => -1;
    }
}
