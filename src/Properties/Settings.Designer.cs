namespace StreamingAssistant.Properties
{
    using System;
    using System.Configuration;

    /// <summary>The user's settings, kept between runs by Save().</summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [UserScopedSetting]
        [DefaultSettingValue("0001-01-01T00:00:00")]
        public DateTime LastCheckForUpdate
        {
            get => (DateTime)this[nameof(LastCheckForUpdate)];
            set => this[nameof(LastCheckForUpdate)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LatestVersion
        {
            get => (string)this[nameof(LatestVersion)];
            set => this[nameof(LatestVersion)] = value;
        }

        [UserScopedSetting]
        public Uri DownloadLink
        {
            get => (Uri)this[nameof(DownloadLink)];
            set => this[nameof(DownloadLink)] = value;
        }
    }
}
