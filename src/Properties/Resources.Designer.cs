namespace StreamingAssistant.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>Typed access to the strings and images of Resources.resx.</summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager("StreamingAssistant.Properties.Resources", typeof(Resources).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string CaptureSourceNotFound => ResourceManager.GetString(nameof(CaptureSourceNotFound), Culture);
        internal static string ChannelTooltip => ResourceManager.GetString(nameof(ChannelTooltip), Culture);
        internal static string DuplicateNameError => ResourceManager.GetString(nameof(DuplicateNameError), Culture);
        internal static string EmptyNameError => ResourceManager.GetString(nameof(EmptyNameError), Culture);
        internal static string ErrorChannelNotFound => ResourceManager.GetString(nameof(ErrorChannelNotFound), Culture);
        internal static string FormatAuto => ResourceManager.GetString(nameof(FormatAuto), Culture);
        internal static string FormatScreen => ResourceManager.GetString(nameof(FormatScreen), Culture);
        internal static string FormatStandard => ResourceManager.GetString(nameof(FormatStandard), Culture);
        internal static string FormatWidescreen => ResourceManager.GetString(nameof(FormatWidescreen), Culture);
        internal static string InstallDecodersNotificationAction => ResourceManager.GetString(nameof(InstallDecodersNotificationAction), Culture);
        internal static string InstallDecodersNotificationDescription => ResourceManager.GetString(nameof(InstallDecodersNotificationDescription), Culture);
        internal static string InstallationErrorCaption => ResourceManager.GetString(nameof(InstallationErrorCaption), Culture);
        internal static string NewDevicesNotificationAction => ResourceManager.GetString(nameof(NewDevicesNotificationAction), Culture);
        internal static string NewDevicesNotificationDescription => ResourceManager.GetString(nameof(NewDevicesNotificationDescription), Culture);
        internal static string ProgramUpdateNotificationAction => ResourceManager.GetString(nameof(ProgramUpdateNotificationAction), Culture);
        internal static string ProgramUpdateNotificationDescription => ResourceManager.GetString(nameof(ProgramUpdateNotificationDescription), Culture);
        internal static string RemoveChannelPromptCaption => ResourceManager.GetString(nameof(RemoveChannelPromptCaption), Culture);
        internal static string RemoveChannelPromptMessage => ResourceManager.GetString(nameof(RemoveChannelPromptMessage), Culture);
        internal static string RetryStartService => ResourceManager.GetString(nameof(RetryStartService), Culture);
        internal static string ServiceNotInstalled => ResourceManager.GetString(nameof(ServiceNotInstalled), Culture);
        internal static string StartServiceFailed => ResourceManager.GetString(nameof(StartServiceFailed), Culture);
        internal static string StatusAborted => ResourceManager.GetString(nameof(StatusAborted), Culture);
        internal static string StatusAccessDenied => ResourceManager.GetString(nameof(StatusAccessDenied), Culture);
        internal static string StatusAuthenticationFailure => ResourceManager.GetString(nameof(StatusAuthenticationFailure), Culture);
        internal static string StatusError => ResourceManager.GetString(nameof(StatusError), Culture);
        internal static string StatusInstalling => ResourceManager.GetString(nameof(StatusInstalling), Culture);
        internal static string StatusNoContact => ResourceManager.GetString(nameof(StatusNoContact), Culture);
        internal static string StatusNotConnected => ResourceManager.GetString(nameof(StatusNotConnected), Culture);
        internal static string StatusNotInstalled => ResourceManager.GetString(nameof(StatusNotInstalled), Culture);
        internal static string StatusOK => ResourceManager.GetString(nameof(StatusOK), Culture);
        internal static string StatusOKRepaired => ResourceManager.GetString(nameof(StatusOKRepaired), Culture);
        internal static string StatusOKUpdated => ResourceManager.GetString(nameof(StatusOKUpdated), Culture);
        internal static string StatusRefreshing => ResourceManager.GetString(nameof(StatusRefreshing), Culture);
        internal static string X64BitNotification => ResourceManager.GetString(nameof(X64BitNotification), Culture);

        internal static Bitmap Add_32x32 => (Bitmap)ResourceManager.GetObject(nameof(Add_32x32), Culture);
        internal static Bitmap Audio => (Bitmap)ResourceManager.GetObject(nameof(Audio), Culture);
        internal static Bitmap AudioWhite => (Bitmap)ResourceManager.GetObject(nameof(AudioWhite), Culture);
        internal static Bitmap AuxiliaryDevice_32x32 => (Bitmap)ResourceManager.GetObject(nameof(AuxiliaryDevice_32x32), Culture);
        internal static Bitmap AuxiliaryDevice_64x64 => (Bitmap)ResourceManager.GetObject(nameof(AuxiliaryDevice_64x64), Culture);
        internal static Bitmap CameraWarning_32x32 => (Bitmap)ResourceManager.GetObject(nameof(CameraWarning_32x32), Culture);
        internal static Bitmap CameraWarning_64x64 => (Bitmap)ResourceManager.GetObject(nameof(CameraWarning_64x64), Culture);
        internal static Bitmap Camera_32x32 => (Bitmap)ResourceManager.GetObject(nameof(Camera_32x32), Culture);
        internal static Bitmap Check => (Bitmap)ResourceManager.GetObject(nameof(Check), Culture);
        internal static Bitmap CheckWhite => (Bitmap)ResourceManager.GetObject(nameof(CheckWhite), Culture);
        internal static Bitmap DefaultCheck => (Bitmap)ResourceManager.GetObject(nameof(DefaultCheck), Culture);
        internal static Bitmap EditSettings_32x32 => (Bitmap)ResourceManager.GetObject(nameof(EditSettings_32x32), Culture);
        internal static Bitmap Edit_16x16 => (Bitmap)ResourceManager.GetObject(nameof(Edit_16x16), Culture);
        internal static Bitmap Help_16x16 => (Bitmap)ResourceManager.GetObject(nameof(Help_16x16), Culture);
        internal static Bitmap Help_32x32 => (Bitmap)ResourceManager.GetObject(nameof(Help_32x32), Culture);
        internal static Bitmap Info_16x16 => (Bitmap)ResourceManager.GetObject(nameof(Info_16x16), Culture);
        internal static Bitmap JoystickDisabled => (Bitmap)ResourceManager.GetObject(nameof(JoystickDisabled), Culture);
        internal static Bitmap JoystickDisabledWhite => (Bitmap)ResourceManager.GetObject(nameof(JoystickDisabledWhite), Culture);
        internal static Bitmap JoystickEnabled => (Bitmap)ResourceManager.GetObject(nameof(JoystickEnabled), Culture);
        internal static Bitmap JoystickEnabledWhite => (Bitmap)ResourceManager.GetObject(nameof(JoystickEnabledWhite), Culture);
        internal static Bitmap Loader => (Bitmap)ResourceManager.GetObject(nameof(Loader), Culture);
        internal static Bitmap LoadingSnapshot_32x32 => (Bitmap)ResourceManager.GetObject(nameof(LoadingSnapshot_32x32), Culture);
        internal static Bitmap LoadingSnapshot_90x90 => (Bitmap)ResourceManager.GetObject(nameof(LoadingSnapshot_90x90), Culture);
        internal static Bitmap NoAudio => (Bitmap)ResourceManager.GetObject(nameof(NoAudio), Culture);
        internal static Bitmap NoAudioWhite => (Bitmap)ResourceManager.GetObject(nameof(NoAudioWhite), Culture);
        internal static Bitmap Refresh_32x32 => (Bitmap)ResourceManager.GetObject(nameof(Refresh_32x32), Culture);
        internal static Bitmap Remove_32x32 => (Bitmap)ResourceManager.GetObject(nameof(Remove_32x32), Culture);
    }
}
