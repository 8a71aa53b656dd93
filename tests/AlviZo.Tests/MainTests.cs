/*
 * Checks the main window's workspace jobs through its commands, menus and dialogs: the start
 * layout, the default currency, new, save and load, recent files, strategy numbering, portfolio
 * settings, About and exit. Modal dialogs are handled by a callback that sets their DialogResult
 * or closes them. Ui.Answer's string result is expected non-null where a dialog must appear and
 * null where none must. Tests that check layout save an empty GUISettings3 first, before the form
 * is created.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DormeMex;
using DormeMex.commands;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace AlviZo.Tests
{
    /// <summary>
    /// The main window's own jobs: start, default currency, new, save, load, add strategy,
    /// portfolio settings, About and exit.
    /// </summary>
    public class MainTests
    {
        static ToolStripItem MenuItem(MainForm form, string name)
        {
            // Searches the drop-down items of every top-level menu in the form's single MenuStrip.
            // Single throws if the name is missing or appears twice.
            var strip = form.Controls.OfType<MenuStrip>().Single();
            return strip.Items.OfType<ToolStripMenuItem>().SelectMany(menu => menu.DropDownItems.Cast<ToolStripItem>()).Single(item => item.Name == name);
        }

        [Fact]
        public void StartShowsTheDefaultLayoutAndTheDataSource()
        {
            Ui.Run(() =>
            {
                var settings = new DormeMex.Persist.PortfolioGUISettings { GUISettings3 = "" };
                settings.Save();
                var form = Ui.NewMainForm();
                Assert.Equal(DockState.DockLeft, form.TreeWindow.DockState);
                Assert.Equal(DockState.Document, form.DataRangeWindow.DockState);
                // The data range window and the symbol grid sit in the same dock panel.
                Assert.Same(form.DataRangeWindow.Pane.DockPanel, form.GridWindow.DockPanel);
                Assert.False(form.GridWindow.IsHidden);
                Assert.False(form.PortfolioSettingsWindow.IsHidden);
                Assert.Equal("Active Datasource: Local", form.Controls.OfType<StatusStrip>().Single().Items[0].Text);
                Assert.EndsWith("Untitled", form.Text);
            });
        }

        [Fact]
        public void DefaultCurrencyIsAskedOnceAndSetOnThePortfolio()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewEmptyMainForm();
                // FinalConstruct is private, so it is invoked by reflection to let the test answer
                // the default-currency question.
                var finalConstruct = typeof(MainForm).GetMethod("FinalConstruct", BindingFlags.NonPublic | BindingFlags.Instance);
                string asked = Ui.Answer(() => finalConstruct.Invoke(form, null), dialog =>
                {
                    var combo = dialog.Controls.OfType<ComboBox>().Single();
                    combo.SelectedItem = "EUR";
                    dialog.DialogResult = DialogResult.OK;
                });
                Assert.NotNull(asked);
                Assert.Equal("EUR", form.PortfolioManager.PortfolioProperties.Currency.Value);
                // Later portfolios start from the stored default.
                Ui.Answer(() => Ui.Do(form, UICommandID.NewPortfolio), dialog => dialog.DialogResult = DialogResult.No);
                // After New with changes declined, the settings window's currency box shows the
                // stored EUR.
                Assert.Equal("EUR", ((ComboBox)form.PortfolioSettingsWindow.Controls["currency"]).Text);
                form.CloseWorkspace();
                // Once the workspace is closed, a second FinalConstruct must not ask again; the
                // test expects a null result here.
                Assert.Null(Ui.Answer(() => finalConstruct.Invoke(form, null), dialog => dialog.Close()));
            });
        }

        [Fact]
        public void NewPortfolioAsksToSaveChangesAndCancelKeepsTheWorkspace()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                // Save is disabled on an unchanged workspace and becomes enabled after a change
                // such as adding a strategy.
                Assert.False(form.MainController.Commands.GetCommand(UICommandID.SavePortfolio).Enabled);
                Ui.Do(form, UICommandID.AddStrategy);
                Assert.True(form.MainController.Commands.GetCommand(UICommandID.SavePortfolio).Enabled);
                // Cancel on the save question keeps both strategies. No discards them, and the new
                // portfolio starts with one strategy and Save disabled again.
                Assert.NotNull(Ui.Answer(() => Ui.Do(form, UICommandID.NewPortfolio), dialog => dialog.DialogResult = DialogResult.Cancel));
                Assert.Equal(2, form.PortfolioManager.Strategies.Count);
                Ui.Answer(() => Ui.Do(form, UICommandID.NewPortfolio), dialog => dialog.DialogResult = DialogResult.No);
                Assert.Equal(1, form.PortfolioManager.Strategies.Count);
                Assert.False(form.MainController.Commands.GetCommand(UICommandID.SavePortfolio).Enabled);
            });
        }

        [Fact]
        public void SaveAsWritesTheWorkspaceThatLoadsBackAndSaveKeepsItsFile()
        {
            // A random name in the temp folder keeps runs apart; the file is deleted after Ui.Run
            // returns.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pws");
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                Ui.Do(form, UICommandID.AddStrategy);
                Ui.Answer(() => Ui.Do(form, UICommandID.SavePortfolioAs), dialog =>
                {
                    // The save dialog's file name box is found by its "Untitled" text, and the
                    // path is typed into it before Save is pressed.
                    dialog.Controls.OfType<ComboBox>().Single(box => box.Text == "Untitled").Text = path;
                    dialog.Controls.OfType<Button>().Single(button => button.Text == "Save").PerformClick();
                });
                Assert.False(form.MainController.Commands.GetCommand(UICommandID.SavePortfolio).Enabled);
                Assert.EndsWith(Path.GetFileNameWithoutExtension(path), form.Text);
                // The recent list is keyed by the file name without its extension and holds the
                // full path.
                Assert.Equal(path, form.Wsp.RecentList.RecentPortfolios[Path.GetFileNameWithoutExtension(path)]);

                Ui.Do(form, UICommandID.AddStrategy);
                // Save without As writes to the same file, so the reloaded workspace contains the
                // third strategy.
                Ui.Do(form, UICommandID.SavePortfolio);
                form.CloseWorkspace();
                form.CreateWorkspaceImpl(WspCreateType.Load, path);
                Assert.Equal("Strategy 3", form.PortfolioManager.Strategies[2].Name);
            });
            File.Delete(path);
        }

        [Fact]
        public void RecentEntryOfAMissingFileShowsTheErrorAndLeavesTheList()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                string gone = Path.Combine(Path.GetTempPath(), "gone.pws");
                // The recent entry points at a file that does not exist. Clicking it must show an
                // error and remove the entry.
                form.Wsp.RecentList.Add(gone);
                var menu = new ToolStripMenuItem();
                form.processRecentMenu(menu.DropDownItems);
                var item = (ToolStripMenuItem)menu.DropDownItems[0];
                // The first recent entry gets the Ctrl+1 shortcut.
                Assert.Equal(Keys.Control | Keys.D1, item.ShortcutKeys);
                Assert.NotNull(Ui.Answer(() => item.PerformClick(), dialog => dialog.Close()));
                Assert.DoesNotContain(gone, form.Wsp.RecentList.RecentPortfolios.Values);
            });
        }

        [Fact]
        public void AddedStrategyTakesTheFirstFreeNumberAndShowsInTreeAndGrid()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                Ui.Do(form, UICommandID.AddStrategy);
                Ui.Do(form, UICommandID.AddStrategy);
                // With Strategies 1 to 3 present, renaming the second frees number 2. The next
                // added strategy is therefore named Strategy 2, although it is fourth in the list.
                form.PortfolioManager.Strategies[1].Name = "Other";
                Ui.Do(form, UICommandID.AddStrategy);
                Assert.Equal("Strategy 2", form.PortfolioManager.Strategies[3].Name);
                Assert.Equal(4, form.TreeWindow.Tree.Root.Children.Count);
                var grid = form.GridWindow.Grid;
                // The null-conditional skips empty grid cells while the rows' column 0 is searched
                // for the new name.
                Assert.Contains(Enumerable.Range(0, grid.RowsCount), row => Equals(grid[row, 0]?.Value, "Strategy 2"));
            });
        }

        [Fact]
        public void PortfolioSettingsSetTheCurrencyAndMarkTheWorkspaceChanged()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                var combo = form.PortfolioSettingsWindow.Controls.OfType<ComboBox>().Single();
                // Choosing in the combo sets the portfolio's currency and marks the workspace
                // changed. Setting the value in code updates the combo, so the binding works both
                // ways.
                combo.SelectedItem = "USD";
                Ui.Pump();
                Assert.Equal("USD", form.PortfolioManager.PortfolioProperties.Currency.Value);
                Assert.True(form.MainController.Commands.GetCommand(UICommandID.SavePortfolio).Enabled);
                form.PortfolioManager.PortfolioProperties.Currency.Value = "EUR";
                Assert.Equal("EUR", combo.SelectedItem);
            });
        }

        [Fact]
        public void AboutShowsProductVersionAndCopyright()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                string about = Ui.Answer(() => MenuItem(form, "aboutBraravexPortfolioBacktesterToolStripMenuItem").PerformClick(), dialog => dialog.Close());
                Assert.Contains(ProductPathInfo.ProductPathInfo.ProductVersion, about);
                Assert.Contains(ProductPathInfo.ProductPathInfo.ProductCopyright, about);
            });
        }

        [Fact]
        public void ExitAsksToSaveAndTheNextStartKeepsTheLayout()
        {
            Ui.Run(() =>
            {
                new DormeMex.Persist.PortfolioGUISettings { GUISettings3 = "" }.Save();
                var form = Ui.NewMainForm();
                // Moving the tree window to the right is the layout change that must survive the
                // exit.
                form.TreeWindow.DockState = DockState.DockRight;
                Ui.Do(form, UICommandID.AddStrategy);
                // Exit after a change asks to save. No lets the form close without saving, and the
                // form is then disposed.
                Assert.NotNull(Ui.Answer(() => Ui.Do(form, UICommandID.ExitApp), dialog => dialog.DialogResult = DialogResult.No));
                Assert.True(form.IsDisposed);
                // A fresh form shows the tree window on the right, so the layout was stored on
                // exit.
                Assert.Equal(DockState.DockRight, Ui.NewMainForm().TreeWindow.DockState);
            });
        }
    }
}
