/*
 * Drives the main window's strategy tree through the paths a user takes: grid selections, commands
 * run through the controller, protected key and mouse handlers invoked by reflection, and modal
 * dialogs answered from a timer. Helpers at the top build the state: symbols typed into a
 * strategy's grid, the first two catalogue signals, and node lookups by child indexes from the
 * root. Every test runs its body through Ui.Run, starts from a fresh form holding one strategy,
 * and closes that form at its end. Node paths follow the tree's layout: a strategy, then its
 * symbol list at child 0 and its signal list at child 1, then rows, then each row's further cells.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Aga.Controls.Tree;
using DormeMex;
using DormeMex.commands;
using DormeMex.Controls;
using DormeMex.views.tree;
using PMAdapterInterface;
using PMAdapterInterface.environment;
using Xunit;

namespace AlviZo.Tests
{
    /// <summary>
    /// The strategy tree: strategies with their symbols and signals, check boxes, rename in place,
    /// node menus' commands, Delete and paste over a strategy, drag to reorder, the selection shared
    /// with the grid, and the expand states kept in the workspace.
    /// </summary>
    public class TreeTests
    {
        /// <summary>Selects a cell as a click in the grid does.</summary>
        static void Select(MainForm form, int strategy, int row, int column)
        {
            // From and To are the same cell, so the range covers exactly one cell, and the
            // strategy index picks whose grid it belongs to.
            var cell = new GridRC(row, column);
            form.Environment.DataMediator.SelectSymbols(new[] { new GridRangeOwned(strategy, new GridRange(cell, cell)) });
        }

        /// <summary>Types a symbol into a cell, as the grid's manual edit does.</summary>
        static void Type(MainForm form, int strategy, int row, int column, string symbol)
        {
            // Select must come first: the command is given only the symbol, so the cell it writes
            // comes from the current selection.
            Select(form, strategy, row, column);
            Ui.Do(form, UICommandID.ManualEditSymbol, symbol);
        }

        /// <summary>Adds the first two signals of the catalogue to the strategy.</summary>
        static void AddSignals(MainForm form, int strategy)
        {
            // The command works on the selected strategy, so the strategy is selected before its
            // dialog opens.
            form.Environment.DataMediator.SelectStrategyWithSymbols(new[] { strategy });
            // The command opens a modal dialog; Ui.Answer finds it from a timer and this callback
            // closes it, otherwise the test blocks until Run's timeout.
            Ui.Answer(() => Ui.Do(form, UICommandID.AddSignals), dialog =>
            {
                // Single throws unless the dialog has exactly one checked list box, so a changed
                // dialog layout fails here rather than later.
                var list = dialog.Controls.OfType<CheckedListBox>().Single();
                list.SetItemChecked(0, true);
                list.SetItemChecked(1, true);
                dialog.DialogResult = DialogResult.OK;
            });
        }

        static TreeNodeAdv Node(MainForm form, params int[] path)
        {
            // Each index picks a child of the node reached so far, starting at the root; for
            // example (0, 0, 0, 0) goes to strategy 0, then its symbol list, then the first row,
            // then that row's first further cell. An empty path returns the root, and an index
            // past the children throws.
            return path.Aggregate(form.TreeWindow.Tree.Root, (node, i) => node.Children[i]);
        }

        static string Text(TreeNodeAdv node)
        {
            // The cast assumes the tree node's Tag holds the model Node whose Text the tree shows;
            // any other Tag throws InvalidCastException.
            return ((Node)node.Tag).Text;
        }

        /// <summary>Answers the message box that action shows; returns its text.</summary>
        static string Answer(Action action, DialogResult result)
        {
            string text = null;
            Ui.Answer(action, dialog =>
            {
                // The message box keeps its text in the private field msgbox_text, read by
                // reflection; if no such field exists, GetField returns null and GetValue throws.
                text = (string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                dialog.DialogResult = result;
            });
            // Stays null when the action opens no modal window, because the callback then never
            // runs.
            return text;
        }

        /// <summary>The tree floated on its own and focused, as the user's hotkeys need it.</summary>
        static TreeViewDragDrop FocusedTree(MainForm form)
        {
            // Floats the tree at the screen's top-left corner, 300 by 400 pixels, so it has a
            // window of its own to be focused in.
            form.TreeWindow.DockHandler.FloatAt(new System.Drawing.Rectangle(0, 0, 300, 400));
            var tree = form.TreeWindow.Tree;
            tree.Focus();
            // Pumping lets the focus messages arrive before Focused is read; the assert fails here
            // rather than later in a key test.
            Ui.Pump();
            Assert.True(tree.Focused);
            return tree;
        }

        [Fact]
        public void TreeShowsStrategiesWithSymbolsAndSignalsAndChecksWriteBack()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                var strategy = form.PortfolioManager.Strategies[0];
                Type(form, 0, 0, 0, "AAPL");
                Type(form, 0, 0, 2, "MSFT");
                Type(form, 0, 1, 0, "GOOG");
                AddSignals(form, 0);
                // Column 0 cells become rows under the symbol list, in row order; MSFT, typed at
                // column 2 of row 0, hangs under AAPL instead of forming a row, and the two added
                // signals become the signal list's children.
                Assert.Equal("Strategy 1 (Broker: None)", Text(Node(form, 0)));
                Assert.Equal(new[] { "AAPL", "GOOG" }, Node(form, 0, 0).Children.Select(Text));
                Assert.Equal("MSFT", Text(Node(form, 0, 0, 0, 0)));
                Assert.Equal(2, Node(form, 0, 1).Children.Count);

                // A click on a check box, then the node menu's check commands over the selection.
                Ui.Raise(form.TreeWindow.Tree, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 20, 9, 0));
                // The mouse-down at (20, 9) hits the first strategy's check box, which clears
                // Enabled on the model strategy.
                Assert.False(strategy.Enabled);
                form.TreeWindow.Tree.SelectedNode = Node(form, 0);
                // CheckInverse flips the selection, so the strategy that was just cleared is
                // enabled again.
                Ui.Do(form, UICommandID.CheckInverse, Node(form, 0));
                Assert.True(strategy.Enabled);
                Node(form, 0).Expand();
                form.TreeWindow.Tree.SelectedNode = Node(form, 0, 1, 1);
                // Unchecking the second signal leaves the first one enabled; the model's signal
                // order matches the tree's.
                Ui.Do(form, UICommandID.UnCheck, Node(form, 0, 1, 1));
                Assert.Equal(new[] { true, false }, strategy.Signals.Select(s => s.Enabled));

                // While a real-time run goes on the signal refuses, and its box stays as the signal is.
                form.Environment.CurrentMode = Mode.LiveTrading;
                ((Node)Node(form, 0, 1, 0).Tag).IsChecked = false;
                // The setter is refused during live trading, so the box keeps showing the signal's
                // own state.
                Assert.True(((Node)Node(form, 0, 1, 0).Tag).IsChecked);
                form.Environment.CurrentMode = Mode.Backtesting;
                Ui.Close(form);
            });
        }

        [Fact]
        public void RenameInPlaceEditsTheBareNameAndRefusesATakenOne()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                var tree = form.TreeWindow.Tree;
                Ui.Do(form, UICommandID.AddStrategy);
                // Returns the in-place editor the command adds to the tree's controls, or null
                // when no editor opened for the selected node.
                Func<TextBox> rename = () =>
                {
                    Ui.Do(form, UICommandID.BeginRenameStrategy, tree.SelectedNode);
                    return tree.Controls.OfType<TextBox>().SingleOrDefault();
                };
                tree.SelectedNode = Node(form, 1);
                var editor = rename();
                // The editor holds the bare name, without the broker suffix that the node shows.
                Assert.Equal("Strategy 2", editor.Text);
                editor.Text = "Strategy 1";
                // Enter commits; a taken name raises a message box, answered OK, and leaves the
                // name unchanged.
                string warning = Answer(() => Ui.Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter)), DialogResult.OK);
                Assert.Contains("Another strategy has already been assigned this name", warning);
                Assert.Equal("Strategy 2", form.PortfolioManager.Strategies[1].Name);
                editor = rename();
                editor.Text = " Trend ";
                Ui.Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                // Spaces around the name are trimmed on commit, so " Trend " is stored as "Trend",
                // and the node text is rebuilt from it with the suffix.
                Assert.Equal("Trend", form.PortfolioManager.Strategies[1].Name);
                Assert.Equal("Trend (Broker: None)", Text(Node(form, 1)));
                // Only strategies are renamed: the editor does not open on their Symbols node.
                Node(form, 1).Expand();
                tree.SelectedNode = Node(form, 1, 0);
                Assert.Null(rename());
                Ui.Close(form);
            });
        }

        [Fact]
        public void DeleteAndPasteOverAStrategyAskFirst()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                var strategies = form.PortfolioManager.Strategies;
                Type(form, 0, 0, 0, "AAPL");
                Ui.Do(form, UICommandID.AddStrategy);
                Type(form, 1, 0, 0, "MSFT");
                Type(form, 1, 1, 0, "GOOG");
                var tree = FocusedTree(form);
                tree.SelectedNode = Node(form, 0);
                // Ctrl+C on strategy 1 copies the whole strategy, and the paste then goes onto
                // strategy 2.
                Ui.Raise(tree, "OnKeyDown", new KeyEventArgs(Keys.C | Keys.Control));
                tree.SelectedNode = Node(form, 1);
                // Answering No keeps strategy 2's grid, so GOOG is still in row 1.
                string question = Answer(() => Ui.Raise(tree, "OnKeyDown", new KeyEventArgs(Keys.V | Keys.Control)), DialogResult.No);
                Assert.Contains("Do you really want to overwrite the existing strategy?", question);
                Assert.Equal("GOOG", strategies[1].Grid.Strings[1, 0]);
                tree.Focus(); // the message box took it
                Answer(() => Ui.Raise(tree, "OnKeyDown", new KeyEventArgs(Keys.V | Keys.Control)), DialogResult.Yes);
                // Yes replaces the grid entirely: row 0 takes AAPL, and row 1, which strategy 1
                // never had, is left empty instead of keeping GOOG.
                Assert.Equal(new[] { "AAPL", "" }, new[] { strategies[1].Grid.Strings[0, 0], strategies[1].Grid.Strings[1, 0] });

                tree.SelectedNode = Node(form, 1);
                // The question names the strategy, and No keeps both strategies.
                question = Answer(() => Ui.Raise(tree, "OnKeyDown", new KeyEventArgs(Keys.Delete)), DialogResult.No);
                Assert.Contains("delete the strategy \"Strategy 2\"", question);
                Assert.Equal(2, strategies.Count);
                Answer(() => Ui.Raise(tree, "OnKeyDown", new KeyEventArgs(Keys.Delete)), DialogResult.Yes);
                Assert.Equal(1, strategies.Count);
                // The tree drops the node along with the model strategy.
                Assert.Equal(1, tree.Root.Children.Count);
                Ui.Close(form);
            });
        }

        /// <summary>
        /// Each case drags one of three strategies onto another; the third drops Strategy 1 before
        /// Strategy 2, where it already is, so the order is unchanged.
        /// </summary>
        [Theory]
        [InlineData(0, 2, NodePosition.After, "Strategy 2,Strategy 3,Strategy 1")]
        [InlineData(2, 0, NodePosition.Before, "Strategy 3,Strategy 1,Strategy 2")]
        [InlineData(0, 1, NodePosition.Before, "Strategy 1,Strategy 2,Strategy 3")]
        public void DraggingAStrategyMovesItToWhereItIsDropped(int dragged, int target, NodePosition position, string order)
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                Ui.Do(form, UICommandID.AddStrategy);
                Ui.Do(form, UICommandID.AddStrategy);
                var tree = form.TreeWindow.Tree;
                tree.SelectedNode = Node(form, dragged);
                // The actor is looked up for the dragged node's model Node; TryBeginDragDrop must
                // run before EndDragDrop, and Enabled shows the drag was accepted.
                var actor = new TreeViewActorHolder(form).GetActorForNode((Node)tree.SelectedNode.Tag);
                actor.TryBeginDragDrop((Node)tree.SelectedNode.Tag);
                Assert.True(actor.Enabled);
                actor.EndDragDrop(Node(form, target), position);
                Assert.Equal(order, string.Join(",", form.PortfolioManager.Strategies.Select(s => s.Name)));
                // The tree's order must follow the model's; the broker suffix is stripped so that
                // bare names can be compared.
                Assert.Equal(order, string.Join(",", tree.Root.Children.Select(n => Text(n).Replace(" (Broker: None)", ""))));
                Ui.Close(form);
            });
        }

        [Fact]
        public void SelectionIsSharedWithTheGrid()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                var tree = form.TreeWindow.Tree;
                var env = form.Environment;
                Type(form, 0, 0, 0, "AAPL");
                Type(form, 0, 0, 1, "MSFT");
                AddSignals(form, 0);
                Ui.Do(form, UICommandID.TreeExpandAll, Node(form, 0));
                // Selecting the MSFT node sets the current symbols to one range starting at row 0,
                // column 1, the cell the node came from.
                tree.SelectedNode = Node(form, 0, 0, 0, 0);
                Assert.Equal(new GridRC(0, 1), env.CurrentSymbols.Single().Range.From);
                // A signal node selects that signal by its index in the strategy, here 1.
                tree.SelectedNode = Node(form, 0, 1, 1);
                Assert.Equal(1, env.CurrentSignals.Single().Index);
                // The strategy node selects the strategy's index as the current symbol list.
                tree.SelectedNode = Node(form, 0);
                Assert.Equal(new[] { 0 }, env.CurrentSymbolList);

                // The grid's selection: the cell's node, or its nearest shown ancestor.
                Select(form, 0, 0, 0);
                Assert.Same(Node(form, 0, 0, 0), tree.SelectedNode);
                Node(form, 0, 0).Collapse();
                Select(form, 0, 0, 1);
                // Collapsing the symbol list hides both row nodes, so a grid selection of MSFT
                // falls back to the list node itself, its nearest shown ancestor.
                Assert.Same(Node(form, 0, 0), tree.SelectedNode);
                Ui.Close(form);
            });
        }

        /// <summary>
        /// Deleting the first signal moves the selection to the signal that takes its place;
        /// deleting the last one selects the Signals list node.
        /// </summary>
        [Theory]
        [InlineData(0, "MovAvg Cross SE")]
        [InlineData(1, "Signals")]
        public void DeletingASignalLeavesTheSelectionInItsPlaceOrOnItsList(int signal, string selected)
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                var tree = form.TreeWindow.Tree;
                AddSignals(form, 0);
                Node(form, 0).Expand();
                Node(form, 0, 1).Expand();
                tree.SelectedNode = Node(form, 0, 1, signal);
                // Unlike a strategy, a signal is deleted with no question: a modal box here would
                // hold the test until Run's timeout.
                Ui.Raise(tree, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                Assert.Equal(1, form.PortfolioManager.Strategies[0].Signals.Count);
                Assert.Equal(selected, Text(tree.SelectedNode));
                Ui.Close(form);
            });
        }

        [Fact]
        public void ExpandStatesAreKeptWithTheWorkspace()
        {
            Ui.Run(() =>
            {
                var form = Ui.NewMainForm();
                var save = form.MainController.Commands.GetCommand(UICommandID.SavePortfolio);
                // A fresh workspace has nothing to save, and expanding a node alone counts as a
                // change that enables Save.
                Assert.False(save.Enabled);
                Node(form, 0).Expand();
                Assert.True(save.Enabled);
                Type(form, 0, 0, 0, "AAPL");
                Type(form, 0, 0, 1, "MSFT");
                Ui.Do(form, UICommandID.AddStrategy);
                Node(form, 0, 0).Expand();
                // A unique temporary file name keeps runs apart; the workspace data is written to
                // it with BinaryFormatter.
                string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pws");
                using (var stream = File.Create(path))
                    new BinaryFormatter().Serialize(stream, form.MakeWSPData());
                // Closing and then loading from the file rebuilds the tree, so the expand states
                // can come only from the saved data.
                form.CloseWorkspace();
                form.CreateWorkspaceImpl(WspCreateType.Load, path);
                File.Delete(path);
                // Only the nodes expanded before saving come back expanded: the first strategy and
                // its symbol list, not the AAPL row or the added strategy.
                Assert.Equal(new[] { true, true, false, false }, new[] { Node(form, 0), Node(form, 0, 0), Node(form, 0, 0, 0), Node(form, 1) }.Select(n => n.IsExpanded));
                // Restoring expand states on load does not count as a change, so Save starts
                // disabled.
                Assert.False(form.MainController.Commands.GetCommand(UICommandID.SavePortfolio).Enabled);
                Ui.Close(form);
            });
        }
    }
}
