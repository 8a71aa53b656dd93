/*
 * A grid cell editor pairs a text box with a button that asks the owning grid view for a value,
 * writes it into the cell and ends editing. The text box is read-only unless the view enables
 * selection, and the context saved when editing starts is the one the button handler later closes.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Windows.Forms;

using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Editors;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Models;
using SourceGrid.Cells.Views;

#endregion

namespace DormeMex.views
{
	class SelectSymbolTextButton: SourceGrid.Cells.Editors.TextBoxButton
	{
        readonly GridView gridView;
		SourceGrid.CellContext context;

		public SelectSymbolTextButton(GridView gridView)
			: base(typeof(string))
		{
            this.gridView = gridView;

            base.EditableMode = SourceGrid.EditableMode.F2Key |
                                SourceGrid.EditableMode.DoubleClick |
                                SourceGrid.EditableMode.SingleClick |
                                SourceGrid.EditableMode.Focus;

			base.Control.DialogOpen += this.OnDialogOpen;
		}

		protected override void OnStartingEdit(SourceGrid.CellContext cellContext, Control editorControl)
		{
			base.OnStartingEdit(cellContext, editorControl);
			// Saved so OnDialogOpen can end the edit of this same cell.
			context = cellContext;
			
			var editor = (DevAge.Windows.Forms.DevAgeTextBoxButton)editorControl;
			editor.TextBox.ReadOnly = !gridView.OnSelectSymbolTextButtonEnabled;
		}

        private void OnDialogOpen(object sender, EventArgs e)
        {
            if (gridView.OnSelectSymbolTextButtonEnabled)
            {
                string value = gridView.OnSelectSymbolTextButton();
                base.Control.Value = value;
                base.ApplyEdit();
            }
            // Runs even when selection is disabled, so a button press always leaves edit mode.
            context.EndEdit(false);
        }
	}
}
