namespace StreamingAssistant.Capture.Device
{
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Axis.LoggerRegistryConfig;
using DirectShowLib;

/// <summary>
/// Keeps one CapDevice per instance id; every public method except the constructor and
/// ShowPropertySheet expects GetDevices to have run first, and each device entry is its own lock
/// object.
/// </summary>
internal class CaptureDeviceService : ICaptureDeviceService, IDisposable
{
    private readonly static Guid axisRtpCaptureFilterGuid = new Guid("d9bf4085-e5a6-4320-a626-5318cb7d57d0");
    private readonly Guid filterCategory;
    private Dictionary<string, Private.CapDevice> captureDevices;
    private bool isInitialized;

    public CaptureDeviceService(Guid filterCategory)
    {
        this.filterCategory = filterCategory;
        this.captureDevices = new Dictionary<string, Private.CapDevice>();
    }

    /// <summary>
    /// Synchronizes with the registry and retrieves all available audio and video capture devices.
    /// </summary>
    /// <returns>The identifiers of all available capture devices</returns>
    public IEnumerable<CaptureDeviceId> GetDevices()
    {
        var deviceIds = new List<CaptureDeviceId>();
        // DirectShow enumeration and binding run on a thread-pool thread, which is in the MTA, so
        // the filters are created there and the calling thread blocks until done.
        Task.Factory.StartNew(() =>
        {
            var devices = DsDevice.GetDevicesOfCat(this.filterCategory);
            foreach (var device in devices)
            {
                var captureDevice = new Private.CapDevice();
                try
                {
                    // Load can throw when the moniker binds to storage or its display name has no
                    // backslash; a filter that fails to bind only leaves Filter null.
                    captureDevice.Load(device.Mon);
                }
                catch (COMException)
                {
                    // This can happen if a monikers' corresponding device is not connected. Just ignore it
                    captureDevice.Dispose();
                    continue;
                }

                // Devices of this category that are not RTP capture channels are released and
                // never stored.
                if (!IsAxisCaptureChannel(captureDevice))
                {
                    captureDevice.Dispose();
                    continue;
                }

                // On a repeated call an entry already stored is kept and the new copy is released,
                // so existing locks and bound filters stay in place; the id is still returned.
                if (!this.captureDevices.ContainsKey(captureDevice.InstanceId))
                {
                    this.captureDevices[captureDevice.InstanceId] = captureDevice;
                }
                else
                {
                    captureDevice.Dispose();
                }

                deviceIds.Add(new CaptureDeviceId(captureDevice.InstanceId));
            }
        }).Wait();

        this.isInitialized = true;
        return deviceIds;
    }

    /// <summary>Determine if a device with <paramref name="id"/> exists.</summary>
    /// <param name="id">The CaptureDeviceId for the device to check</param>
    /// <returns>True if the capture device exists in the registry; otherwise returns false.</returns>
    public bool Exists(CaptureDeviceId id)
    {
        if (!this.isInitialized)
        {
            throw new Exception("Not initialized. Call GetDevices method first.");
        }
        return this.captureDevices.ContainsKey(id.InstanceId);
    }

