// Stand-in for the portfolio engine's commands, keyed by the name of the program's command id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PMAdapterInterface;
using PMAdapterInterface.commands;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;

namespace PortfolioManagerAdapter
{
  sealed class Command : IDynamicCommand
  {
    readonly Func<bool> enabled;
    readonly Action<object> action;

    internal Command(Func<bool> enabled, Action<object> action)
    {
      this.enabled = enabled;
      this.action = action;
    }

    public bool Enabled { get { return enabled(); } }
    public bool EnabledAlways { get { return false; } }
    public event ChangesHandler Changed;

    public void Do()
    {
      Do(null);
    }

    /// <summary>Does nothing while disabled.</summary>
    public void Do(object data)
    {
      if (enabled())
        action(data);
    }

    internal void Raise()
    {
      Changed?.Invoke(null);
    }
  }

  /// <summary>
  /// The commands act on the environment's selection: CurrentSymbols (cells, per strategy),
  /// CurrentSymbolList (whole strategies) and CurrentSignals. Editing is refused while a
  /// real-time or autotrading run goes on.
  /// </summary>
  sealed class PortfolioCommands : IPortfolioCommands
  {
    const int Columns = PortfolioManager.Columns;

    /// <summary>What the tree's copy commands hold, shared by every workspace.</summary>
    static List<string[]> copiedRows;
    static List<Tuple<string, bool>> copiedSignals;
    /// <summary>The grid's copy when the system clipboard cannot be used.</summary>
    static string copiedText;

    readonly PortfolioManager pm;
    readonly Dictionary<string, Command> commands = new Dictionary<string, Command>();
    bool erroneousShown;
    string lastRun, lastOptimization;

    internal PortfolioCommands(PortfolioManager pm)
    {
      this.pm = pm;
      Env.DataMediator.Subscribe(ChangesCategory.GridSelectionChanged, OnSelection);
      Env.DataMediator.Subscribe(ChangesCategory.TreeSelectionChanged, OnSelection);
    }

    IEnvironment Env { get { return pm.Env; } }

    internal void Detach()
    {
      Env.DataMediator.UnSubscribe(ChangesCategory.GridSelectionChanged, OnSelection);
      Env.DataMediator.UnSubscribe(ChangesCategory.TreeSelectionChanged, OnSelection);
    }

    void OnSelection(object data)
    {
      Refresh();
    }

    public ICommand GetCommand(Enum id)
    {
      Command command;
      if (!commands.TryGetValue(id.ToString(), out command))
        commands[id.ToString()] = command = Create(id.ToString());
      return command;
    }

    /// <summary>A new command of that id, not kept here; it acts on the selection like the kept one.</summary>
    public IDynamicCommand CreateDynamicCommand(Enum id, ICurrentContext context)
    {
      return Create(id.ToString());
    }

    public void Refresh()
    {
      foreach (var command in commands.Values.ToList())
        command.Raise();
    }

    /// <summary>Highlighted rows may no longer exist once rows or strategies moved.</summary>
    internal void ForgetErroneousRows()
    {
      erroneousShown = false;
    }

