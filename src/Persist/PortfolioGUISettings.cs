/*
 * Keeps window layout data (form rectangle, window state, dock layout bytes, grid width) in a
 * versioned ISerializable class, and stores it and other objects as user-scoped string settings
 * through the provider named in the attribute. When data is read back, the constructor calls V2,
 * V2 calls V1, and V1 reads the base fields. Each later layer then reads its own field only if the
 * stored version is new enough, and otherwise sets a fixed fallback. Each typed property converts
 * its object to a string with SerializeUtils and back, and its getter returns null when the
 * matching string setting is null or empty.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Runtime.Serialization;
using PowerLanguage;
using System.Windows.Forms;

namespace DormeMex.Persist
{
  [Serializable]
  public class PortfolioGUISettingsData : ISerializable
  {
    /// <summary>
    /// Written by GetObjectData and read back by V1 under the same key, so renaming a key breaks
    /// old stored data.
    /// </summary>
    public Rectangle mainFormRect;
    public FormWindowState windowState;
    public byte[] dockLayout;
    public int gridControlWidth;
    /// <summary>
    /// Field initializers run before the deserialization constructor body, and this field is never
    /// read back from storage, so after loading it is always 3 and a later save writes 3.
    /// </summary>
    public int thisClassVersion = 3;
    /// <summary>
    /// 22 and 23 apply only to new instances. Deserialized ones get either the stored value or the
    /// fallback 33 or 34.
    /// </summary>
    public int newValue = 22;
    public int newestValue = 23;

    public PortfolioGUISettingsData() {}
    /// <summary>
    /// Worked example: stored version 1 gives newValue 33 and newestValue 34, version 2 reads
    /// newValue and sets newestValue to 34, and version 3 reads both. A missing required key makes
    /// SerializationInfo throw SerializationException.
    /// </summary>
    protected PortfolioGUISettingsData(SerializationInfo info, StreamingContext context)
    {
      int nClassVersion = info.GetInt32("thisClassVersion");
      PortfolioGUISettingsData_V2(info, context);
      // This compares the current version (3) with the stored version, so newestValue is read only
      // from data saved at version 3 or higher.
      if (this.thisClassVersion > nClassVersion)
      {
        newestValue = 34;
      }
      else
      {
        newestValue = info.GetInt32("newestValue");
      }
    }

    /// <summary>
    /// Runs V1 first, then reads newValue only when the stored version is 2 or higher.
    /// </summary>
    private void PortfolioGUISettingsData_V2(SerializationInfo info, StreamingContext context)
    {
      int nClassVersion = info.GetInt32("thisClassVersion");
      PortfolioGUISettingsData_V1(info, context);
      if (nClassVersion < 2)
      {
        newValue = 33;
      }
      else
      {
        newValue = info.GetInt32("newValue");
      }
    }

    private void PortfolioGUISettingsData_V1(SerializationInfo info, StreamingContext context)
    {
      // The stored version is read and discarded. The base fields are present at every version, so
      // no branch is needed here.
      info.GetInt32("thisClassVersion");
      mainFormRect = (Rectangle)info.GetValue("mainFormRect", typeof(Rectangle));
      windowState = (FormWindowState)info.GetValue("windowState", typeof(FormWindowState));
      dockLayout = (byte[])info.GetValue("dockLayout", typeof(byte[]));
      gridControlWidth = info.GetInt32("gridControlWidth");
    }

    /// <summary>
    /// Writes every field under the keys the readers expect. Both newer keys are always written, so
    /// data saved here satisfies the version-3 read path.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("thisClassVersion", thisClassVersion);
      info.AddValue("mainFormRect", mainFormRect);
      info.AddValue("windowState", windowState);
      info.AddValue("dockLayout", dockLayout);
      info.AddValue("gridControlWidth", gridControlWidth);
      info.AddValue("newValue", newValue);
      info.AddValue("newestValue", newestValue);
    }
  }

  /// <summary>
  /// Each object-valued property is a typed view over one of the string settings declared below.
  /// Setting it serializes the object, and getting it deserializes a fresh object each time.
  /// </summary>
  [SettingsProvider("DormeMex.Persist.RegistrySettingsProvider, AlviZo")]
  public class PortfolioGUISettings : ApplicationSettingsBase
  {
    private static string ToBase64String(object _data)
    {
      return SerializeUtils.Save(_data);
    }
    private static object FromBase64String(string _data)
    {
      return SerializeUtils.Load(_data);
    }
    public PortfolioGUISettingsData GUISettings
    {
      get
      {
        if (!string.IsNullOrEmpty(GUISettings3))
        {
          // The cast throws InvalidCastException if the stored string deserializes to a different
          // type.
          return (PortfolioGUISettingsData)FromBase64String(GUISettings3);
        }
        return null;
      }
      set
      {
        GUISettings3 = ToBase64String(value);
      }
    }
    public RTGUISettings RTGUISettings
    {
      get
      {
        if(!String.IsNullOrEmpty(RTGUISettings3)){
          return (RTGUISettings)FromBase64String(RTGUISettings3);
        }
        return null;
      }
      set
      {
        RTGUISettings3 = ToBase64String(value);
      }
    }
    /// <summary>
    /// Uses the same data type as GUISettings but a separate storage slot, RTLayouts.
    /// </summary>
    public PortfolioGUISettingsData RTLaqyoutSettings
    {
      get
      {
        if (!String.IsNullOrEmpty(RTLayouts))
        {
          return (PortfolioGUISettingsData)FromBase64String(RTLayouts);
        }
        return null;
      }
      set
      {
        RTLayouts = ToBase64String(value);
      }
    }
    public PortfolioGUISettingsData ATLaqyoutSettings
    {
      get
      {
        if (!String.IsNullOrEmpty(ATLayouts))
        {
          return (PortfolioGUISettingsData)FromBase64String(ATLayouts);
        }
        return null;
      }
      set
      {
        ATLayouts = ToBase64String(value);
      }
    }

    /// <summary>
    /// The string settings return null when the property is not defined in the settings collection,
    /// so the typed getters above report that as no data instead of throwing.
    /// </summary>
    [UserScopedSetting]
    public string GUISettings3
    {
      get
      {
        try
        {
          return (string)this["GUISettings3"];
        }
        catch (SettingsPropertyNotFoundException)
        {
          return null;
        }
      }
      set
      {
        this["GUISettings3"] = value;
      }
    }
    [UserScopedSetting]
    public string RTGUISettings3
    {
      get
      {
        try
        {
          return (string)this["RTGUISettings3"];
        }
        catch (SettingsPropertyNotFoundException)
        {
          return null;
        }
      }
      set
      {
        this["RTGUISettings3"] = value;
      }
    }
    [UserScopedSetting]
    public string RTLayouts
    {
      get
      {
        try
        {
          return (string)this["RTLayouts"];
        }
        catch (SettingsPropertyNotFoundException)
        {
          return null;
        }
      }
      set
      {
        this["RTLayouts"] = value;
      }
    }
    [UserScopedSetting]
    public string ATLayouts
    {
      get
      {
        try
        {
          return (string)this["ATLayouts"];
        }
        catch (SettingsPropertyNotFoundException)
        {
          return null;
        }
      }
      set
      {
        this["ATLayouts"] = value;
      }
    }
  }
}