    /// <summary>
    /// Registers a capture device in the DirectShow registry using the <see cref="IFilterMapper2"/> interface.
    /// </summary>
    /// <param name="instanceId">The GUID that uniquely identifies the capture device instance. This
    /// parameter must be set to the instance guid of the parent device. Typically this is the last
    /// segment of the devicepath for the capture device. E.g. e1047cf6-f00c-3b1a-ee18-37700afb76c3
    /// from &quot;@device:pnp:\\?\vid_1054&amp;pid_2438&amp;mi_42#7&amp;3f2ac1ab&amp;1&amp;0042#{fb6c4282-0243-11d1-babd-080036b11a03}\%_audio&quot;
    /// </param>
    /// <param name="name">Friendly name of the device</param>
    /// <returns>CaptureDeviceId</returns>
    public CaptureDeviceId Register(string instanceId, string name)
    {
        // Set inside the task; Wait rethrows any failure as an AggregateException before the
        // null-forgiving read below.
        Private.CapDevice? captureDevice = null;
        Task.Factory.StartNew(() =>
        {
            IMoniker? moniker = null;
            var filterMapper2 = (Private.IFilterMapper2)new FilterMapper2();
            try
            {
                var filterInfo = this.CreateFilterInfo();
                int hr = filterMapper2.RegisterFilter(
                    axisRtpCaptureFilterGuid,
                    name,
                    ref moniker,
                    this.filterCategory,
                    instanceId,
                    ref filterInfo);
                // Freed before the HRESULT check so the unmanaged pin data is released even when
                // registration fails.
                this.FreeFilterInfo(filterInfo);
                DsError.ThrowExceptionForHR(hr);

                captureDevice = new Private.CapDevice();
                captureDevice.Load(moniker);
                // Must follow Load, because it reads the property bag that Load bound.
                this.SetDevicePathProperty(captureDevice);
                // An entry with the same instance id is released before it is overwritten.
                if (this.captureDevices.TryGetValue(captureDevice.InstanceId, out var oldCaptureDevice))
                {
                    oldCaptureDevice.Dispose();
                }
                this.captureDevices[captureDevice.InstanceId] = captureDevice;
            }
            finally
            {
                Marshal.ReleaseComObject(filterMapper2);
            }
        }).Wait();
        return new CaptureDeviceId(captureDevice!.InstanceId);
    }

    /// <summary>Remove a capture device registration.</summary>
    /// <param name="id">The CaptureDeviceId for the device to unregister</param>
    public void Unregister(CaptureDeviceId id)
    {
        this.ThrowOnInvalidIdentifier(id);
        // Any running sync is aborted before the registration goes away.
        this.Abort(id);

        lock (this.captureDevices[id.InstanceId])
        {
            var filterMapper2 = (Private.IFilterMapper2)new FilterMapper2();
            try
            {
                DsError.ThrowExceptionForHR(filterMapper2.UnregisterFilter(this.filterCategory, this.captureDevices[id.InstanceId].InstanceId, axisRtpCaptureFilterGuid));
                this.captureDevices[id.InstanceId].Dispose();
                this.captureDevices.Remove(id.InstanceId);
            }
            finally
            {
                Marshal.ReleaseComObject(filterMapper2);
            }
        }
    }

    /// <summary>Gets a property value from a capture device.</summary>
    /// <remarks>
    /// The DirectShow device properties are stored in the registry. All device properties are associated with <see cref="IPropertyBag"/>
    /// instances - this is how DirectShow drivers gets/sets their properties from their owner.
    /// </remarks>
    /// <param name="id">The CaptureDeviceId for the device that has the property</param>
    /// <param name="propertyName">Name of the property</param>
    /// <returns>The value as an object. Needs to be cast to proper type</returns>
    public object GetPropertyValue(CaptureDeviceId id, string propertyName, object defaultValue)
    {
        this.ThrowOnInvalidIdentifier(id);
        lock (this.captureDevices[id.InstanceId])
        {
            object value = defaultValue;
            int hr = this.captureDevices[id.InstanceId].PropertyBag.Read(propertyName, out value, null);
            // This HRESULT makes the method return the caller's default instead of throwing.
            if (hr == unchecked((int)0x80070002)) // Use default
            {
                return defaultValue;
            }
            DsError.ThrowExceptionForHR(hr);
            return value;
        }
    }

