namespace CytaVan.Editor.Properties {
    using System;
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.2.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// PathとBasePathの配置に基づいてパスを構成します。
        /// </summary>
        /// <param name="value">基準を含まないパスを指定します。</param>
        /// <returns>結合されたパスが作成されます。</returns>
        public string WithBasePath(string value) {
            return System.IO.Path.Combine(string.IsNullOrWhiteSpace(Default.BasePath) ?
                                            System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) :
                                            Default.BasePath, value);
        }

        /// <summary>
        /// PathとBasePathの配置に基づいて完全な構成ファイルのパスを取得します。
        /// </summary>
        public string CompleteConfigurationFilePath { get { return WithBasePath(Default.ConfigurationFilePath); } }

        /// <summary>
        /// PathとBasePathの配置に基づいて完全な声質ファイルのパスを取得します。
        /// </summary>
        public string CompletePersonalityFilePath { get { return WithBasePath(Default.PersonalityFilePath); } }

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Settings\\Configuration.xml")]
        public string ConfigurationFilePath {
            get {
                return ((string)(this["ConfigurationFilePath"]));
            }
            set {
                this["ConfigurationFilePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Settings\\Personality.xml")]
        public string PersonalityFilePath {
            get {
                return ((string)(this["PersonalityFilePath"]));
            }
            set {
                this["PersonalityFilePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("..\\..")]
        public string BasePath {
            get {
                return ((string)(this["BasePath"]));
            }
            set {
                this["BasePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLS" +
            "chema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public global::System.Collections.Specialized.StringCollection RecentFileHistory {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentFileHistory"]));
            }
            set {
                this["RecentFileHistory"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int MaxRecentFileHistory {
            get {
                return ((int)(this["MaxRecentFileHistory"]));
            }
            set {
                this["MaxRecentFileHistory"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastEditedFile {
            get {
                return ((string)(this["LastEditedFile"]));
            }
            set {
                this["LastEditedFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SuddenDeath {
            get {
                return ((bool)(this["SuddenDeath"]));
            }
            set {
                this["SuddenDeath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool OutputLAB {
            get {
                return ((bool)(this["OutputLAB"]));
            }
            set {
                this["OutputLAB"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://official.example/")]
        public string OfficialSiteURL {
            get {
                return ((string)(this["OfficialSiteURL"]));
            }
            set {
                this["OfficialSiteURL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.DateTime LastUpdateCheck {
            get {
                return ((global::System.DateTime)(this["LastUpdateCheck"]));
            }
            set {
                this["LastUpdateCheck"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://guide.example/")]
        public string OnlineHelpURL {
            get {
                return ((string)(this["OnlineHelpURL"]));
            }
            set {
                this["OnlineHelpURL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("6833bd9a-7d45-4666-9f72-51a1fde9a1cd")]
        public global::System.Guid ProductCode {
            get {
                return ((global::System.Guid)(this["ProductCode"]));
            }
            set {
                this["ProductCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://shop.example/catalogue/product/")]
        public string PurchaseSiteURL {
            get {
                return ((string)(this["PurchaseSiteURL"]));
            }
            set {
                this["PurchaseSiteURL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200")]
        public int MaxTextLengthPerLine {
            get {
                return ((int)(this["MaxTextLengthPerLine"]));
            }
            set {
                this["MaxTextLengthPerLine"] = value;
            }
        }
    }
}
