// Stand-in for the portfolio engine: the portfolio, its strategies, symbol grids, signals and settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using PMAdapterInterface;
using PMAdapterInterface.commands;
using PMAdapterInterface.constraint;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;
using PMAdapterInterface.portfolio.data;
using PMAdapterInterface.strategy;

namespace PortfolioManagerAdapter
{
  sealed class PortfolioManager : IPortfolioManager
  {
    internal const int Columns = 10;
    internal readonly IEnvironment Env;
    internal readonly List<Strategy> List = new List<Strategy>();
    internal readonly PortfolioProperties Properties;
    internal readonly SymbolsProperties Settings = new SymbolsProperties();
    readonly PortfolioCommands commands;

    internal PortfolioManager(IEnvironment env)
    {
      Env = env;
      Properties = new PortfolioProperties(this);
      commands = new PortfolioCommands(this);
    }

    /// <summary>A new portfolio: one strategy with one empty row to type into.</summary>
    internal static PortfolioManager CreateNew(IEnvironment env)
    {
      var pm = new PortfolioManager(env);
      pm.Properties.Restore(PortfolioCommon.PrefCurrency.Default);
      pm.List.Add(new Strategy(pm, pm.FreeName("Strategy ")));
      return pm;
    }

    public IReadOnlyList<IPortfolioStrategy> Strategies { get { return List; } }
    public IPortfolioCommands Commands { get { return commands; } }
    public IPortfolioProperties PortfolioProperties { get { return Properties; } }
    public ISymbolsProperties SymbolsCommonSettings { get { return Settings; } }
    public IDefaultSymbolInfo DefaultSymbolInfo { get { return SymbolDefaults.Instance; } }

    [DllImport("ole32.dll", EntryPoint = "SetServerMode")]
    static extern void SetServerMode(int mode);

    /// <summary>Tells the data server (the native stand-in behind ole32) to switch to mode.</summary>
    public bool Apply_data_server_mode(Enum mode)
    {
      try
      {
        SetServerMode(Convert.ToInt32(mode));
        return true;
      }
      catch (DllNotFoundException) { return false; }
      catch (EntryPointNotFoundException) { return false; }
    }

    /// <summary>prefix + N with the first N from 1 that no strategy uses.</summary>
    internal string FreeName(string prefix)
    {
      for (int n = 1; ; n++)
        if (!List.Exists(s => s.Name == prefix + n))
          return prefix + n;
    }

    internal void Detach()
    {
      commands.Detach();
    }

    #region Notifications

    internal void Notify(ChangesCategory category, object data)
    {
      Env.DataMediator.Notify(category, data);
    }

    /// <summary>Marks the workspace changed and updates the commands' state.</summary>
    internal void MarkChanged()
    {
      Env.EventsGenerators.GetGenerator(EventsID.WSP_Changed).Generate(null);
      commands.Refresh();
    }

    /// <summary>
    /// Rows r0..r1 of strategy s changed in place (ModifiedWide), or rows were added, deleted or
    /// moved from r0 on: then the range stays open to the end.
    /// </summary>
    internal void GridChanged(int s, int r0, int r1, ChangeType type)
    {
      var range = type == ChangeType.ModifiedWide
        ? new GridRange(new GridRC(r0, 0), new GridRC(r1, Columns - 1))
        : new GridRange(new GridRC(r0, 0), new GridRC(-1, -1));
      if (type != ChangeType.ModifiedWide)
        commands.ForgetErroneousRows();
      var info = new GridRangeOwnedChanging(s, range, type);
      Notify(ChangesCategory.GridContentChanged, info);
      Notify(ChangesCategory.StrategyGridContentChanged, info);
      MarkChanged();
    }

    /// <summary>A strategy's own values (name, enabled, broker) changed: the tree redraws its node.</summary>
    internal void StrategyChanged(Strategy strategy, bool renamed)
    {
      int s = List.IndexOf(strategy);
      if (s < 0)
        return;
      if (renamed)
        Notify(ChangesCategory.StrategyNameChanged, new StrategyChangeInfo(ChangeType.ModifiedWide, s));
      Notify(ChangesCategory.StrategyGridContentChanged, new GridRangeOwnedChanging(s, GridRange.Start, ChangeType.ModifiedWide));
      MarkChanged();
    }

