namespace ObvaDex.Properties {
    
    
    // This class allows you to handle specific events on the settings class.
    internal sealed partial class Settings {
        
        public Settings() {
            // Mono writes a setting that still holds its default value as an empty one, which
            // then reads back empty; giving every setting its value again before saving makes
            // it write them all.
            this.SettingsSaving += (sender, e) => {
                foreach (global::System.Configuration.SettingsProperty property in this.Properties) {
                    this[property.Name] = this[property.Name];
                }
            };
        }
    }
}