    /// <summary>Tries to get a property value from a capture device.</summary>
    /// <remarks>
    /// The DirectShow device properties are stored in the registry. All device properties are associated with <see cref="IPropertyBag"/>
    /// instances - this is how DirectShow drivers gets/sets their properties from their owner.
    /// </remarks>
    /// <param name="id">The CaptureDeviceId for the device that has the property</param>
    /// <param name="propertyName">Name of the property</param>
    /// <param name="value">Value of the property</param>
    /// <returns>True if the property exists; otherwise false</returns>
    public bool TryGetPropertyValue(CaptureDeviceId id, string propertyName, out object value)
    {
        // On false, value is null or whatever the failed Read left in it.
        value = null!;
        // Unlike the other accessors this does not throw for an unknown id or before GetDevices.
        if (!this.captureDevices.ContainsKey(id.InstanceId))
        {
            return false;
        }

        lock (this.captureDevices[id.InstanceId])
        {
            int hr = this.captureDevices[id.InstanceId].PropertyBag.Read(propertyName, out value, null);
            if (hr == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Sets a property value on a capture device.</summary>
    /// <remarks>
    /// The DirectShow device properties are stored in the registry. All device properties are associated with <see cref="IPropertyBag"/>
    /// instances - this is how DirectShow drivers gets/sets their properties from their owner.
    /// </remarks>
    /// <param name="id">The CaptureDeviceId for the device on which to set the property</param>
    /// <param name="propertyName">Name of the property</param>
    /// <param name="value">Value to set in the property bag</param>
    public void SetPropertyValue(CaptureDeviceId id, string propertyName, object value)
    {
        this.ThrowOnInvalidIdentifier(id);
        lock (this.captureDevices[id.InstanceId])
        {
            DsError.ThrowExceptionForHR(this.captureDevices[id.InstanceId].PropertyBag.Write(propertyName, ref value));
        }
    }

    /// <summary>
    /// Releases and creates a new IBaseFilter instance from the matching moniker.
    /// </summary>
    /// <remarks>
    /// Reloading the <see cref="IBaseFilter"/> of a capture device will make it load the updated settings from the registry. It will
    /// also free the capture device from any sessions it might have been bound to.
    /// </remarks>
    /// <param name="id">The CaptureDeviceId for the device</param>
    public void ReloadFilter(CaptureDeviceId id)
    {
        this.ThrowOnInvalidIdentifier(id);
        lock (this.captureDevices[id.InstanceId])
        {
            Private.CapDevice? newCaptureDevice = null;

            // The new filter is bound on an MTA thread, as in GetDevices.
            var task = Task.Factory.StartNew(() =>
                {
                    newCaptureDevice = new Private.CapDevice();
                    newCaptureDevice.Load(this.captureDevices[id.InstanceId].Moniker);
                });

            try
            {
                task.Wait();
            }
            catch (AggregateException)
            {
                // If the task failed inside the CapDevice constructor, newCaptureDevice can still
                // be null here.
                newCaptureDevice!.Dispose();
                // Rethrows the AggregateException; the old entry stays in place.
                throw;
            }

            // The entry object changes, so later callers lock a different object than the one held
            // here. The moniker now belongs to the new CapDevice, so only the previous filter and
            // property bag are released.
            var oldCaptureDevice = this.captureDevices[id.InstanceId];
            this.captureDevices[id.InstanceId] = newCaptureDevice!;
            if (oldCaptureDevice.Filter is not null)
            {
                Marshal.ReleaseComObject(oldCaptureDevice.Filter);
            }
            Marshal.ReleaseComObject(oldCaptureDevice.PropertyBag);
        }
    }

    /// <summary>
    /// Triggers re-negotiation of RTP session when called.
    /// </summary>
    /// <remarks>
    /// This is an asychronuous operation and may take a while to complete.
    /// </remarks>
    /// <param name="id">The CaptureDeviceId to synchronize</param>
    /// <returns>A <see cref="SyncResult"/> from the synchronize operation</returns>
    public SyncResult Synchronize(CaptureDeviceId id)
    {
        this.ThrowOnInvalidIdentifier(id);

        int result;
        lock (this.captureDevices[id.InstanceId])
        {
            result = 0;
            if (this.captureDevices[id.InstanceId].Filter is null)
            {
                return SyncResult.Error;
            }

            try
            {
                // The filter was created on an MTA thread, so an STA caller such as the UI thread
                // makes the call from a thread-pool thread instead.
                if (Thread.CurrentThread.GetApartmentState() == ApartmentState.MTA)
                {
                    // Filter is in the MTA
                    result = ((Private.IAxCapChannel)this.captureDevices[id.InstanceId].Filter).Synchronize();
                }
                else
                {
                    // Do the call in a separate MTA thread
                    Task.Factory.StartNew(() =>
                    {
                        result = ((Private.IAxCapChannel)this.captureDevices[id.InstanceId].Filter).Synchronize();
                    }).Wait();
                }
            }
            catch (InvalidCastException)
            {
                Log.Warn("Capture device does not support IAxCapChannel.");
                return SyncResult.Error;
            }

            // Success codes: 0 means the session was renegotiated, 1 means it was already current;
            // every code not listed maps to Error.
            uint hr = (uint)result;
            switch (hr)
            {
                case 0x00000000:
                    return SyncResult.Updated;
                case 0x00000001:
                    return SyncResult.OK;
                case 0x80004004: // E_ABORT
                    return SyncResult.Aborted;
                case 0x80040909:
                    return SyncResult.AccessDenied;
                case 0x80040200:
                    return SyncResult.Inaccessible;
                case 0x80040241:
                case 0x80040242:
                    return SyncResult.AuthenticationFailure;
                default:
                    return SyncResult.Error;
            }
        }
    }

    /// <summary>Abort any sync operation for a capture device.</summary>
    /// <param name="id">The CaptureDeviceId of the device for which to abort the sync operation</param>
    public void Abort(CaptureDeviceId id)
    {
        this.ThrowOnInvalidIdentifier(id);

        int result = 0;
        // Unlike Synchronize this takes no lock, so it can be called while Synchronize holds the
        // device lock and is blocked.
        if (this.captureDevices[id.InstanceId].Filter is null)
        {
            return;
        }

        try
        {
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.MTA)
            {
                result = ((Private.IAxCapChannel)this.captureDevices[id.InstanceId].Filter).Abort();
            }
            else
            {
                // Do the call in a separate MTA thread
                Task.Factory.StartNew(() =>
                {
                    result = ((Private.IAxCapChannel)this.captureDevices[id.InstanceId].Filter).Abort();
                }).Wait();
            }

            // A failing HRESULT throws; only a missing IAxCapChannel is swallowed.
            DsError.ThrowExceptionForHR(result);
        }
        catch (InvalidCastException)
        {
            Log.Warn("Capture device does not support IAxCapChannel");
        }
    }

    /// <summary>
    /// Displays a modal property sheet which is used to specify capture device properties.
    /// </summary>
    /// <param name="id">The CaptureDeviceId for the device for which to show the property sheet</param>
    /// <param name="parentWindow">The parent window of the dialog</param>
    public void ShowPropertySheet(CaptureDeviceId id, IntPtr parentWindow)
    {
        // No identifier check: an unknown id throws KeyNotFoundException from the dictionary.
        if (this.captureDevices[id.InstanceId].Filter is null)
        {
            return;
        }

        // The property frame is modal, so the calling thread blocks until the dialog closes.
        Task.Factory.StartNew(() =>
        {
            if (this.captureDevices[id.InstanceId].Filter is ISpecifyPropertyPages properties)
            {
                DsError.ThrowExceptionForHR(this.captureDevices[id.InstanceId].Filter.QueryFilterInfo(out FilterInfo filterInfo));
                // An array of an interface type: Mono cannot pass an object[] as IUnknown pointers.
                object[] captureFilter = new IBaseFilter[] { this.captureDevices[id.InstanceId].Filter };
                // The page GUID array is CoTaskMem-allocated by the filter and freed after the
                // frame closes.
                properties.GetPages(out DsCAUUID caGuid);

                Private.OlePropertyFrame.OleCreatePropertyFrame(
                    parentWindow,
                    0, 0,
                    filterInfo.achName,
                    1,
                    captureFilter,
                    (uint)caGuid.cElems,
                    caGuid.ToGuidArray(),
                    0,
                    0,
                    IntPtr.Zero);

                Marshal.FreeCoTaskMem(caGuid.pElems);
                // QueryFilterInfo adds a reference to the graph when the filter belongs to one.
                if (filterInfo.pGraph is not null)
                {
                    Marshal.ReleaseComObject(filterInfo.pGraph);
                }
            }
        }).Wait();
    }

    /// <summary>
    /// Open a window that displays video from the video source.
    /// </summary>
    /// <remarks>
    /// This method uses <see cref="Private.IAxPropertySet"/> to set the control properties rtp_delay and rtp_delay_audio. This
    /// is required to not get too many buffer underruns in the video preview window.
    /// Using this method replaces the need for ICaptureGraphBuilder2::RenderStream (which will render both the video
    /// and audio unnecessarily.
    /// </remarks>
    /// <param name="id">The CaptureDeviceId of the device for which to show the preview</param>
    public void ShowVideoPreview(CaptureDeviceId id, int streamBufferSizeMs)
    {
        this.ThrowOnInvalidIdentifier(id);

        // A separate filter instance is bound for the preview, so the stored device's filter and
        // its settings are not touched, and it is released when the dialog closes.
        using (var captureDevice = new Private.CapDevice())
        {
            var devices = DsDevice.GetDevicesOfCat(this.filterCategory);
            foreach (var device in devices)
            {
                // Matches by substring of the device path; the first match wins, and if none
                // matches no window is shown.
                if (device.DevicePath.Contains(id.InstanceId))
                {
                    captureDevice.Load(device.Mon);
                    break;
                }
            }

            // The matched moniker now belongs to captureDevice; the other devices are released.
            foreach (var device in devices)
            {
                if (device.Mon != captureDevice.Moniker)
                {
                    device.Dispose();
                }
            }

            if (captureDevice.Filter is not null)
            {
                var axisFilter = captureDevice.Filter as Private.IAxPropertySet;

                if (axisFilter is not null)
                {
                    // Lower the stream buffering level to minimize delay in this in-process filter.
                    axisFilter.SetProperty("rtp_delay", streamBufferSizeMs);
                    // The same buffer size in milliseconds is applied to both video and audio.
                    axisFilter.SetProperty("rtp_delay_audio", streamBufferSizeMs);
                }

                var window = new Capture.VideoPreview.VideoWindow(captureDevice.Filter);
                window.ShowDialog();
            }
        }
    }

    /// <summary>Aborts any sync operation of all capture devices, releases them and clears the device list.</summary>
    public void Dispose()
    {
        foreach (var id in this.captureDevices.Keys)
        {
            this.Abort(new CaptureDeviceId(id));
            this.captureDevices[id].Dispose();
        }
        this.captureDevices.Clear();
    }

    /// <summary>Determines whether a capture device is an RTP capture channel.</summary>
    /// <remarks>
    /// If it is a virtual device the IBaseFilter will be null. In that case detect by reading the "CLSID" property
    /// from the objects IPropertyBag.
    /// </remarks>
    /// <param name="captureDevice">The capture device to check</param>
    /// <returns>True if the capture device is an RTP capture channel; otherwise false.</returns>
    private bool IsAxisCaptureChannel(Private.CapDevice captureDevice)
    {
        if (captureDevice.Filter is null)
        {
            // Without a bound filter the class is read from the stored CLSID entry; a missing
            // entry counts as not a capture channel.
            int hr = captureDevice.PropertyBag.Read("CLSID", out object value, null);
            if (hr != 0)
            {
                return false;
            }

            string clsid = (string)value!;
            // An ordinal comparison, so the stored text must match this case exactly.
            if (clsid != axisRtpCaptureFilterGuid.ToString("B").ToUpperInvariant())
            {
                return false;
            }
        }
        else if (captureDevice.Filter is not Private.IAxCapChannel)
        {
            return false;
        }

        return true;
    }

    /// <summary>Throws an exception if the identifier is invalid.</summary>
    /// <exception cref="InvalidChannelIdentifierException">thrown if the identifier doesn't reference a valid channel</exception>
    /// <param name="id">A value defining the unique identifier of the channel</param>
    private void ThrowOnInvalidIdentifier(CaptureDeviceId id)
    {
        if (!this.isInitialized)
        {
            throw new Exception("Not initialized. Call GetDevices method first.");
        }

        if (!this.captureDevices.ContainsKey(id.InstanceId))
        {
            throw new InvalidChannelIdentifierException(Properties.Resources.ErrorChannelNotFound);
        }
    }

    /// <summary>Create a filter definition for the RegisterFilter method.</summary>
    /// <returns>The RegFilter2 structure that defines the captureDevice</returns>
    private Private.RegFilter2 CreateFilterInfo()
    {
        // Any category other than audio input is registered as video.
        bool isAudio = this.filterCategory == FilterCategory.AudioInputDevice;
        Guid guidMajorType = isAudio ? MediaType.Audio : MediaType.Video;
        IntPtr pGuidMajorType = Marshal.AllocHGlobal(Marshal.SizeOf(guidMajorType));
        Marshal.StructureToPtr(guidMajorType, pGuidMajorType, false);

        IntPtr pGuidMinorType = Marshal.AllocHGlobal(Marshal.SizeOf(Guid.Empty));
        Marshal.StructureToPtr(Guid.Empty, pGuidMinorType, false);

        var regPinType = new Private.RegPinTypes();
        regPinType.MajorType = pGuidMajorType;
        regPinType.MinorType = pGuidMinorType;
        IntPtr pRegPinType = Marshal.AllocHGlobal(Marshal.SizeOf(regPinType));
        Marshal.StructureToPtr(regPinType, pRegPinType, false);

        var regFilterPins = new Private.RegFilterPins();
        regFilterPins.Name = isAudio ? "Audio" : "Video";
        regFilterPins.Rendered = false;
        regFilterPins.Output = true;
        // One output pin with Zero and Many set, so the filter may expose zero or more instances
        // of it.
        regFilterPins.Zero = true;
        regFilterPins.Many = true;
        regFilterPins.ConnectsToFilter = IntPtr.Zero;
        regFilterPins.ConnectsToPin = string.Empty;
        regFilterPins.MediaType = pRegPinType;
        // Exactly one media type with a null-GUID minor type, which matches any subtype of the
        // major type.
        regFilterPins.MediaTypeCount = 1;
        IntPtr pRegFilterPins = Marshal.AllocHGlobal(Marshal.SizeOf(regFilterPins));
        Marshal.StructureToPtr(regFilterPins, pRegFilterPins, false);

        var info = new Private.RegFilter2();
        info.Version = 1;
        // DoNotUse keeps the filter out of automatic graph building; applications pick it by
        // category.
        info.Merit = (int)Merit.DoNotUse;
        info.PinCount = 1;
        info.Pins = pRegFilterPins;

        // Returns four HGlobal blocks that the caller must release with FreeFilterInfo.
        return info;
    }

    /// <summary>Frees the memory allocated in CreateFilterInfo().</summary>
    /// <param name="regFilter2">Filter info to free</param>
    private void FreeFilterInfo(Private.RegFilter2 regFilter2)
    {
        // Frees by reading back the pointers from unmanaged memory, so it needs the exact layout
        // CreateFilterInfo wrote.
        Private.RegFilterPins pins = (Private.RegFilterPins)Marshal.PtrToStructure(regFilter2.Pins, typeof(Private.RegFilterPins))!;
        Private.RegPinTypes types = (Private.RegPinTypes)Marshal.PtrToStructure(pins.MediaType, typeof(Private.RegPinTypes))!;
        Marshal.FreeHGlobal(types.MajorType);
        Marshal.FreeHGlobal(types.MinorType);
        Marshal.FreeHGlobal(pins.MediaType);
        Marshal.FreeHGlobal(regFilter2.Pins);
    }

    /// <summary>
    /// Sets the device path as a device property due to a bug in the driver.
    /// </summary>
    /// <param name="captureDevice">Device for which to set the DevicePath property</param>
    private void SetDevicePathProperty(Private.CapDevice captureDevice)
    {
        // The RegisterFilter method will discard the devicepath property in the Moniker. Add it to the property bag after registration.
        if (captureDevice.PropertyBag.Read("DevicePath", out object devicePath, null) != 0)
        {
            // Only written when missing, so a stored value is never overwritten.
            object devicePathValue = captureDevice.DevicePath;
            DsError.ThrowExceptionForHR(captureDevice.PropertyBag.Write("DevicePath", ref devicePathValue));
        }
    }
}
}