    internal void StrategiesChanged(ChangeType type, int first, int second)
    {
      commands.ForgetErroneousRows();
      Notify(ChangesCategory.StrategiesCollectionChanged, new StrategyChangeInfo(type, first, second));
      MarkChanged();
    }

    internal void SignalsChanged(Strategy strategy, int index)
    {
      int s = List.IndexOf(strategy);
      if (s < 0)
        return;
      var info = new SignalChangeInfo(s, index);
      Notify(ChangesCategory.SignalsCollectionChanged, info);
      Notify(ChangesCategory.SignalNameChanged, info);
      MarkChanged();
    }

    #endregion

    #region Bytes

    const string Magic = "PMS1";

    internal byte[] Save()
    {
      var ms = new MemoryStream();
      using (var w = new BinaryWriter(ms, Encoding.UTF8))
      {
        w.Write(Magic);
        w.Write(Properties.Value);
        var st = Settings;
        w.Write((int)st.IntervalType);
        w.Write((int)st.BackInterval.BT);
        w.Write(st.BackInterval.From.ToBinary());
        w.Write(st.BackInterval.Count);
        w.Write(st.DateInterval.From.ToBinary());
        w.Write(st.DateInterval.To.ToBinary());
        w.Write((int)st.TimeZone);
        w.Write(st.AnchorBackInterval);
        w.Write(st.AnchorDateInterval);
        w.Write(st.ServerMode == null ? "" : st.ServerMode.GetType().AssemblyQualifiedName);
        w.Write(st.ServerMode == null ? 0 : Convert.ToInt32(st.ServerMode));
        w.Write(List.Count);
        foreach (var s in List)
        {
          w.Write(s.Name);
          w.Write(s.Enabled);
          w.Write(s.Broker);
          w.Write(s.Rows.Count);
          foreach (var row in s.Rows)
            foreach (var cell in row)
              w.Write(cell);
          w.Write(s.SignalList.Count);
          foreach (var sig in s.SignalList)
          {
            w.Write(sig.Name);
            w.Write(sig.Enabled);
          }
        }
      }
      return ms.ToArray();
    }

    internal static PortfolioManager Load(IEnvironment env, byte[] data)
    {
      var pm = new PortfolioManager(env);
      using (var r = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
      {
        if (r.ReadString() != Magic)
          throw new InvalidDataException("Not a portfolio.");
        pm.Properties.Restore(r.ReadString());
        var st = pm.Settings;
        st.IntervalType = (IntervalType)r.ReadInt32();
        var bt = (SBackInterval.BackType)r.ReadInt32();
        var backFrom = DateTime.FromBinary(r.ReadInt64());
        st.BackInterval = new SBackInterval(bt, backFrom, r.ReadInt32());
        var from = DateTime.FromBinary(r.ReadInt64());
        st.DateInterval = new SDateInterval(from, DateTime.FromBinary(r.ReadInt64()));
        st.TimeZone = (TimeZoneMode)r.ReadInt32();
        st.AnchorBackInterval = r.ReadBoolean();
        st.AnchorDateInterval = r.ReadBoolean();
        var modeType = Type.GetType(r.ReadString());
        int mode = r.ReadInt32();
        st.ServerMode = modeType != null && modeType.IsEnum ? (Enum)Enum.ToObject(modeType, mode) : null;
        for (int n = r.ReadInt32(); n > 0; n--)
        {
          var s = new Strategy(pm, r.ReadString());
          s.SetEnabled(r.ReadBoolean());
          s.Broker = r.ReadString();
          s.Rows.Clear();
          for (int rows = r.ReadInt32(); rows > 0; rows--)
          {
            var row = new string[Columns];
            for (int c = 0; c < Columns; c++)
              row[c] = r.ReadString();
            s.Rows.Add(row);
          }
          s.Normalize();
          for (int k = r.ReadInt32(); k > 0; k--)
            s.SignalList.Append(r.ReadString(), r.ReadBoolean());
          pm.List.Add(s);
        }
      }
      if (pm.List.Count == 0)
        pm.List.Add(new Strategy(pm, pm.FreeName("Strategy ")));
      return pm;
    }

    #endregion
  }