    Command Create(string name)
    {
      switch (name)
      {
        // Strategies
        case "AddStrategy": return New(Editable, d => AddStrategy(d as string));
        case "RemoveStrategy": return New(() => Editable() && pm.List.Count > 1 && Target() >= 0, d => { if (Dialogs.Confirm("Delete Strategy", "Do you really want to delete the strategy \"" + pm.List[Target()].Name + "\"?")) RemoveStrategy(Target()); });
        case "MoveStrategyUp": return New(() => Editable() && Target() > 0, d => MoveStrategy(Target(), -1));
        case "MoveStrategyDown": return New(() => Editable() && Target() >= 0 && Target() < pm.List.Count - 1, d => MoveStrategy(Target(), 1));
        case "CloneStrategy": return New(() => Editable() && Target() >= 0, d => CloneStrategy(Target()));
        case "ShowStrategyProperties": return New(() => Editable() && Target() >= 0, d => ShowStrategyProperties(Target()));

        // Symbols
        case "ManualEditSymbol": return New(() => Editable() && Cells().Count > 0, d => { if (d is string) SetCells(FirstCell(), (string)d); });
        case "FormatInstrumentsWithAdding": return New(() => Editable() && Cells().Count > 0, d => PickInto(FirstCell()));
        case "FormatSymbolsWithoutAdding": return New(() => Editable() && FilledCells().Count > 0, d => PickInto(FilledCells()));
        case "FormatTradeableInstrument": return New(() => Editable() && Cells().Count > 0, d => PickInto(RowCell(0)));
        case "InsertTradeableSymbol": return New(() => Editable() && Target() >= 0, d => InsertTradeable(Target()));
        case "InsertInformationalSymbol": return New(() => Editable() && FreeInformational() != null, d => PickInto(FreeInformational()));
        case "ClearInstrument": return New(() => Editable() && FilledCells().Count > 0, d => SetCells(FilledCells(), ""));
        case "DeleteRow":
        case "RemoveTradeableInstrument": return New(() => Editable() && SelectedRows().Count > 0, d => DeleteRows());
        case "MoveTradeableSymbolUp": return New(() => CanMoveRows(-1), d => MoveRows(-1));
        case "MoveTradeableSymbolDown": return New(() => CanMoveRows(1), d => MoveRows(1));
        case "MoveInformationSymbolUp": return New(() => Editable() && InformationalNeighbour(-1) > 0, d => MoveInformational(-1));
        case "MoveInformationSymbolDown": return New(() => Editable() && InformationalNeighbour(1) > 0, d => MoveInformational(1));
        case "CopyGridSymbolsToClipboard": return New(() => Cells().Count > 0, d => CopyCells());
        case "PasteGridSymbolsFromClipboard": return New(() => Editable() && Cells().Count > 0, d => PasteCells());
        case "ImportInstrumentList": return New(() => Editable() && Target() >= 0, d => ImportList(Target()));
        case "ExportInstrumentList": return New(() => Target() >= 0, d => ExportList(Target()));

        // The tree's copy and paste
        case "CopySymbolList": return New(() => Target() >= 0, d => Copy(pm.List[Target()].Rows.Take(pm.List[Target()].Used), null));
        case "CopySymbolsRow": return New(() => SelectedRows().Count > 0, d => Copy(SelectedRows().Select(sr => pm.List[sr.Item1].Rows[sr.Item2]), null));
        case "CopySignalList": return New(() => Target() >= 0 && pm.List[Target()].SignalList.Count > 0, d => Copy(null, pm.List[Target()].SignalList));
        case "CopySignal": return New(() => SelectedSignals().Count > 0, d => Copy(null, SelectedSignals().Select(p => pm.List[p.StrategyID].SignalList[p.Index])));
        case "PasteToStrategy": return New(() => Editable() && Target() >= 0 && (copiedRows != null || copiedSignals != null), d => OverwriteStrategy(Target()));
        case "PasteToSymbolList": return New(() => Editable() && Target() >= 0 && copiedRows != null, d => PasteRows(Target(), -1));
        case "PasteToTradeableSymbol": return New(() => Editable() && Cells().Count > 0 && copiedRows != null, d => PasteRows(Cells()[0].S, Cells()[0].R0));
        case "PasteToSignalList": return New(() => Editable() && Target() >= 0 && copiedSignals != null, d => PasteSignals(Target()));

        // Signals
        case "AddSignals": return New(() => Editable() && Target() >= 0 && Catalogue.Signals.Count > 0, d => AddSignals(Target()));
        case "ShowStrategySignals": return New(() => Editable() && Target() >= 0 && pm.List[Target()].SignalList.Count > 0, d => ShowSignals(Target()));
        case "RemoveSignal": return New(() => Editable() && SelectedSignals().Count > 0, d => RemoveSignals());
        case "FormatSignal": return New(() => Editable() && SelectedSignals().Count > 0 && Catalogue.Signals.Count > 0, d => FormatSignal(SelectedSignals()[0]));
        case "MoveSignalUp": return New(() => Editable() && SignalNeighbour(-1), d => MoveSignal(-1));
        case "MoveSignalDown": return New(() => Editable() && SignalNeighbour(1), d => MoveSignal(1));
        case "OpenSignal": return New(() => SelectedSignals().Count > 0, d => OpenSignal(SelectedSignals()[0]));

        // Runs and reports
        case "BackTest": return New(Editable, d => Run("Backtest", null));
        case "Optimize": return New(Editable, d => Run("Optimization", null));
        case "RTBackTest": return New(Editable, d => Run("Real-time backtest", Mode.LiveTrading));
        case "AutoTrade": return New(Editable, d => Run("Autotrading", Mode.Autotrading));
        case "FinishRT": return New(() => Env.IsCurrentModeATorRT, d => FinishRT());
        case "ShowPerformanceReport": return New(() => lastRun != null, d => Dialogs.ShowText("Performance Report", lastRun));
        case "ShowOptimizationReport":
        case "ShowClassicOptimizationReport": return New(() => lastOptimization != null, d => Dialogs.ShowText("Optimization Report", lastOptimization));
        case "ShowWFOOptimizationReport": return New(() => lastOptimization != null, d => Dialogs.ShowText("Walk-Forward Optimization Report", lastOptimization));
      }
      throw new ArgumentException("The engine has no command " + name + ".");
    }

