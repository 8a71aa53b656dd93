// Stand-in for the grid control's cell editors: a control laid over the cell being edited, whose
// value goes back into the cell when the edit is applied.
using System;
using System.Windows.Forms;
using DevAge.Windows.Forms;
using SourceGrid.Cells.Models;

namespace SourceGrid.Cells.Editors
{
  /// <summary>
  /// Edits the cells it is given to, one at a time. Enter applies, Escape cancels, Up and Down
  /// apply and move; leaving the editor for another control applies the edit.
  /// </summary>
  public abstract class EditorBase
  {
    CellContext context;
    bool ending;

    internal EditorBase(Control control)
    {
      Control = control;
      control.Visible = false;
      // Leaving for another control stores the edit once the focus has arrived there (so a store
      // caused by a click elsewhere happens with the grid unfocused); the grid does not take the
      // focus back.
      control.Leave += (s, e) =>
      {
        var left = context;
        if (left != null && control.IsHandleCreated)
          control.BeginInvoke((Action)(() =>
          {
            if (context == left && !control.ContainsFocus)
              EndEdit(false, false);
          }));
      };
    }

    /// <summary>What starts an edit of the cell.</summary>
    public EditableMode EditableMode { get; set; } = EditableMode.F2Key | EditableMode.DoubleClick;

    public Control Control { get; }

    /// <summary>The value in the editor's control, in the cell's type.</summary>
    internal abstract object EditValue { get; set; }

    /// <summary>Called with the cell's value already in the control, before it is shown.</summary>
    protected virtual void OnStartingEdit(CellContext cellContext, Control editorControl)
    {
    }

    internal void BeginEdit(CellContext cellContext)
    {
      var grid = cellContext.Grid;
      context = cellContext;
      grid.ShowEditor(this, cellContext.Position);
      EditValue = cellContext.Value;
      OnStartingEdit(cellContext, Control);
      Control.Bounds = grid.GetCellRectangle(cellContext.Position);
      Control.Visible = true;
      Control.BringToFront();
      Control.Focus();
    }

    /// <summary>The cell being edited was replaced by cell (see Grid's indexer).</summary>
    internal void Replaced(Cell cell)
    {
      if (cell != null && cell.Editor != null)
      {
        EditValue = cell.Value;
        return;
      }
      var grid = context.Grid;
      context = null;
      if (Control.ContainsFocus)
        grid.Focus();
      grid.EditorClosed();
      Control.Visible = false;
    }

    /// <summary>Stores the control's value into the cell being edited; the edit goes on.</summary>
    public void ApplyEdit()
    {
      if (context != null)
        ValueModel.SetValue(context, EditValue);
    }

    /// <param name="cancel">true drops the control's value, false stores it first</param>
    internal void EndEdit(bool cancel)
    {
      EndEdit(cancel, true);
    }

    void EndEdit(bool cancel, bool refocus)
    {
      if (context == null || ending)
        return;
      ending = true;
      try
      {
        var ended = context;
        // The grid takes the focus back before the value is stored, so a store caused from
        // inside the grid (keys, clicks) happens with the grid focused.
        if (refocus && Control.ContainsFocus)
          ended.Grid.Focus();
        if (!cancel)
          ApplyEdit();
        context = null;
        ended.Grid.EditorClosed();
        Control.Visible = false;
        ended.Grid.Raise(ended.Position, (c, x) => c.OnEditEnded(x, EventArgs.Empty));
      }
      finally
      {
        ending = false;
      }
    }

    internal bool OnCommandKey(Keys key)
    {
      if (context == null)
        return false;
      var grid = context.Grid;
      switch (key)
      {
        case Keys.Enter: EndEdit(false); return true;
        case Keys.Escape: EndEdit(true); return true;
        case Keys.Up:
        case Keys.Down:
          var from = context.Position;
          EndEdit(false);
          grid.MoveFocus(from, key == Keys.Up ? -1 : 1, 0, false);
          return true;
      }
      return false;
    }
  }

  /// <summary>Edits a cell as text, with a button that raises Control.DialogOpen.</summary>
  public class TextBoxButton : EditorBase
  {
    readonly Type valueType;

    /// <param name="valueType">the type the text is converted to when stored</param>
    public TextBoxButton(Type valueType) : base(new DevAgeTextBoxButton())
    {
      this.valueType = valueType;
      Control.CommandKey = OnCommandKey;
    }

    public new DevAgeTextBoxButton Control
    {
      get { return (DevAgeTextBoxButton)base.Control; }
    }

    internal override object EditValue
    {
      get { return Convert.ChangeType(Control.Value, valueType); }
      set
      {
        Control.Value = value;
        Control.TextBox.SelectAll();
      }
    }
  }
}
