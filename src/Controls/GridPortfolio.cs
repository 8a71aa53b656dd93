/*
 * A SourceGrid grid that claims certain command keys before the grid's default handling. Enter,
 * Escape, Tab and Shift+Tab go to the KeyDown handlers when OverrideCommonCmdKey is set. Delete,
 * Ctrl+C and Ctrl+V, while the grid has focus, run commands looked up in Commands. Commands must
 * be assigned before those keys are pressed.
 */
using System.Windows.Forms;

namespace DormeMex.Controls
{
    public class GridPortfolio : SourceGrid.Grid
    {
        private DormeMex.commands.ICommandsCollection commands;

        public DormeMex.commands.ICommandsCollection Commands
        {
            get { return commands; }
            set { commands = value; }
        }


        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Enter:
                case Keys.Escape:
                case Keys.Tab:
                case Keys.Shift | Keys.Tab:
                    {
                        // Key-down handlers get the first chance at these keys, and the base grid
                        // handles them only if no handler sets Handled. When the flag is off, the
                        // key passes to the base call at the end.
                        if (OverrideCommonCmdKey)
                        {
                            KeyEventArgs args = new KeyEventArgs(keyData);
                            this.OnKeyDown(args);
                            if (args.Handled)
                                return true;
                            else
                                return base.ProcessCmdKey(ref msg, keyData);
                        }
                        break;
                    }
            }

            if (keyData == Keys.Delete && this.Focused)
            {
                PMAdapterInterface.commands.ICommand cmd = commands.GetCommand(DormeMex.commands.UICommandID.ClearInstrument);
                // True is returned even when the command is disabled, so the grid never receives
                // Delete, Ctrl+C or Ctrl+V while focused.
                if (cmd.Enabled) cmd.Do();
                return true;
            }
            else if (keyData == (Keys.Control | Keys.C) && this.Focused)
            {
                PMAdapterInterface.commands.ICommand cmd = commands.GetCommand(DormeMex.commands.UICommandID.CopyGridSymbolsToClipboard);
                if (cmd.Enabled) cmd.Do();
                return true;
            }
            else if (keyData == (Keys.Control | Keys.V) && this.Focused)
            {
                PMAdapterInterface.commands.ICommand cmd = commands.GetCommand(DormeMex.commands.UICommandID.PasteGridSymbolsFromClipboard);
                if (cmd.Enabled) cmd.Do();
                return true;
            }
            else
                return base.ProcessCmdKey(ref msg, keyData);
        }

    }
}
