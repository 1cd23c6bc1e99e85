/*
 * Four per-user values (amplifier model, autoconnect flag, port name, USB choice) come from the
 * settings base class. Each property reads and writes the base indexer under its own name and
 * falls back to its attribute default.
 */
using System.Configuration;

namespace DigiLoop.Properties
{
    /// <summary>
    /// The user settings kept between runs, read and written through AppState.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single shared instance so its indexer can be used from more than
        /// one thread.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The indexer key must match the property name. The default text is converted to the
        /// property type, so "False" becomes false.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("DL210")]
        public string AmpModel
        {
            get { return (string)this["AmpModel"]; }
            set { this["AmpModel"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Autoconnect
        {
            get { return (bool)this["Autoconnect"]; }
            set { this["Autoconnect"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PortName
        {
            get { return (string)this["PortName"]; }
            set { this["PortName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseUsb
        {
            get { return (bool)this["UseUsb"]; }
            set { this["UseUsb"] = value; }
        }
    }
}
