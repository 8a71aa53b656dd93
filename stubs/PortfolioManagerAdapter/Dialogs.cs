// Stand-in for the portfolio engine's own dialogs: pick from a list, edit a value, confirm, show a text.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PortfolioManagerAdapter
{
  static class Dialogs
  {
    /// <summary>
    /// Lets the user pick one item (multi: check any number, preset checked first). Returns the
    /// chosen indices (multi: possibly none), or null when cancelled or no item was picked.
    /// </summary>
    internal static int[] Choose(string title, IList<object> items, bool multi, IList<int> preset = null)
    {
      using (var form = NewForm(title, new Size(380, 360)))
      {
        ListBox list = multi ? new CheckedListBox { CheckOnClick = true } : new ListBox();
        list.Dock = DockStyle.Fill;
        list.IntegralHeight = false;
        foreach (var item in items)
          list.Items.Add(item);
        if (preset != null)
          foreach (int i in preset)
          {
            if (multi)
              ((CheckedListBox)list).SetItemChecked(i, true);
            else
              list.SelectedIndex = i;
          }
        if (!multi)
          list.DoubleClick += (s, e) => { if (list.SelectedIndex >= 0) form.DialogResult = DialogResult.OK; };
        form.Controls.Add(list);
        form.Controls.Add(Buttons(form));
        if (form.ShowDialog() != DialogResult.OK)
          return null;
        var chosen = new List<int>();
        if (multi)
          foreach (int i in ((CheckedListBox)list).CheckedIndices)
            chosen.Add(i);
        else if (list.SelectedIndex >= 0)
          chosen.Add(list.SelectedIndex);
        return chosen.Count == 0 && !multi ? null : chosen.ToArray();
      }
    }

    /// <summary>Asks for one value; null when cancelled.</summary>
    internal static string Ask(string title, string label, string value)
    {
      using (var form = NewForm(title, new Size(320, 100)))
      {
        var text = new TextBox { Text = value, Location = new Point(90, 14), Width = 215 };
        form.Controls.Add(new Label { Text = label, Location = new Point(10, 17), AutoSize = true });
        form.Controls.Add(text);
        form.Controls.Add(Buttons(form));
        return form.ShowDialog() == DialogResult.OK ? text.Text.Trim() : null;
      }
    }

    /// <summary>Asks a Yes/No question; true for Yes.</summary>
    internal static bool Confirm(string title, string question)
    {
      return MessageBox.Show(question, title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
    }

    /// <summary>Shows a text in a window of its own, without waiting for it.</summary>
    internal static void ShowText(string title, string text)
    {
      var form = NewForm(title, new Size(520, 420));
      form.FormBorderStyle = FormBorderStyle.Sizable;
      form.ShowInTaskbar = true;
      form.Controls.Add(new TextBox
      {
        Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false,
        Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9f), Text = text,
      });
      form.FormClosed += (s, e) => form.Dispose();
      form.Show();
    }

    static Form NewForm(string title, Size size)
    {
      return new Form
      {
        Text = title, ClientSize = size, StartPosition = FormStartPosition.CenterScreen,
        FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false,
        ShowInTaskbar = false,
      };
    }

    static Control Buttons(Form form)
    {
      var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
      var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
      var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
      panel.Controls.Add(cancel);
      panel.Controls.Add(ok);
      form.AcceptButton = ok;
      form.CancelButton = cancel;
      return panel;
    }
  }
}
