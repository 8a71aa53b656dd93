// Stand-in for the portfolio common library: settings kept in the registry, and enum names for combo boxes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Win32;
using SimplesNet.GridUISettings;

namespace PortfolioCommon
{
  /// <summary>Values kept as XML under HKEY_CURRENT_USER\SubKeyPath, one registry value per name.</summary>
  public static class RegistryUtils
  {
    public const string SubKeyPath = @"Software\PortfolioBacktester";

    /// <summary>The stored value, or def when none is stored.</summary>
    public static T LoadParam<T>(string name, T def)
    {
      using (var key = Registry.CurrentUser.OpenSubKey(SubKeyPath))
      {
        var xml = key?.GetValue(name) as string;
        if (xml == null)
          return def;
        using (var reader = new StringReader(xml))
          return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
      }
    }

    public static void SaveParam<T>(string name, T value)
    {
      using (var key = Registry.CurrentUser.CreateSubKey(SubKeyPath))
      using (var writer = new StringWriter())
      {
        new XmlSerializer(typeof(T)).Serialize(writer, value);
        key.SetValue(name, writer.ToString());
      }
    }
  }

  /// <summary>A column's width and its share of the grid's width.</summary>
  public class ColWidth
  {
    public bool IsFixed { get; set; }
    public int Width { get; set; }
    public double Pcnt { get; set; }
  }

  /// <summary>The widths of a grid's columns, as stored.</summary>
  public class ColSettings
  {
    public ColSettings()
    {
      Cols = new List<ColWidth>();
    }

    public ColSettings(List<ColWidth> cols)
    {
      Cols = cols;
    }

    public List<ColWidth> Cols { get; set; }
  }

  /// <summary>The default currency of new portfolios.</summary>
  public static class PrefCurrency
  {
    const string Name = "DefaultCurrency";

    public static bool DefaultIsEmpty
    {
      get { return string.IsNullOrEmpty(Default); }
    }

    /// <summary>The currency new portfolios start with; null while none is stored.</summary>
    public static string Default
    {
      get { return RegistryUtils.LoadParam<string>(Name, null); }
    }

    public static void SaveAsDefault(string currency)
    {
      RegistryUtils.SaveParam(Name, currency);
    }
  }

  /// <summary>Settings shared by the whole program: the looks of the real-time grids, kept in the registry.</summary>
  public sealed class GlobalSettings
  {
    const string Columns = "Instrument FlatPosition LongPosition ShortPosition FlatOpenPL PositiveOpenPL NegativeOpenPL "
      + "FlatNetProfit PositiveNetProfit NegativeNetProfit FlatRiskCapital PositiveRiskCapital FlatEquity PositiveEquity "
      + "NegativeEquity CustomText";

    public static readonly GlobalSettings Instance = new GlobalSettings();

    GlobalSettings()
    {
    }

    public GridSettingsRegistry RTBackTest_Grid { get; } = new GridSettingsRegistry(RegistryUtils.SubKeyPath + @"\RTBackTest", Columns.Split(' '));
    public GridSettingsRegistry AutoTrading_Grid { get; } = new GridSettingsRegistry(RegistryUtils.SubKeyPath + @"\AutoTrading", Columns.Split(' '));
  }

  /// <summary>Names for the values of an enum, given in the order of the values.</summary>
  public class EnumStringinized<T> where T : struct, Enum
  {
    readonly T[] values = (T[])Enum.GetValues(typeof(T));
    readonly string[] names;

    public EnumStringinized(string[] names)
    {
      if (names.Length != values.Length)
        throw new ArgumentException("One name is needed for each value of " + typeof(T).Name);
      this.names = names;
    }

    public int GetIndex(T value)
    {
      return Array.IndexOf(values, value);
    }

    public T GetValueByIndex(int index)
    {
      return values[index];
    }

    public static explicit operator string[](EnumStringinized<T> e)
    {
      return e.names.ToArray();
    }
  }
}