  sealed class Strategy : IPortfolioStrategy, IStrategyProperties, ISymbolsGrid, IGridCells<string>, IGridCells<SymbolAttributes>
  {
    readonly PortfolioManager owner;
    string name;
    bool enabled = true;
    /// <summary>The symbol rows, Columns cells each; "" is an empty cell.</summary>
    internal readonly List<string[]> Rows = new List<string[]>();
    internal readonly SignalList SignalList;

    internal Strategy(PortfolioManager owner, string name)
    {
      this.owner = owner;
      this.name = name;
      Broker = "None";
      SignalList = new SignalList(this);
      Normalize();
    }

    internal PortfolioManager Owner { get { return owner; } }

    public string Name
    {
      get { return name; }
      set
      {
        if (string.IsNullOrEmpty(value) || name == value)
          return;
        name = value;
        owner.StrategyChanged(this, true);
      }
    }

    public bool Enabled
    {
      get { return enabled; }
      set
      {
        if (enabled == value)
          return;
        enabled = value;
        owner.StrategyChanged(this, false);
      }
    }

    internal void SetEnabled(bool value)
    {
      enabled = value;
    }

    public IStrategyProperties Properties { get { return this; } }
    public string Broker { get; internal set; }
    public ISymbolsGrid Grid { get { return this; } }
    public ISignalsCollection Signals { get { return SignalList; } }

    #region Symbol grid

    public int RowCount { get { return Rows.Count; } }
    public int ColumnCount { get { return PortfolioManager.Columns; } }
    public IGridCells<string> Strings { get { return this; } }
    public IGridCells<SymbolAttributes> Attributes { get { return this; } }

    string IGridCells<string>.this[GridRC rc] { get { return Rows[rc.Row][rc.Column]; } }
    string IGridCells<string>.this[int row, int column] { get { return Rows[row][column]; } }
    SymbolAttributes IGridCells<SymbolAttributes>.this[GridRC rc] { get { return Attribute(rc.Row, rc.Column); } }
    SymbolAttributes IGridCells<SymbolAttributes>.this[int row, int column] { get { return Attribute(row, column); } }

    /// <summary>
    /// Valid: empty or a known symbol. IncompatibleDataRange: the catalogue says the symbol's data
    /// serves only another data range type than the current one.
    /// </summary>
    SymbolAttributes Attribute(int row, int column)
    {
      string symbol = Rows[row][column];
      var known = Catalogue.FindSymbol(symbol);
      bool incompatible = known != null && known.Serves.HasValue && known.Serves.Value != owner.Settings.IntervalType;
      return new SymbolAttributes(symbol.Length == 0 || known != null, column == 0, !incompatible);
    }

    internal static string[] EmptyRow()
    {
      var row = new string[PortfolioManager.Columns];
      for (int c = 0; c < row.Length; c++)
        row[c] = "";
      return row;
    }

    internal static bool IsEmpty(string[] row)
    {
      return Array.TrueForAll(row, s => s.Length == 0);
    }

    /// <summary>The number of rows up to the last one holding a symbol.</summary>
    internal int Used
    {
      get
      {
        int n = Rows.Count;
        while (n > 0 && IsEmpty(Rows[n - 1]))
          n--;
        return n;
      }
    }

    /// <summary>Keeps an empty last row to type into.</summary>
    internal void Normalize()
    {
      if (Rows.Count == 0 || !IsEmpty(Rows[Rows.Count - 1]))
        Rows.Add(EmptyRow());
    }

    #endregion
  }

  /// <summary>
  /// A strategy's signals. The tree keeps a node per position bound to the signal object there, so
  /// reordering and removal move the values between the objects instead of moving the objects.
  /// </summary>
  sealed class SignalList : List<Signal>, ISignalsCollection
  {
    readonly Strategy owner;

