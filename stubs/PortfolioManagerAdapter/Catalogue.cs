// Stand-in for the portfolio engine's symbol and signal sources: plain files shipped next to the assembly.
using System;
using System.Collections.Generic;
using System.IO;
using PMAdapterInterface.portfolio;

namespace PortfolioManagerAdapter
{
  /// <summary>
  /// symbols.txt and signals.txt: one entry a line, "name&lt;TAB&gt;description", '#' starts a
  /// comment. A symbol line may add "&lt;TAB&gt;Back" or "&lt;TAB&gt;DateRange": the only data
  /// range type its data serves.
  /// </summary>
  static class Catalogue
  {
    internal sealed class Entry
    {
      public string Name;
      public string Description;
      public IntervalType? Serves;

      public override string ToString()
      {
        return Description.Length == 0 ? Name : Name + " - " + Description;
      }
    }

    static List<Entry> symbols, signals;
    static Dictionary<string, Entry> symbolsByName;

    internal static List<Entry> Symbols
    {
      get { return symbols ?? (symbols = Read("symbols.txt")); }
    }

    internal static List<Entry> Signals
    {
      get { return signals ?? (signals = Read("signals.txt")); }
    }

    /// <summary>The known symbol of that name (any case), or null.</summary>
    internal static Entry FindSymbol(string name)
    {
      if (symbolsByName == null)
      {
        var map = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
        foreach (var e in Symbols)
          map[e.Name] = e;
        symbolsByName = map;
      }
      Entry found;
      return symbolsByName.TryGetValue(name, out found) ? found : null;
    }

    /// <summary>The symbol as the catalogue spells it when known, else as typed (trimmed).</summary>
    internal static string Spell(string symbol)
    {
      symbol = symbol.Trim();
      var known = FindSymbol(symbol);
      return known != null ? known.Name : symbol;
    }

    internal static Entry FindSignal(string name)
    {
      return Signals.Find(e => e.Name == name);
    }

    static List<Entry> Read(string file)
    {
      var list = new List<Entry>();
      string path = Path.Combine(Path.GetDirectoryName(typeof(Catalogue).Assembly.Location), file);
      if (!File.Exists(path))
        return list;
      foreach (var line in File.ReadAllLines(path))
      {
        if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#", StringComparison.Ordinal))
          continue;
        var f = line.Split('\t');
        IntervalType serves;
        list.Add(new Entry
        {
          Name = f[0].Trim(),
          Description = f.Length > 1 ? f[1].Trim() : "",
          Serves = f.Length > 2 && Enum.TryParse(f[2].Trim(), out serves) ? serves : (IntervalType?)null,
        });
      }
      return list;
    }
  }
}