    static Command New(Func<bool> enabled, Action<object> action)
    {
      return new Command(enabled, action);
    }

    #region Selection

    struct Cell
    {
      public int S, R0, R1, C0, C1;
    }

    bool Editable()
    {
      return !Env.IsCurrentModeATorRT;
    }

    /// <summary>The selected ranges, open bounds closed and clipped to each strategy's grid.</summary>
    List<Cell> Cells()
    {
      var cells = new List<Cell>();
      foreach (var o in Env.CurrentSymbols)
      {
        if (o.ID < 0 || o.ID >= pm.List.Count)
          continue;
        int rows = pm.List[o.ID].Rows.Count;
        var c = new Cell
        {
          S = o.ID,
          R0 = Math.Max(0, o.Range.From.Row),
          C0 = Math.Max(0, o.Range.From.Column),
          R1 = o.Range.To.Row < 0 ? rows - 1 : Math.Min(o.Range.To.Row, rows - 1),
          C1 = o.Range.To.Column < 0 ? Columns - 1 : Math.Min(o.Range.To.Column, Columns - 1),
        };
        if (c.R0 <= c.R1 && c.C0 <= c.C1)
          cells.Add(c);
      }
      return cells;
    }

    static Cell One(int s, int r, int c)
    {
      return new Cell { S = s, R0 = r, R1 = r, C0 = c, C1 = c };
    }

    /// <summary>The current cell: the start of the first selected range.</summary>
    List<Cell> FirstCell()
    {
      var cells = Cells();
      return cells.Count == 0 ? cells : new List<Cell> { One(cells[0].S, cells[0].R0, cells[0].C0) };
    }

    /// <summary>The cell in column of the current row.</summary>
    List<Cell> RowCell(int column)
    {
      var cells = FirstCell();
      return cells.Count == 0 ? cells : new List<Cell> { One(cells[0].S, cells[0].R0, column) };
    }

    /// <summary>Every selected cell that holds a symbol.</summary>
    List<Cell> FilledCells()
    {
      var filled = new List<Cell>();
      foreach (var c in Cells())
        for (int r = c.R0; r <= c.R1; r++)
          for (int k = c.C0; k <= c.C1; k++)
            if (pm.List[c.S].Rows[r][k].Length != 0)
              filled.Add(One(c.S, r, k));
      return filled;
    }

    /// <summary>The first empty informational cell of the current row when it has a tradeable symbol.</summary>
    List<Cell> FreeInformational()
    {
      var cells = FirstCell();
      if (cells.Count == 0)
        return null;
      var row = pm.List[cells[0].S].Rows[cells[0].R0];
      int free = Array.IndexOf(row, "", 1);
      return row[0].Length == 0 || free < 0 ? null : new List<Cell> { One(cells[0].S, cells[0].R0, free) };
    }

    /// <summary>(strategy, row) of every selected row, in order.</summary>
    List<Tuple<int, int>> SelectedRows()
    {
      return Cells().SelectMany(c => Enumerable.Range(c.R0, c.R1 - c.R0 + 1).Select(r => Tuple.Create(c.S, r)))
        .Distinct().OrderBy(t => t.Item1).ThenBy(t => t.Item2).ToList();
    }

    /// <summary>The strategy acted on: a selected whole strategy, else the one of the selected cells or signals.</summary>
    int Target()
    {
      foreach (int s in Env.CurrentSymbolList)
        if (s >= 0 && s < pm.List.Count)
          return s;
      var cells = Cells();
      if (cells.Count > 0)
        return cells[0].S;
      var signals = SelectedSignals();
      return signals.Count > 0 ? signals[0].StrategyID : -1;
    }