    internal SignalList(Strategy owner)
    {
      this.owner = owner;
    }

    ISignal IReadOnlyList<ISignal>.this[int index] { get { return this[index]; } }

    IEnumerator<ISignal> IEnumerable<ISignal>.GetEnumerator()
    {
      return ((IEnumerable<Signal>)this).GetEnumerator();
    }

    internal void Append(string name, bool enabled)
    {
      Add(new Signal(owner, name, enabled));
    }

    internal void Swap(int i, int j)
    {
      var name = this[i].Name;
      var enabled = this[i].Enabled;
      this[i].Set(this[j].Name, this[j].Enabled);
      this[j].Set(name, enabled);
    }

    internal void Delete(int index)
    {
      for (int i = index; i < Count - 1; i++)
        this[i].Set(this[i + 1].Name, this[i + 1].Enabled);
      RemoveAt(Count - 1);
    }
  }

  sealed class Signal : ISignal
  {
    readonly Strategy owner;
    bool enabled;

    internal Signal(Strategy owner, string name, bool enabled)
    {
      this.owner = owner;
      Name = name;
      this.enabled = enabled;
    }

    public string Name { get; private set; }

    /// <summary>Refused (InvalidOperationException) while a real-time or autotrading run goes on.</summary>
    public bool Enabled
    {
      get { return enabled; }
      set
      {
        if (enabled == value)
          return;
        if (owner.Owner.Env.IsCurrentModeATorRT)
          throw new InvalidOperationException("Signals cannot be changed while trading runs.");
        enabled = value;
        owner.Owner.SignalsChanged(owner, owner.SignalList.IndexOf(this));
      }
    }

    internal void Set(string name, bool enabled)
    {
      Name = name;
      this.enabled = enabled;
    }
  }

  sealed class PortfolioProperties : IPortfolioProperties, ICurrencyValue
  {
    static readonly string[] items = { "None", "USD", "EUR", "GBP", "JPY", "CHF", "CAD", "AUD" };
    static readonly string[] signs = { "", "$", "€", "£", "¥", "CHF", "C$", "A$" };
    readonly PortfolioManager owner;
    string value = "None";

    internal PortfolioProperties(PortfolioManager owner)
    {
      this.owner = owner;
    }

    public ICurrencyValue Currency { get { return this; } }
    public IEnumerable<string> Items { get { return items; } }

    public string Value
    {
      get { return value; }
      set
      {
        if (Array.IndexOf(items, value) < 0)
          throw new ArgumentException("Unknown currency: " + value);
        if (this.value == value)
          return;
        this.value = value;
        Changed?.Invoke(this, EventArgs.Empty);
        owner.MarkChanged();
      }
    }

    internal void Restore(string saved)
    {
      if (Array.IndexOf(items, saved) >= 0)
        value = saved;
    }

    public string ValueSign { get { return signs[Array.IndexOf(items, value)]; } }

    public event EventHandler Changed;
  }

  sealed class SymbolsProperties : ISymbolsProperties
  {
    public SymbolsProperties()
    {
      IntervalType = IntervalType.Back;
      BackInterval = new SBackInterval(SBackInterval.BackType.Bars, DateTime.Today, 500);
      DateInterval = new SDateInterval(DateTime.Today.AddYears(-1), DateTime.Today);
      TimeZone = TimeZoneMode.Local;
    }

    public IntervalType IntervalType { get; set; }
    public SBackInterval BackInterval { get; set; }
    public SDateInterval DateInterval { get; set; }
    public TimeZoneMode TimeZone { get; set; }
    public bool AnchorBackInterval { get; set; }
    public bool AnchorDateInterval { get; set; }
    public Enum ServerMode { get; set; }
  }

  sealed class SymbolDefaults : IDefaultSymbolInfo, ISymbolDefaults
  {
    internal static readonly SymbolDefaults Instance = new SymbolDefaults();

    public ISymbolDefaults Defaults { get { return this; } }

    /// <summary>Symbols come from the local catalogue (symbols.txt).</summary>
    public string DataFeed { get { return "Local"; } }
  }
}
