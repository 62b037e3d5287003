/*
 * Wraps one DirectShow device moniker. Load keeps the moniker, reads its display name as the
 * device path, takes the last path segment as the instance id, binds the property bag and then
 * tries to bind a filter, leaving Filter null when that bind fails. Dispose releases whatever COM
 * objects are held and nulls them, so calling it twice does nothing. Properties are unset until
 * Load has run.
 */
namespace StreamingAssistant.Capture.Device.Private
{
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;
using DirectShowLib;
using Axis.LoggerRegistryConfig;
using System.Security;

/// <summary>
/// Internal representation of a captured device.
/// </summary>
internal class CapDevice : IDisposable
{
    /// <summary>
    /// Greedy ".*\\" consumes up to the last backslash, so group 1 is the final segment: for
    /// "a\b\c" it is "c". A path with no backslash does not match.
    /// </summary>
    private readonly static Regex instanceNameRegEx = new Regex(@".*\\(.*)$");

    public CapDevice()
    {
    }

    public string InstanceId { get; private set; }

    public string DevicePath { get; private set; }

    /// <summary>
    /// The DirectShow moniker. Contains all registry properties needed to create a filter of a device.
    /// </summary>
    public IMoniker Moniker { get; private set; }

    /// <summary>
    /// The DirectShow property bag of a device. Contains all properties that can be retrieved/set using
    /// captureDevice.GetPropertyValue() and captureDevice.SetPropertyValue()
    /// </summary>
    public IPropertyBag PropertyBag { get; private set; }

    /// <summary>
    /// The DirectShow filter of a device
    /// </summary>
    public IBaseFilter Filter { get; private set; }

    public void Load(IMoniker moniker)
    {
        // Stored before anything can throw, so a caller that disposes after a failed Load still
        // releases the moniker.
        this.Moniker = moniker;
        moniker.GetDisplayName(null, null, out var devicePath);
        this.DevicePath = devicePath;

        var matchInstanceName = instanceNameRegEx.Match(devicePath);
        if (!matchInstanceName.Success)
        {
            // Moniker and DevicePath are already set at this point, so Dispose is still needed
            // after this exception.
            throw new Exception("Could not get instance id");
        }
        this.InstanceId = matchInstanceName.Groups[1].Value;

        Guid interfaceId = typeof(IPropertyBag).GUID;
        // A failure here throws COMException out of Load, unlike the filter bind below, so a
        // device without a property bag is rejected as a whole.
        moniker.BindToStorage(null, null, ref interfaceId, out object? propertyBagObj);
        this.PropertyBag = (IPropertyBag)propertyBagObj!;

        // Filter binding can fail for devices that are not present. The caught exceptions leave
        // Filter null and only log, and callers then read properties such as CLSID from the bag
        // instead.
        try
        {
            interfaceId = typeof(IBaseFilter).GUID;
            moniker.BindToObject(null, null, ref interfaceId, out object? filterObj);
            this.Filter = (IBaseFilter)filterObj!;
        }
        catch (COMException comEx)
        {
            this.Filter = null!;
            Log.Warn("Unable to bind moniker to IBaseFilter object.", comEx);
        }
        catch (NullReferenceException nullEx)
        {
            this.Filter = null!;
            Log.Warn("Unable to bind moniker to IBaseFilter object.", nullEx);
        }
        catch (System.IO.FileNotFoundException fileEx)
        {
            this.Filter = null!;
            Log.Warn("Unable to bind moniker to IBaseFilter object.", fileEx);
        }
    }

    public void Dispose()
    {
        // Each reference is released at most once and then nulled, so a second Dispose is a no-op.
        if (this.Moniker is not null)
        {
            Marshal.ReleaseComObject(this.Moniker);
            this.Moniker = null!;
        }

        if (this.PropertyBag is not null)
        {
            Marshal.ReleaseComObject(this.PropertyBag);
            this.PropertyBag = null!;
        }

        if (this.Filter is not null)
        {
            Marshal.ReleaseComObject(this.Filter);
            this.Filter = null!;
        }
    }
}
}