    List<SignalPosition> SelectedSignals()
    {
      return Env.CurrentSignals.Where(p => p.StrategyID >= 0 && p.StrategyID < pm.List.Count
        && p.Index >= 0 && p.Index < pm.List[p.StrategyID].SignalList.Count).ToList();
    }

    void SelectCell(int s, int r, int c)
    {
      var rows = pm.List[s].Rows.Count;
      r = Math.Max(0, Math.Min(r, rows - 1));
      Env.DataMediator.SelectSymbols(new List<GridRangeOwned> { new GridRangeOwned(s, new GridRange(new GridRC(r, c), new GridRC(r, c))) });
    }

    #endregion

    #region Strategies

    void AddStrategy(string name)
    {
      pm.List.Add(new Strategy(pm, string.IsNullOrEmpty(name) ? pm.FreeName("Strategy ") : name));
      int s = pm.List.Count - 1;
      pm.StrategiesChanged(ChangeType.Added, s, s);
      SelectCell(s, 0, 0);
    }

    void RemoveStrategy(int s)
    {
      pm.List.RemoveAt(s);
      pm.StrategiesChanged(ChangeType.Deleted, s, s);
      SelectCell(Math.Min(s, pm.List.Count - 1), 0, 0);
    }

    void MoveStrategy(int s, int by)
    {
      var strategy = pm.List[s];
      pm.List.RemoveAt(s);
      pm.List.Insert(s + by, strategy);
      pm.StrategiesChanged(ChangeType.Moved, s, s + by);
      Env.DataMediator.SelectStrategyWithSymbols(new[] { s + by });
    }

    void CloneStrategy(int s)
    {
      var from = pm.List[s];
      var copy = new Strategy(pm, pm.FreeName(from.Name + " copy "));
      copy.SetEnabled(from.Enabled);
      copy.Broker = from.Broker;
      copy.Rows.Clear();
      copy.Rows.AddRange(from.Rows.Select(r => (string[])r.Clone()));
      foreach (var signal in from.SignalList)
        copy.SignalList.Append(signal.Name, signal.Enabled);
      pm.List.Insert(s + 1, copy);
      pm.StrategiesChanged(ChangeType.Added, s + 1, s + 1);
      Env.DataMediator.SelectStrategyWithSymbols(new[] { s + 1 });
    }

    void ShowStrategyProperties(int s)
    {
      var strategy = pm.List[s];
      var broker = Dialogs.Ask(strategy.Name + " - Properties", "Broker:", strategy.Broker);
      if (string.IsNullOrEmpty(broker) || broker == strategy.Broker)
        return;
      strategy.Broker = broker;
      pm.StrategyChanged(strategy, false);
    }

    #endregion

    #region Symbols

    /// <summary>Writes value into the cells, grouped by strategy; one notification per strategy.</summary>
    void SetCells(List<Cell> cells, string value)
    {
      value = Catalogue.Spell(value);
      foreach (var group in cells.GroupBy(c => c.S).ToList())
      {
        var strategy = pm.List[group.Key];
        int rows = strategy.Rows.Count;
        foreach (var c in group)
          for (int r = c.R0; r <= c.R1; r++)
            for (int k = c.C0; k <= c.C1; k++)
              strategy.Rows[r][k] = value;
        strategy.Normalize();
        pm.GridChanged(group.Key, group.Min(c => c.R0), group.Max(c => c.R1), strategy.Rows.Count != rows ? ChangeType.Added : ChangeType.ModifiedWide);
      }
    }

    /// <summary>The symbol picker: the known symbols, the first cell's symbol preselected.</summary>
    string PickSymbol(string current)
    {
      var symbols = Catalogue.Symbols;
      int at = symbols.FindIndex(e => string.Equals(e.Name, current, StringComparison.OrdinalIgnoreCase));
      var chosen = Dialogs.Choose("Select Symbol", symbols.Cast<object>().ToList(), false, at < 0 ? null : new[] { at });
      return chosen == null ? null : symbols[chosen[0]].Name;
    }

    void PickInto(List<Cell> cells)
    {
      if (cells == null || cells.Count == 0)
        return;
      var symbol = PickSymbol(pm.List[cells[0].S].Rows[cells[0].R0][cells[0].C0]);
      if (symbol != null)
        SetCells(cells, symbol);
    }

