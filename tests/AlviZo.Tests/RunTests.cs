/*
 * Drives the main form's data range window and its backtest, optimization, real-time and
 * autotrading commands. It checks what reaches the portfolio manager's settings, the reports and
 * the run windows. Private controls are read by field name through Get, and commands are run
 * through the main controller. Answers replies to modal windows from a timer while the action
 * blocks. The data server mode changes only through the mode link and its dialog. Close switches
 * the single server back to loc1 before closing, so each test starts from the same mode.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DormeMex;
using DormeMex.commands;
using DormeMex.port_man_adapter;
using PMAdapterInterface;
using PMAdapterInterface.commands;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;
using Res = DormeMex.Properties.Resources;

namespace AlviZo.Tests
{
    /// <summary>
    /// The data range window, backtest and optimization runs with their reports, real-time and
    /// autotrading runs with their windows, and the View menu.
    /// </summary>
    public class RunTests
    {
        static T Get<T>(object owner, string field)
        {
            // Only private instance fields are searched. A wrong name makes GetField return null,
            // and the call then throws.
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        static ICommand Command(MainForm form, UICommandID id)
        {
            return form.MainController.Commands.GetCommand(id);
        }

        /// <summary>
        /// Runs action; each modal window it opens goes, in turn, to the next answer (none left: it
        /// stays open). Returns the windows' texts (a message box's message).
        /// </summary>
        static string[] Answers(Action action, params Action<Form>[] answers)
        {
            // Forms already open are never answered. Each window that is answered is added to this
            // list so it is not answered twice.
            var before = Application.OpenForms.Cast<Form>().ToList();
            var seen = new System.Collections.Generic.List<string>();
            // The action blocks inside modal loops on this thread. A Windows Forms timer's ticks
            // are dispatched by those loops, so the answers come from it every 50 ms.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !before.Contains(f) && f.Visible && f.Modal);
                // Once every answer is used, later windows are left to the action. With no answers
                // at all, nothing is recorded.
                if (dialog == null || seen.Count == answers.Length)
                    return;
                before.Add(dialog);
                var field = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                // The text is recorded before the answer runs, so it is kept even when the answer
                // closes the window.
                seen.Add(field == null ? dialog.Text : (string)field.GetValue(dialog));
                answers[seen.Count - 1](dialog);
            };
            timer.Start();
            action();
            // Stops once the action returns, so windows opened afterwards are not answered.
            timer.Stop();
            Ui.Pump();
            return seen.ToArray();
        }

        static Action<Form> Reply(DialogResult result)
        {
            return dialog => dialog.DialogResult = result;
        }

        /// <summary>Runs the command; returns the message it shows (null: none).</summary>
        static string Run(MainForm form, UICommandID id)
        {
            // Only one window is answered with OK, so the result holds that window's text, or null
            // when none opened.
            return Answers(() => Command(form, id).Do(), Reply(DialogResult.OK)).SingleOrDefault();
        }

        static void Type(MainForm form, int row, int column, string symbol)
        {
            // Selects one cell of strategy 0 by its symbol-table row and column, not by grid row,
            // and hands the symbol to the manual edit command. Example: Type(form, 0, 0, ...) is
            // grid cell (3,0), as the colour checks show.
            var cell = new GridRC(row, column);
            form.Environment.DataMediator.SelectSymbols(new[] { new GridRangeOwned(0, new GridRange(cell, cell)) });
            Command(form, UICommandID.ManualEditSymbol).Do(symbol);
        }

        /// <summary>Clicks the data server mode link and answers its dialog; returns an error shown after it.</summary>
        static string SwitchServer(MainForm form, bool online, bool backfill)
        {
            // Raising OnLinkClicked with the link's first link opens the mode dialog, just as a
            // real click would.
            var link = Get<LinkLabel>(form.DataRangeWindow, "lnkLblDSMode");
            return Answers(() => Ui.Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0])), dialog =>
            {
                // The first window is the mode dialog: a radio button picks online or offline, the
                // check box sets backfilling, and the accept button confirms.
                var modes = (DormeMex.main_window.DataServerModeForm)dialog;
                (online ? modes.rdOnline : modes.rdOffline).Checked = true;
                modes.chkHistoricalData.Checked = backfill;
                modes.AcceptButton.PerformClick();
            }, Reply(DialogResult.OK)).Skip(1).SingleOrDefault();
        }

        /// <summary>The data server is one per process: tests leave it offline.</summary>
        static void Close(MainForm form)
        {
            // Resets to loc1, the offline mode, so the next test does not start online.
            form.PortfolioManager.Apply_data_server_mode(DataServerMode.loc1);
            Ui.Close(form);
        }

        static Form Report(string title)
        {
            // The report window must be open exactly once under this caption; otherwise Single
            // throws.
            return Application.OpenForms.Cast<Form>().Single(f => f.Text == title);
        }

        [Fact]
        public void DataRangeSettingsAreKeptInTheWorkspaceAndReachTheEngineWhenARunStarts()
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName() + ".pws");
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                Assert.Equal(Res.ModeTitleOffline, Get<LinkLabel>(form.DataRangeWindow, "lnkLblDSMode").Text);
                // Count 20, the second back type, the second time zone, a toggled first anchor and
                // a back date are set, then saved to a file so the reload can be checked.
                Get<TextBox>(form.DataRangeWindow, "textBoxBackNumber").Text = "20";
                Get<ComboBox>(form.DataRangeWindow, "comboBoxBackType").SelectedIndex = 1;
                Get<ComboBox>(form.DataRangeWindow, "comboBoxTimeZone").SelectedIndex = 1;
                Ui.Raise(Get<CheckBox>(form.DataRangeWindow, "buttonAnchor1"), "OnClick", EventArgs.Empty);
                Get<DateTimePicker>(form.DataRangeWindow, "dateTimePickerBack").Value = new DateTime(2020, 5, 4);
                Answers(() => Command(form, UICommandID.SavePortfolioAs).Do(), dialog =>
                {
                    dialog.Controls.OfType<ComboBox>().Single(box => box.Text == "Untitled").Text = path;
                    dialog.Controls.OfType<Button>().Single(button => button.Text == "Save").PerformClick();
                });
                form.CloseWorkspace();
                form.CreateWorkspaceImpl(WspCreateType.Load, path);
                var window = form.DataRangeWindow;
                Assert.Equal("20", Get<TextBox>(window, "textBoxBackNumber").Text);
                Assert.Equal(1, Get<ComboBox>(window, "comboBoxTimeZone").SelectedIndex);
                Assert.False(Get<CheckBox>(window, "buttonAnchor1").Checked);

                // The window's values reach SymbolsCommonSettings when a run starts; here BackTest
                // shows no message.
                Assert.Null(Run(form, UICommandID.BackTest));
                var data = form.PortfolioManager.SymbolsCommonSettings;
                // Index 1 of the back type box becomes Days, and index 1 of the time zone box
                // becomes Exchange.
                Assert.Equal(new SBackInterval(SBackInterval.BackType.Days, new DateTime(2020, 5, 4), 20), data.BackInterval);
                Assert.True(data.AnchorBackInterval);
                Assert.Equal(TimeZoneMode.Exchange, data.TimeZone);
                // An offline data mode cannot start a real-time run.
                Assert.False(window.CanStartRT);

                // A date range with its end pinned to now.
                Get<RadioButton>(window, "radioButtonDateRange").Checked = true;
                Get<DateTimePicker>(window, "dateTimePickerDateFrom").Value = new DateTime(2021, 1, 1);
                Assert.Null(Run(form, UICommandID.BackTest));
                // Choosing the date range radio switches the engine's IntervalType and passes the
                // chosen start date.
                Assert.Equal(IntervalType.DateRange, data.IntervalType);
                Assert.Equal(new DateTime(2021, 1, 1), data.DateInterval.From);
                Assert.False(data.AnchorDateInterval);
                Close(form);
            });
            System.IO.File.Delete(path);
        }

        [Theory]
        [InlineData("", "dataRange_barsBack_Invalid")]
        [InlineData("0", "dataRange_barsBack_Value_Between")]
        [InlineData("1000001", "dataRange_barsBack_Value_Between")]
        [InlineData("1000000", null)]
        public void BackCountIsCheckedBeforeARun(string count, string error)
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                // Empty text and counts outside 1 to 1000000 are refused with their resource
                // message; 1000000 is accepted. After a refusal the count stays at 500 and the
                // performance report stays disabled.
                Get<TextBox>(form.DataRangeWindow, "textBoxBackNumber").Text = count;
                Assert.Equal(error == null ? null : Res.ResourceManager.GetString(error), Run(form, UICommandID.BackTest));
                Assert.Equal(error == null ? 1000000 : 500, form.PortfolioManager.SymbolsCommonSettings.BackInterval.Count);
                Assert.Equal(error == null, Command(form, UICommandID.ShowPerformanceReport).Enabled);
                Close(form);
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RangeStartAfterItsEndIsRefused(bool pinnedEnd)
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                var window = form.DataRangeWindow;
                Get<RadioButton>(window, "radioButtonDateRange").Checked = true;
                // When pinnedEnd is false, the second anchor is toggled and the end is set to a
                // past date. Either way, a start two days from now lies after the end.
                if (!pinnedEnd)
                {
                    Ui.Raise(Get<CheckBox>(window, "buttonAnchor2"), "OnClick", EventArgs.Empty);
                    Get<DateTimePicker>(window, "dateTimePickerDateTo").Value = new DateTime(2020, 1, 1);
                }
                Get<DateTimePicker>(window, "dateTimePickerDateFrom").Value = DateTime.Now.AddDays(2);
                // Optimize is refused with dataRange_FromTo, so no optimization report becomes
                // available.
                Assert.Equal(Res.dataRange_FromTo, Run(form, UICommandID.Optimize));
                Assert.False(Command(form, UICommandID.ShowOptimizationReport).Enabled);
                Close(form);
            });
        }

        [Theory]
        [InlineData(false, false, DataServerMode.loc1, "ModeTitleOffline")]
        [InlineData(true, true, DataServerMode.dll_server1, "ModeTitleOnline")]
        [InlineData(true, false, DataServerMode.dll_server2, "ModeTitleOnlineDataBackfillingDisabled")]
        public void DataServerModeLinkSwitchesTheServer(bool online, bool backfill, DataServerMode mode, string title)
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                // The offline case first goes online, so going offline is a real switch.
                if (!online)
                    SwitchServer(form, true, true);
                Assert.Null(SwitchServer(form, online, backfill));
                var window = form.DataRangeWindow;
                Assert.Equal(mode, window.DataMode);
                Assert.Equal(Res.ResourceManager.GetString(title), Get<LinkLabel>(window, "lnkLblDSMode").Text);
                Assert.Equal(mode, form.PortfolioManager.SymbolsCommonSettings.ServerMode);
                // The server object is read from the window's auto-property backing field; its
                // Mode holds the chosen mode's int value.
                Assert.Equal((int)mode, Get<tsServer.interop.ItsServer>(window, "<_tsServer>k__BackingField").Mode);
                // Across the three cases, CanStartRT is true just for the two online modes.
                Assert.Equal(online, window.CanStartRT);
                Close(form);
            });
        }

        [Fact]
        public void BackTestShowsRowsWithoutInformationalSymbolThenRunsAndReports()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                // Row 0 holds an unknown symbol and nothing in column 1; row 1 holds MSFT with
                // $SPX.
                Type(form, 0, 0, "ZZZ");
                Type(form, 1, 0, "MSFT");
                Type(form, 1, 1, "$SPX");
                // Row 0, lacking its column 1 symbol, makes the run refuse with this message.
                Assert.Equal("Each tradeable symbol must have a corresponding informational symbol.", Run(form, UICommandID.BackTest));
                // An unknown symbol keeps its red on the flagged row.
                Assert.Equal(System.Drawing.Color.Red, form.GridWindow.Grid[3, 0].View.ForeColor);
                // Replacing the symbol runs nothing, so the performance report is not enabled yet.
                Type(form, 0, 0, "AAPL");
                Assert.False(Command(form, UICommandID.ShowPerformanceReport).Enabled);

                Type(form, 0, 1, "$NDX");
                // With both rows complete, the run shows no message and the now known symbol turns
                // blue.
                Assert.Null(Run(form, UICommandID.BackTest));
                Assert.Equal(System.Drawing.Color.Blue, form.GridWindow.Grid[3, 0].View.ForeColor);
                Assert.Null(Run(form, UICommandID.ShowPerformanceReport));
                var report = Report("Performance Report");
                // The report pairs each tradeable symbol with its informational symbol, as in
                // "AAPL: $NDX".
                Assert.Contains("AAPL: $NDX", report.Controls[0].Text);
                report.Close();

                // The walk-forward report stays disabled until an optimization has run; afterwards
                // both report commands open their own windows.
                Assert.False(Command(form, UICommandID.ShowWFOOptimizationReport).Enabled);
                Assert.Null(Run(form, UICommandID.Optimize));
                Command(form, UICommandID.ShowClassicOptimizationReport).Do();
                Command(form, UICommandID.ShowWFOOptimizationReport).Do();
                Assert.StartsWith("Optimization started", Report("Optimization Report").Controls[0].Text);
                Report("Optimization Report").Close();
                Report("Walk-Forward Optimization Report").Close();
                Close(form);
            });
        }

        [Theory]
        [InlineData(UICommandID.RTBackTest, "RTNotPossibleOnHistoricalData")]
        [InlineData(UICommandID.AutoTrade, "ATNotPossibleOnHistoricalData")]
        public void RealTimeRunsNeedADataRangeThatAllowsThem(UICommandID id, string message)
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                // Offline mode refuses the run. After going online, toggling the first anchor
                // still gives a range that refuses it, the mode stays Backtesting and the progress
                // window stays hidden.
                Assert.Equal(Res.ResourceManager.GetString(message), Run(form, id));
                SwitchServer(form, true, true);
                Ui.Raise(Get<CheckBox>(form.DataRangeWindow, "buttonAnchor1"), "OnClick", EventArgs.Empty);
                Assert.Equal(Res.ResourceManager.GetString(message), Run(form, id));
                Assert.Equal(Mode.Backtesting, form.Environment.CurrentMode);
                Assert.True(form.RTPorogressWindow.IsHidden);
                Close(form);
            });
        }

        [Theory]
        [InlineData(UICommandID.RTBackTest, Mode.LiveTrading, "toolStripStopRT")]
        [InlineData(UICommandID.AutoTrade, Mode.Autotrading, "toolStripStopAT")]
        public void RealTimeRunShowsItsWindowsAndStopButtonUntilFinish(UICommandID id, Mode mode, string stop)
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                Type(form, 0, 0, "AAPL");
                Type(form, 0, 1, "$SPX");
                // A complete row plus online mode without backfilling, which is dll_server2, lets
                // the run start.
                SwitchServer(form, true, false);
                // The progress view command stays disabled until a real-time run starts.
                Assert.False(Command(form, UICommandID.ViewRTProgress).Enabled);
                Assert.Null(Run(form, id));

                Assert.Equal(mode, form.Environment.CurrentMode);
                Assert.False(form.RTPorogressWindow.IsHidden);
                // The ATOPT window is shown only for autotrading.
                Assert.Equal(mode == Mode.Autotrading, !form.ATOPTWindow.IsHidden);
                Assert.Equal("AAPL", Get<ListView>(form.RTPorogressWindow, "list").Items[0].Text);
                // During the run the stop button replaces the backtest button, adding strategies
                // is disabled and Finish is enabled.
                Assert.True(Get<ToolStripButton>(form, stop).Available && Get<ToolStripButton>(form, stop).Enabled);
                Assert.False(Get<ToolStripButton>(form, "toolStripBackTest").Available);
                Assert.False(Get<ToolStripMenuItem>(form, "addStrategyToolStripMenuItem1").Enabled);
                Assert.True(Get<ToolStripMenuItem>(form, "FinishToolStripMenuItem").Enabled);
                // Graph Properties waits at the graph's edge and slides out whole.
                var properties = form.RTGraphPropertiesWindow;
                Assert.Equal(DockState.DockLeftAutoHide, properties.DockState);
                // Making the properties window the active auto-hide content slides it out. The
                // asserts then check that its pane lies inside its parent and that both the pane
                // and the property grid exceed 100 pixels each way.
                form.GraphWnd.DockPanel.ActiveAutoHideContent = properties;
                Ui.Pump();
                var grid = Get<PropertyGrid>(properties, "propertyGrid");
                Assert.True(properties.Pane.Parent.ClientRectangle.Contains(properties.Pane.Bounds) && properties.Pane.Width > 100 && properties.Pane.Height > 100);
                Assert.True(grid.Width > 100 && grid.Height > 100);
                // The mode is not switched while a run goes on.
                Assert.Equal(Res.ErrorSwithServerMode, SwitchServer(form, false, false));
                // The refused switch leaves the mode at dll_server2.
                Assert.Equal(DataServerMode.dll_server2, form.DataRangeWindow.DataMode);

                // Stop returns the mode to Backtesting, hides the run windows and restores the
                // toolbar and menu.
                Get<ToolStripButton>(form, stop).PerformClick();
                Ui.Pump();
                Assert.Equal(Mode.Backtesting, form.Environment.CurrentMode);
                Assert.True(form.RTPorogressWindow.IsHidden && form.GraphWnd.IsHidden && form.ATOPTWindow.IsHidden);
                Assert.False(Get<ToolStripButton>(form, stop).Available);
                Assert.True(Get<ToolStripButton>(form, "toolStripBackTest").Available);
                Assert.True(Get<ToolStripMenuItem>(form, "addStrategyToolStripMenuItem1").Enabled);
                Close(form);
            });
        }

        [Fact]
        public void ClosingDuringARealTimeRunAsksToStopItFirst()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                SwitchServer(form, true, true);
                Assert.Null(Run(form, UICommandID.RTBackTest));
                // Save is disabled while the live run goes on.
                Assert.False(Command(form, UICommandID.SavePortfolio).Enabled);

                // Closing asks to stop the run first. No keeps the form open and the run going.
                Assert.Equal(new[] { Res.MainForm_CanClose_Do_You_want_stop_calculation_ }, Answers(form.Close, Reply(DialogResult.No)));
                Assert.False(form.IsDisposed);
                Assert.Equal(Mode.LiveTrading, form.Environment.CurrentMode);

                var finished = false;
                // The subscription records the switch back to backtest, which Yes must trigger
                // before the form is disposed.
                form.Environment.ChangesNotifier.Subscribe(ChangesCategory.ChangeCurMode2BackTest, _ => finished = true);
                var manager = form.PortfolioManager;
                Assert.Single(Answers(form.Close, Reply(DialogResult.Yes)));
                Assert.True(finished);
                Assert.True(form.IsDisposed);
                // The form is already disposed, so the server is reset through the manager kept
                // beforehand instead of through Close(form).
                manager.Apply_data_server_mode(DataServerMode.loc1);
            });
        }

        [Fact]
        public void ViewMenuShowsEachWindowAgainAfterItWasClosed()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                // ViewATOPT is disabled before any autotrading run.
                Assert.False(Command(form, UICommandID.ViewATOPT).Enabled);
                SwitchServer(form, true, true);
                Assert.Null(Run(form, UICommandID.AutoTrade));
                var views = new[]
                {
                    Tuple.Create(UICommandID.ViewDataRange, (DockContent)form.DataRangeWindow), Tuple.Create(UICommandID.ViewStrategyTree, (DockContent)form.TreeWindow),
                    Tuple.Create(UICommandID.ViewSymbolList, (DockContent)form.GridWindow), Tuple.Create(UICommandID.ViewPortfolioSettings, (DockContent)form.PortfolioSettingsWindow),
                    Tuple.Create(UICommandID.ViewRTProgress, (DockContent)form.RTPorogressWindow), Tuple.Create(UICommandID.ViewPortfolioGraph, (DockContent)form.GraphWnd),
                    Tuple.Create(UICommandID.ViewPortfolioGraphSettings, (DockContent)form.RTGraphPropertiesWindow), Tuple.Create(UICommandID.ViewATOPT, (DockContent)form.ATOPTWindow),
                };
                foreach (var view in views)
                {
                    // Activating the window and making it its pane's active content ensures
                    // CloseActiveContent hides this window and not a neighbour in the same pane.
                    view.Item2.DockHandler.Activate();
                    view.Item2.Pane.ActiveContent = view.Item2;
                    view.Item2.Pane.CloseActiveContent();
                    // The command id is the assert message, so a failure names the window.
                    Assert.True(view.Item2.IsHidden, view.Item1.ToString());
                    Command(form, view.Item1).Do();
                    Assert.False(view.Item2.IsHidden, view.Item1.ToString());
                }
                // RTGraphWindow is checked on its own after the loop.
                Assert.False(form.RTGraphWindow.IsHidden);
                // FinishRT ends the autotrading run before the server is reset and the form
                // closed.
                Command(form, UICommandID.FinishRT).Do();
                Close(form);
            });
        }
    }
}
