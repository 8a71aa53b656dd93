// Stand-in for the portfolio common library: the dialog that asks for the default currency.
using System.Linq;
using System.Windows.Forms;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;

namespace PortfolioSettings
{
  /// <summary>Offers the portfolio's currencies, the current one chosen; Currency is the choice.</summary>
  public class DefaultCurrencyDlg : Form
  {
    readonly ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 12, Top = 32, Width = 220 };

    public DefaultCurrencyDlg(IPortfolioProperties properties, IEnvironment environment)
    {
      Text = "Default Currency";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = MinimizeBox = ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new System.Drawing.Size(244, 100);
      var label = new Label { Text = "Currency of new portfolios:", Left = 12, Top = 10, AutoSize = true };
      combo.Items.AddRange(properties.Currency.Items.Cast<object>().ToArray());
      combo.SelectedItem = properties.Currency.Value;
      if (combo.SelectedIndex < 0 && combo.Items.Count > 0)
        combo.SelectedIndex = 0;
      var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 157, Top = 66 };
      Controls.AddRange(new Control[] { label, combo, ok });
      AcceptButton = ok;
    }

    public string Currency
    {
      get { return (string)combo.SelectedItem; }
    }
  }
}