    /// <summary>Inserts a row with a picked tradeable symbol at the current row, or after the last used row.</summary>
    void InsertTradeable(int s)
    {
      var symbol = PickSymbol("");
      if (symbol == null)
        return;
      var cells = Cells().Where(c => c.S == s).ToList();
      var strategy = pm.List[s];
      int row = cells.Count > 0 && Env.CurrentSymbolList.Count == 0 ? cells[0].R0 : strategy.Used;
      var values = Strategy.EmptyRow();
      values[0] = symbol;
      strategy.Rows.Insert(row, values);
      strategy.Normalize();
      pm.GridChanged(s, row, row, ChangeType.Added);
      SelectCell(s, row, 0);
    }

    void DeleteRows()
    {
      foreach (var group in SelectedRows().GroupBy(t => t.Item1).ToList())
      {
        var strategy = pm.List[group.Key];
        foreach (var t in group.OrderByDescending(t => t.Item2))
          strategy.Rows.RemoveAt(t.Item2);
        strategy.Normalize();
        int first = group.Min(t => t.Item2);
        pm.GridChanged(group.Key, first, first, ChangeType.Deleted);
        SelectCell(group.Key, first, 0);
      }
    }

    /// <summary>Each strategy's selected rows move as one block within its used rows.</summary>
    bool CanMoveRows(int by)
    {
      if (!Editable())
        return false;
      var groups = SelectedRows().GroupBy(t => t.Item1).ToList();
      return groups.Count > 0 && groups.All(g => by < 0
        ? g.Min(t => t.Item2) > 0 && g.Min(t => t.Item2) < pm.List[g.Key].Used
        : g.Max(t => t.Item2) + 1 < pm.List[g.Key].Used);
    }

    void MoveRows(int by)
    {
      var moved = new List<GridRangeOwned>();
      foreach (var g in SelectedRows().GroupBy(t => t.Item1).ToList())
      {
        var rows = pm.List[g.Key].Rows;
        int first = g.Min(t => t.Item2), last = g.Max(t => t.Item2);
        if (by < 0)
        {
          var above = rows[first - 1];
          rows.RemoveAt(first - 1);
          rows.Insert(last, above);
        }
        else
        {
          var below = rows[last + 1];
          rows.RemoveAt(last + 1);
          rows.Insert(first, below);
        }
        pm.GridChanged(g.Key, Math.Min(first, first + by), 0, ChangeType.Moved);
      }
      foreach (var o in Env.CurrentSymbols)
      {
        var r = o.Range;
        moved.Add(new GridRangeOwned(o.ID, new GridRange(new GridRC(r.From.Row + by, r.From.Column),
          new GridRC(r.To.Row < 0 ? -1 : r.To.Row + by, r.To.Column))));
      }
      Env.DataMediator.SelectSymbols(moved);
    }

    /// <summary>The nearest informational column holding a symbol in that direction from the current cell, or -1.</summary>
    int InformationalNeighbour(int by)
    {
      var cells = FirstCell();
      if (cells.Count == 0 || cells[0].C0 == 0)
        return -1;
      var row = pm.List[cells[0].S].Rows[cells[0].R0];
      if (row[cells[0].C0].Length == 0)
        return -1;
      for (int k = cells[0].C0 + by; k >= 1 && k < Columns; k += by)
        if (row[k].Length != 0)
          return k;
      return -1;
    }

    void MoveInformational(int by)
    {
      var c = FirstCell()[0];
      int k = InformationalNeighbour(by);
      var row = pm.List[c.S].Rows[c.R0];
      var symbol = row[c.C0];
      row[c.C0] = row[k];
      row[k] = symbol;
      pm.GridChanged(c.S, c.R0, c.R0, ChangeType.ModifiedWide);
      SelectCell(c.S, c.R0, k);
    }

    /// <summary>Selected cells as text: a line per row, cells separated by tabs.</summary>
    void CopyCells()
    {
      var text = new StringBuilder();
      foreach (var c in Cells())
        for (int r = c.R0; r <= c.R1; r++)
          text.Append(string.Join("\t", pm.List[c.S].Rows[r], c.C0, c.C1 - c.C0 + 1)).Append("\r\n");
      copiedText = text.ToString();
      try
      {
        Clipboard.SetText(copiedText);
      }
      catch (Exception) { }
    }

