// Stand-in for Windows' DirectShow and OLE (a host): the device registry that DsDevice.GetDevicesOfCat
// and FilterMapper2 work on, kept with Microsoft.Win32.Registry the way Windows keeps software devices
// (HKCR\CLSID\{category}\Instance\{instance}, whose values are the device's property bag), its monikers,
// class activation through HKCR\CLSID\{clsid}\InprocServer32, the filter graph with a plain video
// renderer, and the OLE property frame. Every COM object handed out is a real runtime-callable wrapper,
// made through the native shim in ole32.c.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DirectShowLib.Host
{
    public static class HResult
    {
        public const int OK = 0, False = 1, NotImplemented = unchecked((int)0x80004001), Fail = unchecked((int)0x80004005),
            ClassNotRegistered = unchecked((int)0x80040154), FileNotFound = unchecked((int)0x80070002);
    }

    /// <summary>Class activation: CoCreateInstance of the shim comes here.</summary>
    public static class Activation
    {
        private delegate int ActivateHandler(IntPtr clsid, IntPtr iid, out IntPtr ppv);
        private delegate int FrameHandler(IntPtr owner, [MarshalAs(UnmanagedType.LPWStr)] string caption,
            int objectCount, IntPtr objects, int pageCount, IntPtr pages);

        private static readonly ActivateHandler activate = Activate;
        private static readonly FrameHandler frame = PropertyFrame.Show;
        private static bool registered;

        [DllImport("ole32.dll")] private static extern IntPtr WrapUnknown(IntPtr inner);
        [DllImport("ole32.dll")] private static extern void SetActivator(ActivateHandler handler);
        [DllImport("oleaut32.dll")] private static extern void SetPropertyFrameHandler(FrameHandler handler);

        public static void Register()
        {
            lock (activate)
            {
                if (!registered)
                {
                    SetActivator(activate);
                    SetPropertyFrameHandler(frame);
                    registered = true;
                }
            }
        }

        /// <summary>A new COM reference to obj with an identity of its own (the caller owns it).</summary>
        public static IntPtr Wrap(object obj) => WrapUnknown(Marshal.GetIUnknownForObject(obj));

        /// <summary>A real runtime-callable wrapper of obj.</summary>
        public static object ToRcw(object obj)
        {
            var unknown = Wrap(obj);
            try { return Marshal.GetObjectForIUnknown(unknown); }
            finally { Marshal.Release(unknown); }
        }

        /// <summary>
        /// The wrapped object when it has the interface. The wrapper itself is handed out: Mono asks it
        /// for each interface it uses, and only a pointer of its own makes Mono create a real wrapper.
        /// </summary>
        public static int QueryInterface(object obj, IntPtr iid, out IntPtr ppv)
        {
            ppv = Wrap(obj);
            var guid = (Guid)Marshal.PtrToStructure(iid, typeof(Guid));
            int hr = Marshal.QueryInterface(ppv, ref guid, out IntPtr itf);
            if (hr == HResult.OK)
            {
                Marshal.Release(itf);
                return hr;
            }
            Marshal.Release(ppv);
            ppv = IntPtr.Zero;
            return hr;
        }

        /// <summary>Creates the class: the host's own, or one registered with InprocServer32.</summary>
        public static object CreateInstance(Guid clsid)
        {
            if (clsid == typeof(FilterMapper2).GUID) return new FilterMapperStandIn();
            if (clsid == typeof(FilterGraph).GUID) return new FilterGraphStandIn();

            // Classes other than the two built-in ones are found through the InprocServer32
            // default value, which here is loaded as a managed assembly and searched for a class
            // with that GUID; Windows instead loads a native DLL and gets the object from its
            // class factory.
            using var key = Registry.ClassesRoot.OpenSubKey($@"CLSID\{clsid:B}\InprocServer32");
            var file = key?.GetValue(null) as string;
            if (file is null) throw new COMException("Class not registered", HResult.ClassNotRegistered);
            if (!File.Exists(file)) throw new FileNotFoundException("Class file not found", file);
            var type = Assembly.LoadFrom(file).GetTypes().FirstOrDefault(t => t.IsClass && t.GUID == clsid)
                ?? throw new COMException("Class not registered", HResult.ClassNotRegistered);
            return Activator.CreateInstance(type);
        }

        private static int Activate(IntPtr clsid, IntPtr iid, out IntPtr ppv)
        {
            ppv = IntPtr.Zero;
            try
            {
                return QueryInterface(CreateInstance((Guid)Marshal.PtrToStructure(clsid, typeof(Guid))), iid, out ppv);
            }
            catch (Exception e)
            {
                return e.HResult < 0 ? e.HResult : HResult.Fail;
            }
        }
    }

    /// <summary>Software devices as Windows keeps them: a key per category and instance.</summary>
    public static class DeviceRegistry
    {
        public static string KeyPath(Guid category, string instance) => $@"CLSID\{category.ToString("B").ToUpperInvariant()}\Instance\{instance}";

        public static DsDevice[] GetDevices(Guid category)
        {
            using var instances = Registry.ClassesRoot.OpenSubKey(KeyPath(category, "").TrimEnd('\\'));
            if (instances is null) return new DsDevice[0];
            return instances.GetSubKeyNames().Select(instance =>
            {
                var moniker = new DeviceMoniker(category, instance);
                var name = new PropertyBagStandIn(moniker.KeyPath).Get("FriendlyName") as string;
                return new DsDevice((System.Runtime.InteropServices.ComTypes.IMoniker)Activation.ToRcw(moniker), name, moniker.DisplayName);
            }).ToArray();
        }
    }

    [ComVisible(true), Guid("0000000f-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMonikerStandIn
    {
        [PreserveSig] int GetClassID(IntPtr clsid);
        [PreserveSig] int IsDirty();
        [PreserveSig] int Load(IntPtr stream);
        [PreserveSig] int Save(IntPtr stream, int clearDirty);
        [PreserveSig] int GetSizeMax(IntPtr size);
        [PreserveSig] int BindToObject(IntPtr bindContext, IntPtr left, IntPtr iid, out IntPtr ppv);
        [PreserveSig] int BindToStorage(IntPtr bindContext, IntPtr left, IntPtr iid, out IntPtr ppv);
        [PreserveSig] int Reduce(IntPtr bindContext, int howFar, IntPtr left, IntPtr reduced);
        [PreserveSig] int ComposeWith(IntPtr right, int onlyIfNotGeneric, IntPtr composite);
        [PreserveSig] int Enum(int forward, IntPtr enumMoniker);
        [PreserveSig] int IsEqual(IntPtr other);
        [PreserveSig] int Hash(IntPtr hash);
        [PreserveSig] int IsRunning(IntPtr bindContext, IntPtr left, IntPtr newlyRunning);
        [PreserveSig] int GetTimeOfLastChange(IntPtr bindContext, IntPtr left, IntPtr time);
        [PreserveSig] int Inverse(IntPtr inverse);
        [PreserveSig] int CommonPrefixWith(IntPtr other, IntPtr prefix);
        [PreserveSig] int RelativePathTo(IntPtr other, IntPtr relative);
        [PreserveSig] int GetDisplayName(IntPtr bindContext, IntPtr left, out IntPtr displayName);
        [PreserveSig] int ParseDisplayName(IntPtr bindContext, IntPtr left, IntPtr name, IntPtr eaten, IntPtr result);
        [PreserveSig] int IsSystemMoniker(IntPtr system);
    }

    /// <summary>Hands a created filter its device's property bag, as DirectShow does on BindToObject.</summary>
    [ComVisible(true), Guid("37D84F60-42CB-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersistPropertyBag
    {
        void Load(IPropertyBag propertyBag, IErrorLog errorLog);
    }

    [ComVisible(true)]
    public class DeviceMoniker : IMonikerStandIn
    {
        private readonly Guid category;
        private readonly string instance;

        public DeviceMoniker(Guid category, string instance)
        {
            this.category = category;
            this.instance = instance;
        }

        public string KeyPath => DeviceRegistry.KeyPath(category, instance);
        public string DisplayName => $@"@device:sw:{category.ToString("B").ToUpperInvariant()}\{instance}";

        public int GetDisplayName(IntPtr bindContext, IntPtr left, out IntPtr displayName)
        {
            displayName = Marshal.StringToCoTaskMemUni(DisplayName);
            return HResult.OK;
        }

        public int BindToStorage(IntPtr bindContext, IntPtr left, IntPtr iid, out IntPtr ppv)
            => Activation.QueryInterface(new PropertyBagStandIn(KeyPath), iid, out ppv);

        public int BindToObject(IntPtr bindContext, IntPtr left, IntPtr iid, out IntPtr ppv)
        {
            ppv = IntPtr.Zero;
            var bag = new PropertyBagStandIn(KeyPath);
            if (!(bag.Get("CLSID") is string clsid)) return HResult.ClassNotRegistered;
            object filter;
            try
            {
                filter = Activation.CreateInstance(new Guid(clsid));
            }
            catch (Exception e)
            {
                return e is FileNotFoundException ? HResult.FileNotFound : e.HResult;
            }
            (filter as IPersistPropertyBag)?.Load((IPropertyBag)Activation.ToRcw(bag), null);
            return Activation.QueryInterface(filter, iid, out ppv);
        }

        public int GetClassID(IntPtr clsid) => HResult.NotImplemented;
        public int IsDirty() => HResult.False;
        public int Load(IntPtr stream) => HResult.NotImplemented;
        public int Save(IntPtr stream, int clearDirty) => HResult.NotImplemented;
        public int GetSizeMax(IntPtr size) => HResult.NotImplemented;
        public int Reduce(IntPtr bindContext, int howFar, IntPtr left, IntPtr reduced) => HResult.NotImplemented;
        public int ComposeWith(IntPtr right, int onlyIfNotGeneric, IntPtr composite) => HResult.NotImplemented;
        public int Enum(int forward, IntPtr enumMoniker) => HResult.NotImplemented;
        public int IsEqual(IntPtr other) => HResult.NotImplemented;
        public int Hash(IntPtr hash) => HResult.NotImplemented;
        public int IsRunning(IntPtr bindContext, IntPtr left, IntPtr newlyRunning) => HResult.NotImplemented;
        public int GetTimeOfLastChange(IntPtr bindContext, IntPtr left, IntPtr time) => HResult.NotImplemented;
        public int Inverse(IntPtr inverse) => HResult.NotImplemented;
        public int CommonPrefixWith(IntPtr other, IntPtr prefix) => HResult.NotImplemented;
        public int RelativePathTo(IntPtr other, IntPtr relative) => HResult.NotImplemented;
        public int ParseDisplayName(IntPtr bindContext, IntPtr left, IntPtr name, IntPtr eaten, IntPtr result) => HResult.NotImplemented;
        public int IsSystemMoniker(IntPtr system) => HResult.NotImplemented;
    }

    [ComVisible(true), Guid("55272A00-42CB-11CE-8135-00AA004BB851"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPropertyBagStandIn
    {
        [PreserveSig] int Read([MarshalAs(UnmanagedType.LPWStr)] string name, out IntPtr value, IntPtr errorLog);
        [PreserveSig] int Write([MarshalAs(UnmanagedType.LPWStr)] string name, IntPtr value);
    }

    /// <summary>The values of a device's registry key; a missing value reads as 0x80070002.</summary>
    [ComVisible(true)]
    public class PropertyBagStandIn : IPropertyBagStandIn
    {
        private readonly string keyPath;

        public PropertyBagStandIn(string keyPath) { this.keyPath = keyPath; }

        public object Get(string name)
        {
            using var key = Registry.ClassesRoot.OpenSubKey(keyPath);
            return key?.GetValue(name);
        }

        /// <summary>
        /// Read returns a COM pointer to the stored registry value and ignores the error log,
        /// whereas IPropertyBag.Read on Windows fills a VARIANT that the caller passes in.
        /// </summary>
        public int Read(string name, out IntPtr value, IntPtr errorLog)
        {
            var stored = Get(name);
            value = stored is null ? IntPtr.Zero : Marshal.GetIUnknownForObject(stored);
            return stored is null ? HResult.FileNotFound : HResult.OK;
        }

        /// <summary>
        /// Write takes value as a pointer to an IUnknown pointer rather than to a VARIANT, and it
        /// stores the object behind that pointer in the device's registry key.
        /// </summary>
        public int Write(string name, IntPtr value)
        {
            var stored = Marshal.GetObjectForIUnknown(Marshal.ReadIntPtr(value));
            using var key = Registry.ClassesRoot.CreateSubKey(keyPath);
            key.SetValue(name, stored);
            return HResult.OK;
        }
    }

    [ComVisible(true), Guid("b79bb0b0-33c1-11d1-abe1-00a0c905f375"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFilterMapper2StandIn
    {
        [PreserveSig] int CreateCategory(IntPtr category, int merit, IntPtr description);
        [PreserveSig] int UnregisterFilter(IntPtr category, [MarshalAs(UnmanagedType.LPWStr)] string instance, IntPtr filter);
        [PreserveSig] int RegisterFilter(IntPtr filter, [MarshalAs(UnmanagedType.LPWStr)] string name, IntPtr moniker,
            IntPtr category, [MarshalAs(UnmanagedType.LPWStr)] string instance, IntPtr regFilter2);
    }

    [ComVisible(true)]
    public class FilterMapperStandIn : IFilterMapper2StandIn
    {
        private static Guid ReadGuid(IntPtr guid) => (Guid)Marshal.PtrToStructure(guid, typeof(Guid));

        /// <summary>
        /// Categories cannot be created here because the call only returns E_NOTIMPL, while
        /// IFilterMapper2.CreateCategory on Windows adds the category to the registry.
        /// </summary>
        public int CreateCategory(IntPtr category, int merit, IntPtr description) => HResult.NotImplemented;

        /// <summary>
        /// Only FriendlyName and CLSID are written, and the regFilter2 description of merit and
        /// pins is ignored, whereas Windows also stores it as the device's FilterData value.
        /// </summary>
        public int RegisterFilter(IntPtr filter, string name, IntPtr moniker, IntPtr category, string instance, IntPtr regFilter2)
        {
            var deviceMoniker = new DeviceMoniker(ReadGuid(category), instance ?? ReadGuid(filter).ToString("B"));
            using (var key = Registry.ClassesRoot.CreateSubKey(deviceMoniker.KeyPath))
            {
                key.SetValue("FriendlyName", name);
                key.SetValue("CLSID", ReadGuid(filter).ToString("B").ToUpperInvariant());
            }
            if (moniker != IntPtr.Zero)
            {
                Marshal.WriteIntPtr(moniker, Activation.Wrap(deviceMoniker));
            }
            return HResult.OK;
        }

        /// <summary>
        /// The filter argument is ignored here; on Windows it supplies the instance name when
        /// instance is null.
        /// </summary>
        public int UnregisterFilter(IntPtr category, string instance, IntPtr filter)
        {
            var keyPath = DeviceRegistry.KeyPath(ReadGuid(category), instance);
            using (var key = Registry.ClassesRoot.OpenSubKey(keyPath))
            {
                if (key is null) return HResult.FileNotFound;
            }
            Registry.ClassesRoot.DeleteSubKeyTree(keyPath);
            return HResult.OK;
        }
    }

    /// <summary>What the filter graph asks of a pin it renders, in place of media type negotiation.</summary>
    [ComVisible(true), Guid("2D6F0C1E-7F0B-4D8A-9E55-3A1C7B9E4F21"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRenderedPin
    {
        /// <summary>S_OK with the size for a video pin; S_FALSE for a pin that carries no video.</summary>
        [PreserveSig] int GetVideoSize(out int width, out int height);
    }

    [ComVisible(true), Guid("56a868a9-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGraphBuilderStandIn
    {
        [PreserveSig] int AddFilter(IntPtr filter, [MarshalAs(UnmanagedType.LPWStr)] string name);
        [PreserveSig] int Render(IntPtr pin);
    }

    [ComVisible(true), Guid("56a868b1-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMediaControlStandIn
    {
        [PreserveSig] int Run();
        [PreserveSig] int Stop();
    }

    [ComVisible(true), Guid("56a868b4-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVideoWindowStandIn
    {
        [PreserveSig] int put_WindowStyle(int windowStyle);
        [PreserveSig] int put_Owner(IntPtr owner);
        [PreserveSig] int SetWindowPosition(int left, int top, int width, int height);
    }

    [ComVisible(true), Guid("56a868b5-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBasicVideoStandIn
    {
        [PreserveSig] int GetVideoSize(out int width, out int height);
    }

    /// <summary>The filter graph with a plain video renderer: a child window showing a still picture.</summary>
    [ComVisible(true)]
    public class FilterGraphStandIn : IGraphBuilderStandIn, IMediaControlStandIn, IVideoWindowStandIn, IBasicVideoStandIn
    {
        private Size? videoSize;
        private Label renderer;

        /// <summary>
        /// The filter is not kept, since AddFilter only returns S_OK, while a real graph holds the
        /// filter and connects its pins.
        /// </summary>
        public int AddFilter(IntPtr filter, string name) => HResult.OK;

        public int Render(IntPtr pin)
        {
            var rendered = Marshal.GetObjectForIUnknown(pin) as IRenderedPin;
            if (rendered is null) return unchecked((int)0x80040217); // VFW_E_CANNOT_CONNECT
            if (rendered.GetVideoSize(out int width, out int height) == HResult.OK) videoSize = new Size(width, height);
            return HResult.OK;
        }

        public int GetVideoSize(out int width, out int height)
        {
            width = videoSize?.Width ?? 0;
            height = videoSize?.Height ?? 0;
            return videoSize.HasValue ? HResult.OK : unchecked((int)0x80040209); // VFW_E_NOT_CONNECTED
        }

        /// <summary>
        /// Instead of making the renderer's own window a child of owner, the stub puts a gray
        /// label, sized to the rendered video, on the owner control.
        /// </summary>
        public int put_Owner(IntPtr owner)
        {
            renderer = new Label { BackColor = Color.DimGray, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleCenter,
                Text = $"Video renderer stand-in {videoSize?.Width}x{videoSize?.Height}", Size = videoSize ?? Size.Empty };
            Control.FromHandle(owner).Controls.Add(renderer);
            return HResult.OK;
        }

        public int put_WindowStyle(int windowStyle) => HResult.OK;

        public int SetWindowPosition(int left, int top, int width, int height)
        {
            renderer?.SetBounds(left, top, width, height);
            return HResult.OK;
        }

        /// <summary>
        /// Run and Stop move no data; they only add or remove a marker in the label's text.
        /// </summary>
        public int Run()
        {
            if (renderer is not null) renderer.Text += " - running";
            return HResult.OK;
        }

        public int Stop()
        {
            if (renderer is not null) renderer.Text = renderer.Text.Replace(" - running", "");
            return HResult.OK;
        }
    }

    /// <summary>The part of a property page that the stand-in property frame calls.</summary>
    [ComVisible(true), Guid("B196B28D-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPropertyPage
    {
        void SetObjects(object[] objects);

        /// <summary>Shows the page as a modal dialog.</summary>
        void Show(string caption);
    }

    /// <summary>The OLE property frame: shows each page of the objects in turn.</summary>
    public static class PropertyFrame
    {
        /// <summary>
        /// Each page is created from its CLSID and shown as its own modal dialog, one after
        /// another, and owner is ignored, whereas OleCreatePropertyFrame on Windows shows a single
        /// dialog with a tab for each page.
        /// </summary>
        public static int Show(IntPtr owner, string caption, int objectCount, IntPtr objects, int pageCount, IntPtr pages)
        {
            try
            {
                var targets = Enumerable.Range(0, objectCount)
                    .Select(i => Marshal.GetObjectForIUnknown(Marshal.ReadIntPtr(objects, i * IntPtr.Size))).ToArray();
                for (int i = 0; i < pageCount; i++)
                {
                    var clsid = (Guid)Marshal.PtrToStructure(pages + i * Marshal.SizeOf(typeof(Guid)), typeof(Guid));
                    var page = (IPropertyPage)Activation.CreateInstance(clsid);
                    page.SetObjects(targets);
                    page.Show(caption);
                }
                return HResult.OK;
            }
            catch (Exception e)
            {
                return e.HResult < 0 ? e.HResult : HResult.Fail;
            }
        }
    }
}
