namespace taltaren.Properties
{
    /// <summary>
    /// The user-scoped precision values of MainWindow, saved between sessions.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double X1
        {
            get
            {
                return ((double)(this["X1"]));
            }
            set
            {
                this["X1"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double Y1
        {
            get
            {
                return ((double)(this["Y1"]));
            }
            set
            {
                this["Y1"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double X2
        {
            get
            {
                return ((double)(this["X2"]));
            }
            set
            {
                this["X2"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double Y2
        {
            get
            {
                return ((double)(this["Y2"]));
            }
            set
            {
                this["Y2"] = value;
            }
        }
    }
}