    /// <summary>Pastes copied text from the current cell on; rows are added as needed, cells past the last column dropped.</summary>
    void PasteCells()
    {
      string text = null;
      try
      {
        if (Clipboard.ContainsText())
          text = Clipboard.GetText();
      }
      catch (Exception) { }
      text = text ?? copiedText;
      if (string.IsNullOrEmpty(text))
        return;
      var c = FirstCell()[0];
      var strategy = pm.List[c.S];
      int count = strategy.Rows.Count;
      var lines = SplitLines(text);
      for (int i = 0; i < lines.Count; i++)
      {
        while (strategy.Rows.Count <= c.R0 + i)
          strategy.Rows.Add(Strategy.EmptyRow());
        var values = lines[i].Split('\t');
        for (int j = 0; j < values.Length && c.C0 + j < Columns; j++)
          strategy.Rows[c.R0 + i][c.C0 + j] = Catalogue.Spell(values[j]);
      }
      strategy.Normalize();
      pm.GridChanged(c.S, c.R0, c.R0 + lines.Count - 1, strategy.Rows.Count != count ? ChangeType.Added : ChangeType.ModifiedWide);
    }

    static List<string> SplitLines(string text)
    {
      var lines = text.Replace("\r\n", "\n").Split('\n').ToList();
      while (lines.Count > 0 && lines[lines.Count - 1].Length == 0)
        lines.RemoveAt(lines.Count - 1);
      return lines;
    }

    /// <summary>Rows of a text file (symbols separated by tabs, commas or semicolons) added after the used rows.</summary>
    void ImportList(int s)
    {
      using (var dialog = new OpenFileDialog { Filter = "Symbol lists (*.txt)|*.txt|All files (*.*)|*.*" })
      {
        if (dialog.ShowDialog() != DialogResult.OK)
          return;
        var rows = new List<string[]>();
        foreach (var line in SplitLines(File.ReadAllText(dialog.FileName)))
        {
          var row = Strategy.EmptyRow();
          var values = line.Split('\t', ',', ';').Select(v => Catalogue.Spell(v)).Where(v => v.Length != 0).Take(Columns).ToArray();
          values.CopyTo(row, 0);
          if (values.Length != 0)
            rows.Add(row);
        }
        InsertRows(s, pm.List[s].Used, rows);
      }
    }

    void ExportList(int s)
    {
      using (var dialog = new SaveFileDialog { Filter = "Symbol lists (*.txt)|*.txt|All files (*.*)|*.*", DefaultExt = "txt" })
      {
        if (dialog.ShowDialog() != DialogResult.OK)
          return;
        var strategy = pm.List[s];
        File.WriteAllLines(dialog.FileName, strategy.Rows.Take(strategy.Used).Select(r => string.Join("\t", r).TrimEnd('\t')));
      }
    }

    void InsertRows(int s, int at, List<string[]> rows)
    {
      if (rows.Count == 0)
        return;
      var strategy = pm.List[s];
      strategy.Rows.InsertRange(at, rows.Select(r => (string[])r.Clone()));
      strategy.Normalize();
      pm.GridChanged(s, at, at, ChangeType.Added);
      SelectCell(s, at, 0);
    }

    #endregion

    #region Copy and paste of the tree

    static void Copy(IEnumerable<string[]> rows, IEnumerable<Signal> signals)
    {
      copiedRows = rows == null ? null : rows.Where(r => !Strategy.IsEmpty(r)).Select(r => (string[])r.Clone()).ToList();
      copiedSignals = signals == null ? null : signals.Select(s => Tuple.Create(s.Name, s.Enabled)).ToList();
    }

    /// <summary>Pastes the copied rows at row, or after the used rows (-1).</summary>
    void PasteRows(int s, int row)
    {
      if (copiedRows != null)
        InsertRows(s, row < 0 ? pm.List[s].Used : row, copiedRows);
    }

