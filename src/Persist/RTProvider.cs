/*
 * Persists application settings in the Windows registry through the standard SettingsProvider
 * contract. Every property is read or written under one subkey path. That path sits in the
 * current-user hive when the property carries UserScopedSettingAttribute and in the local-machine
 * hive otherwise. RTGUISettings is a serializable holder for graph properties and two layout
 * strings.
 */
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using Microsoft.Win32;
using PortfolioCommon.dialogs.controls;

namespace DormeMex.Persist
{

  [System.Serializable]
  public class RTGUISettings
  {
    public PerformanceLines graph_properties;
    public string ATOPTLayout { get; set; }
    public string StrategyDetailsLayout { get; set; }
    public RTGUISettings(){}
  }
  public class RegistrySettingsProvider : SettingsProvider
  {
    public RegistrySettingsProvider()
    {
    }
    public override string ApplicationName
    { 
      get { return System.Windows.Forms.Application.ProductName; }
      // Assignments are ignored, so the name always comes from the WinForms product name.
      set { } 
    }
    public override void Initialize(string name, NameValueCollection col)
    {
      // The provider is registered under the product name rather than the name passed in.
      base.Initialize(ApplicationName, col);
    }
    public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection propvals)
    {
      foreach (SettingsPropertyValue propval in propvals)
      {
        // Properties with no serialized value are skipped, so any earlier registry value for them
        // stays in place.
        if (propval != null && propval.SerializedValue != null)
          using (RegistryKey key = GetRegKey(propval.Property))
            key.SetValue(propval.Name, propval.SerializedValue);
      }
    }
    public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection props)
    {
      SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
      foreach (SettingsProperty prop in props)
      {
        SettingsPropertyValue value = new SettingsPropertyValue(prop);
        value.IsDirty = false;
        // RegistryKey.GetValue returns null for a missing name, which leaves the serialized value
        // null.
        using (RegistryKey key = GetRegKey(prop))
          value.SerializedValue = key.GetValue(prop.Name);
        values.Add(value);
      }
      return values;
    }
    RegistryKey GetRegKey(SettingsProperty prop)
    {
      RegistryKey root = IsUserScoped(prop) ? Registry.CurrentUser : Registry.LocalMachine;
      // CreateSubKey opens the subkey or creates it if missing; each caller disposes the returned
      // key.
      root = root.CreateSubKey(PortfolioCommon.RegistryUtils.SubKeyPath);
      return root;
    }
    bool IsUserScoped(SettingsProperty prop)
    {
      return prop.Attributes.Cast<System.Collections.DictionaryEntry>().Select(d => (System.Attribute)d.Value).OfType<UserScopedSettingAttribute>().Any();
    }
  }
}
