/*
 * Drives the symbol grid through its own mouse and key handlers, then checks what reaches the
 * form's environment and the strategies' symbol tables. At turns a row and column into the pixel
 * centre of that cell. Drag and Click replay a press, move and release at those points. Key sends
 * a key to whichever of the grid or its open editor holds focus, and Type goes through the cell's
 * editor. Symbols flattens a strategy's string table into one string, so each test compares a
 * single value. Each test builds a form, shows the grid floating so its cells have real sizes,
 * acts, asserts and ends with Ui.Close.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevAge.Windows.Forms;
using DormeMex;
using DormeMex.commands;
using DormeMex.Controls;
using Microsoft.Win32;
using PortfolioCommon;
using SourceGrid;
using Xunit;

namespace AlviZo.Tests
{
    /// <summary>
    /// The symbol grid driven as the user does: clicks, typing, the cell's button, keys, header
    /// clicks and drags. Grid rows: 0-1 the column headers, then per strategy its name row and its
    /// symbol rows (a new portfolio's Strategy 1: name row 2, its empty row 3).
    /// </summary>
    public class GridTests
    {
        /// <summary>
        /// Floats the grid window at a fixed 900 by 500 rectangle so its columns and rows have real
        /// sizes before At measures them. It then focuses the grid, which Key relies on when no
        /// editor is open.
        /// </summary>
        static GridPortfolio Show(MainForm form)
        {
            form.GridWindow.DockHandler.FloatAt(new Rectangle(0, 0, 900, 500));
            Ui.Pump();
            form.GridWindow.Grid.Focus();
            return form.GridWindow.Grid;
        }

        /// <summary>
        /// Sums the widths of the columns before the target column and adds half of its own width,
        /// and does the same with row heights. Offsets start at 0, so the result is valid only
        /// while the grid is not scrolled. Example: with columns 0 and 1 each 80 wide, At(grid, 3,
        /// 1).X is 80 + 40 = 120.
        /// </summary>
        static Point At(Grid grid, int row, int column)
        {
            return new Point(Enumerable.Range(0, column).Sum(c => grid.Columns[c].Width) + grid.Columns[column].Width / 2,
                Enumerable.Range(0, row).Sum(r => grid.Rows[r].Height) + grid.Rows[row].Height / 2);
        }

        /// <summary>Presses the left button at one point, moves to the other and releases there.</summary>
        static void Drag(Grid grid, Point from, Point to)
        {
            // Down and up carry a click count of 1; the move reports the left button still held
            // with a count of 0, as a real drag does.
            Ui.Raise(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            Ui.Raise(grid, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
            Ui.Raise(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }

        static void Click(Grid grid, int row, int column)
        {
            // A click is a drag that starts and ends on the same cell centre, so it goes through
            // the same down, move and up handlers as a drag.
            Drag(grid, At(grid, row, column), At(grid, row, column));
        }

        /// <summary>A key pressed on the focused control (the grid or its open editor) and released on the grid.</summary>
        static void Key(Grid grid, Keys keys)
        {
            // While the cell editor is open and holds focus, the key goes to its text box, as the
            // user's typing would; otherwise it goes to the grid.
            var editor = Editor(grid);
            Control focused = editor != null && editor.ContainsFocus ? (Control)editor.TextBox : grid;
            // 0x100 is the Windows key-down message with the key code as wParam. PreProcessMessage
            // runs the control's command-key handling, such as Enter, Escape or Ctrl+C.
            var m = Message.Create(focused.Handle, 0x100, (IntPtr)(int)keys, IntPtr.Zero);
            focused.PreProcessMessage(ref m);
            // The key-up is always raised on the grid, whichever control took the key-down.
            Ui.Raise(grid, "OnKeyUp", new KeyEventArgs(keys));
        }

        static DevAgeTextBoxButton Editor(Grid grid)
        {
            // The open editor is the visible DevAgeTextBoxButton among the grid's child controls.
            // The result is null when none is visible; SingleOrDefault throws if two are visible.
            return grid.Controls.OfType<DevAgeTextBoxButton>().SingleOrDefault(c => c.Visible);
        }

        /// <summary>Clicks the cell, types into its editor and presses Enter.</summary>
        static void Type(Grid grid, int row, int column, string text)
        {
            Click(grid, row, column);
            // The click must have opened an editable editor before its value is set; a read-only
            // cell fails the test here.
            Assert.False(Editor(grid).TextBox.ReadOnly);
            Editor(grid).Value = text;
            Key(grid, Keys.Enter);
        }

        /// <summary>The strategy's symbols: rows split by '/', cells by '|', trailing empties dropped.</summary>
        static string Symbols(MainForm form, int strategy)
        {
            // Reads the strategy's own table rather than the grid view, so the result shows what
            // reached the strategy. Example: row 0 holding MSFT, zzz and SPY, followed by an empty
            // row 1, gives "MSFT|zzz|SPY/".
            var g = form.PortfolioManager.Strategies[strategy].Grid;
            return string.Join("/", Enumerable.Range(0, g.RowCount)
                .Select(r => string.Join("|", Enumerable.Range(0, g.ColumnCount).Select(c => g.Strings[r, c])).TrimEnd('|')));
        }

        [Fact]
        public void TypedAndPickedSymbolsReachTheEngineAndUnknownOnesShowRed()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                var grid = Show(form);
                // Known symbols are stored upper-cased (MSFT), while unknown ones are kept as
                // typed (zzz).
                Type(grid, 3, 0, "msft");
                Type(grid, 3, 1, "zzz");
                Click(grid, 3, 2);
                // Clicking grid cell (3,2) makes the environment's single selected range start at
                // symbol column 2.
                Assert.Equal(2, form.Environment.CurrentSymbols.Single().Range.From.Column);
                // The editor's only Button opens a modal list. The answer selects the first entry
                // starting with "SPY " and confirms with OK.
                Ui.Answer(() => Editor(grid).Controls.OfType<Button>().Single().PerformClick(), dialog =>
                {
                    var list = dialog.Controls.OfType<ListBox>().Single();
                    list.SelectedIndex = list.Items.Cast<object>().ToList().FindIndex(i => i.ToString().StartsWith("SPY "));
                    dialog.DialogResult = DialogResult.OK;
                });
                Assert.Equal("MSFT|zzz|SPY/", Symbols(form, 0));
                // Known symbols show in blue and unknown ones in red.
                Assert.Equal(Color.Blue, grid[3, 0].View.ForeColor);
                Assert.Equal(Color.Red, grid[3, 1].View.ForeColor);
                Ui.Close(form);
            });
        }

        [Fact]
        public void HeaderClicksSelectTheirStrategyOrTheColumnInEveryStrategy()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                Ui.Do(form, UICommandID.AddStrategy);
                var grid = Show(form);
                // With two strategies, Strategy 2's name row is grid row 4, because rows 2 and 3
                // belong to Strategy 1. Clicking it selects strategy list [1].
                Click(grid, 4, 0);
                Assert.Equal(new[] { 1 }, form.Environment.CurrentSymbolList);
                // Clicking the second header row over column 2 selects column 2 in both strategy 0
                // and strategy 1.
                Click(grid, 1, 2);
                Assert.Equal("0:2-2 1:2-2", string.Join(" ", form.Environment.CurrentSymbols.Select(o => o.ID + ":" + o.Range.From.Column + "-" + o.Range.To.Column)));
                Ui.Close(form);
            });
        }

        [Fact]
        public void DraggingAHeaderEdgeResizesWithoutSelectingAndTheWidthIsKeptForTheNextStart()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                var grid = Show(form);
                int width = grid.Columns[0].Width, y = At(grid, 1, 0).Y;
                // The press is one pixel inside the right edge of column 0 in the header row, and
                // the release is 60 pixels further right. The column grows by exactly 60, and the
                // selection is untouched: no strategy is selected and the range still ends at
                // column 0.
                Drag(grid, new Point(width - 1, y), new Point(width + 59, y));
                Assert.Equal(width + 60, grid.Columns[0].Width);
                Assert.Empty(form.Environment.CurrentSymbolList);
                Assert.Equal(0, form.Environment.CurrentSymbols.Single().Range.To.Column);
                // The stored value is compared as a share of the total width, to 2 decimal places,
                // because a new form may lay its columns out to a different total.
                double share = grid.Columns[0].Width / (double)grid.Columns.Sum(c => c.Width);
                Ui.Raise(grid, "OnLostFocus", EventArgs.Empty);
                Ui.Close(form);
                form = Ui.NewMainForm();
                grid = Show(form);
                Assert.Equal(share, grid.Columns[0].Width / (double)grid.Columns.Sum(c => c.Width), 2);
                Ui.Close(form);
                // Removes the stored column layout from the registry so later tests start from the
                // default widths.
                Registry.CurrentUser.OpenSubKey(RegistryUtils.SubKeyPath, true).DeleteValue("InstrumentListCols");
            });
        }

        /// <summary>The cell's menu runs its command while the clicked cell's editor is open.</summary>
        [Theory]
        [InlineData(UICommandID.ClearInstrument, "/IBM/")]
        [InlineData(UICommandID.DeleteRow, "IBM/")]
        public void ACommandOnTheClickedCellIsNotUndoneByItsEditor(UICommandID command, string symbols)
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                var grid = Show(form);
                Type(grid, 3, 0, "msft");
                Type(grid, 4, 0, "ibm");
                // Clicking (3,0) opens the MSFT cell's editor before the command runs on row 3.
                // Clicking another cell then closes that editor, which must not write MSFT back.
                // ClearInstrument leaves an empty row above IBM; DeleteRow removes the row.
                Click(grid, 3, 0);
                Ui.Do(form, command);
                Click(grid, 3, 1);
                Assert.Equal(symbols, Symbols(form, 0));
                Ui.Close(form);
            });
        }

        [Fact]
        public void CopyPasteAndDeleteKeysActOnTheSelectedCells()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                var grid = Show(form);
                Type(grid, 3, 0, "msft");
                Type(grid, 3, 1, "spy");
                Drag(grid, At(grid, 3, 0), At(grid, 3, 1));
                // Escape goes first so an editor opened by the click or drag does not take the
                // shortcut.
                Key(grid, Keys.Escape);
                Key(grid, Keys.Control | Keys.C);
                Click(grid, 4, 0);
                Key(grid, Keys.Escape);
                Key(grid, Keys.Control | Keys.V);
                // Pasting at (4,0) fills row 4 with both copied cells, and an empty row follows.
                Assert.Equal("MSFT|SPY/MSFT|SPY/", Symbols(form, 0));
                Drag(grid, At(grid, 3, 0), At(grid, 4, 0));
                Key(grid, Keys.Escape);
                // Delete over column 0 of rows 3 and 4 clears only those cells and leaves SPY in
                // column 1.
                Key(grid, Keys.Delete);
                Assert.Equal("|SPY/|SPY/", Symbols(form, 0));
                Ui.Close(form);
            });
        }

        [Fact]
        public void SelectAllOfTheStrategyAndGoToItsFirstAndLastRow()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                var grid = Show(form);
                Type(grid, 3, 0, "msft");
                Type(grid, 4, 0, "ibm");
                Click(grid, 4, 1);
                Ui.Do(form, UICommandID.GridSelectAllStrategySymbols);
                var all = form.Environment.CurrentSymbols.Single().Range;
                // The whole strategy is table rows 0 to 2 (two symbols plus the empty row) and
                // columns 0 to 9, even though the active cell was (4,1).
                Assert.Equal("0,0-2,9", all.From.Row + "," + all.From.Column + "-" + all.To.Row + "," + all.To.Column);
                Ui.Do(form, UICommandID.GoToEndStrategyRow);
                // End goes to grid row 5, the strategy's empty last row, and first goes to row 3;
                // both keep column 1.
                Assert.Equal(new Position(5, 1), grid.Selection.ActivePosition);
                Ui.Do(form, UICommandID.GoToFirstStrategyRow);
                Assert.Equal(new Position(3, 1), grid.Selection.ActivePosition);
                Ui.Close(form);
            });
        }
    }
}