    /// <summary>
    /// Pasted onto a strategy, the copy takes the place of what the strategy held of its kind: its
    /// symbol rows, its signals, or both.
    /// </summary>
    void OverwriteStrategy(int s)
    {
      var strategy = pm.List[s];
      if (copiedRows != null)
      {
        strategy.Rows.Clear();
        strategy.Rows.AddRange(copiedRows.Select(r => (string[])r.Clone()));
        strategy.Normalize();
        pm.GridChanged(s, 0, 0, ChangeType.Added);
      }
      if (copiedSignals != null)
      {
        var signals = strategy.SignalList;
        while (signals.Count > copiedSignals.Count)
          signals.RemoveAt(signals.Count - 1);
        for (int i = 0; i < copiedSignals.Count; i++)
        {
          if (i < signals.Count)
            signals[i].Set(copiedSignals[i].Item1, copiedSignals[i].Item2);
          else
            signals.Append(copiedSignals[i].Item1, copiedSignals[i].Item2);
        }
        pm.SignalsChanged(strategy, 0);
      }
      Env.DataMediator.SelectStrategyWithSymbols(new[] { s });
    }

    void PasteSignals(int s)
    {
      if (copiedSignals == null || copiedSignals.Count == 0)
        return;
      var strategy = pm.List[s];
      int first = strategy.SignalList.Count;
      foreach (var signal in copiedSignals)
        strategy.SignalList.Append(signal.Item1, signal.Item2);
      pm.SignalsChanged(strategy, first);
    }

    #endregion

    #region Signals

    void AddSignals(int s)
    {
      var catalogue = Catalogue.Signals;
      var chosen = Dialogs.Choose("Add Signals", catalogue.Cast<object>().ToList(), true);
      if (chosen == null || chosen.Length == 0)
        return;
      var strategy = pm.List[s];
      int first = strategy.SignalList.Count;
      foreach (int i in chosen)
        strategy.SignalList.Append(catalogue[i].Name, true);
      pm.SignalsChanged(strategy, first);
    }

    /// <summary>The strategy's signals; the checked ones are enabled.</summary>
    void ShowSignals(int s)
    {
      var signals = pm.List[s].SignalList;
      var enabled = Enumerable.Range(0, signals.Count).Where(i => signals[i].Enabled).ToList();
      var chosen = Dialogs.Choose(pm.List[s].Name + " - Signals", signals.ConvertAll(x => (object)x.Name), true, enabled);
      if (chosen == null)
        return;
      bool changed = false;
      for (int i = 0; i < signals.Count; i++)
      {
        bool on = chosen.Contains(i);
        changed |= signals[i].Enabled != on;
        signals[i].Set(signals[i].Name, on);
      }
      if (changed)
        pm.SignalsChanged(pm.List[s], 0);
    }

    void RemoveSignals()
    {
      foreach (var group in SelectedSignals().GroupBy(p => p.StrategyID).ToList())
      {
        var strategy = pm.List[group.Key];
        foreach (var index in group.Select(p => p.Index).Distinct().OrderByDescending(i => i))
          strategy.SignalList.Delete(index);
        pm.SignalsChanged(strategy, group.Min(p => p.Index));
      }
      Env.DataMediator.SelectSignals(new List<SignalPosition>());
    }

    void FormatSignal(SignalPosition p)
    {
      var catalogue = Catalogue.Signals;
      var signal = pm.List[p.StrategyID].SignalList[p.Index];
      int at = catalogue.FindIndex(e => e.Name == signal.Name);
      var chosen = Dialogs.Choose("Select Signal", catalogue.Cast<object>().ToList(), false, at < 0 ? null : new[] { at });
      if (chosen == null || catalogue[chosen[0]].Name == signal.Name)
        return;
      signal.Set(catalogue[chosen[0]].Name, signal.Enabled);
      pm.SignalsChanged(pm.List[p.StrategyID], p.Index);
    }

    bool SignalNeighbour(int by)
    {
      var signals = SelectedSignals();
      if (signals.Count == 0)
        return false;
      int to = signals[0].Index + by;
      return to >= 0 && to < pm.List[signals[0].StrategyID].SignalList.Count;
    }

    void MoveSignal(int by)
    {
      var p = SelectedSignals()[0];
      var strategy = pm.List[p.StrategyID];
      strategy.SignalList.Swap(p.Index, p.Index + by);
      pm.SignalsChanged(strategy, Math.Min(p.Index, p.Index + by));
      Env.DataMediator.SelectSignals(new List<SignalPosition> { new SignalPosition(p.StrategyID, p.Index + by) });
    }

