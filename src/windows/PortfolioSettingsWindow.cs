/*
 * Builds a dock window with a label and a drop-down of currencies at fixed positions, registers
 * the main form's global hot keys, then binds the drop-down to the portfolio manager's properties
 * and the environment.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DormeMex.Controls;
using DormeMex.Properties;

namespace DormeMex.windows
{
	/// <summary>
	/// Dock window of the portfolio's own settings: its currency.
	/// </summary>
	public class PortfolioSettingsWindow : DockContentSpec
	{
		private readonly CurrencyComboBox currency;

		public PortfolioSettingsWindow(MainForm _mainForm)
		{
			Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
			Label label = new Label { Text = "Currency:", AutoSize = true, Location = new Point(8, 12) };
			currency = new CurrencyComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(80, 8), Width = 140, Name = "currency" };
			Controls.Add(label);
			Controls.Add(currency);
			Name = "PortfolioSettingsWindow";
			TabText = Text = "Portfolio Settings";
			Icon = Icon.FromHandle(ResourceImagesManager.properties_tab.GetHicon());
			InitGlobalHotKeys(_mainForm);

			// Runs last, once the window is built: Init passes in the portfolio properties and the
			// environment, and only then does Load fill the drop-down.
			currency.Init(_mainForm.PortfolioManager.PortfolioProperties, _mainForm.Environment);
			currency.Load();
		}
	}
}