    void OpenSignal(SignalPosition p)
    {
      var signal = pm.List[p.StrategyID].SignalList[p.Index];
      var known = Catalogue.FindSignal(signal.Name);
      Dialogs.ShowText(signal.Name, string.Format("Signal: {0}\r\nStrategy: {1}\r\nEnabled: {2}\r\n\r\n{3}",
        signal.Name, pm.List[p.StrategyID].Name, signal.Enabled ? "yes" : "no",
        known == null ? "Not in the signal catalogue." : known.Description));
    }

    #endregion

    #region Runs

    /// <summary>
    /// Rows of enabled strategies with a tradeable symbol but no informational one are shown to the
    /// grid; the run starts only without them.
    /// </summary>
    bool Verify()
    {
      var erroneous = new List<GridRangeOwned>();
      for (int s = 0; s < pm.List.Count; s++)
      {
        if (!pm.List[s].Enabled)
          continue;
        var rows = pm.List[s].Rows;
        for (int r = 0; r < rows.Count; r++)
          if (rows[r][0].Length != 0 && rows[r].Skip(1).All(v => v.Length == 0))
            erroneous.Add(new GridRangeOwned(s, new GridRange(new GridRC(r, 0), new GridRC(r, Columns - 1))));
      }
      if (erroneous.Count > 0)
      {
        erroneousShown = true;
        pm.Notify(ChangesCategory.GridErroneousRowsSelected, erroneous);
        return false;
      }
      if (erroneousShown)
      {
        erroneousShown = false;
        pm.Notify(ChangesCategory.GridErroneousRowsSelected, null);
      }
      return true;
    }

    /// <summary>
    /// Accepts a run and records what runs for the reports. A real-time or autotrading run switches
    /// the mode (CurrentMode; the environment passes the switch on as SwitchRTModeOn and
    /// SwitchableRTIsOn) until FinishRT.
    /// </summary>
    void Run(string kind, Mode? mode)
    {
      if (!Verify())
        return;
      string text = Describe(kind);
      lastRun = text;
      if (kind == "Optimization")
        lastOptimization = text;
      Env.EventsGenerators.GetGenerator(EventsID.SALEStart).Generate(mode ?? Mode.Backtesting);
      if (mode.HasValue)
        Env.ChangesNotifier.Notify(ChangesCategory.CurrentMode, mode.Value);
      else
        Env.EventsGenerators.GetGenerator(EventsID.SALEStop).Generate(Mode.Backtesting);
      Refresh();
    }

    /// <summary>Ends the real-time or autotrading run: back to backtesting (SwitchRTModeOff through the environment).</summary>
    void FinishRT()
    {
      Env.EventsGenerators.GetGenerator(EventsID.SALEStop).Generate(Env.CurrentMode);
      Env.ChangesNotifier.Notify(ChangesCategory.ChangeCurMode2BackTest, Mode.Backtesting);
      Refresh();
    }

    /// <summary>What runs: the data range, the currency and each enabled strategy with its symbols and enabled signals.</summary>
    string Describe(string kind)
    {
      var st = pm.Settings;
      var text = new StringBuilder();
      text.AppendFormat("{0} started {1:g}\r\n", kind, DateTime.Now);
      if (st.IntervalType == IntervalType.Back)
        text.AppendFormat("Data range: {0} {1} back from {2}\r\n", st.BackInterval.Count, st.BackInterval.BT,
          st.AnchorBackInterval ? st.BackInterval.From.ToShortDateString() : "now");
      else
        text.AppendFormat("Data range: {0} to {1}\r\n", st.DateInterval.From.ToShortDateString(),
          st.AnchorDateInterval ? st.DateInterval.To.ToShortDateString() : "now");
      text.AppendFormat("Time zone: {0}\r\nCurrency: {1}\r\n", st.TimeZone, pm.Properties.Value);
      foreach (var s in pm.List.Where(s => s.Enabled))
      {
        text.AppendFormat("\r\n{0} (Broker: {1})\r\n", s.Name, s.Broker);
        foreach (var row in s.Rows.Where(r => r[0].Length != 0))
          text.AppendFormat("  {0}: {1}\r\n", row[0], string.Join(", ", row.Skip(1).Where(v => v.Length != 0)));
        text.AppendFormat("  Signals: {0}\r\n", string.Join(", ", s.SignalList.FindAll(x => x.Enabled).Select(x => x.Name)));
      }
      return text.ToString();
    }

    #endregion
  }
}
