/*
 * Builds the mode dialog in code. The two radio buttons and the checkbox are public fields, so the
 * caller can set them before showing the dialog and read them after it closes.
 */
using System;
using System.Windows.Forms;
using DormeMex.Properties;

namespace DormeMex.main_window
{
    /// <summary>
    /// Asks for the data server's mode: offline, or online with or without historical data
    /// backfilling. The backfilling choice applies to online mode only.
    /// </summary>
    public class DataServerModeForm : Form
    {
        public readonly RadioButton rdOffline = new RadioButton();
        public readonly RadioButton rdOnline = new RadioButton();
        public readonly CheckBox chkHistoricalData = new CheckBox();

        public DataServerModeForm()
        {
            Text = "Data Server Mode";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(300, 150);

            rdOffline.Text = Resources.ModeTitleOffline;
            rdOffline.SetBounds(12, 12, 270, 24);
            rdOnline.Text = Resources.ModeTitleOnline;
            rdOnline.SetBounds(12, 40, 270, 24);
            chkHistoricalData.Text = "Backfill historical data";
            chkHistoricalData.SetBounds(32, 68, 250, 24);
            // The two radio buttons share a container, so checking Offline unchecks Online and
            // this handler then disables the checkbox. Until Online's Checked changes, the
            // checkbox keeps its initial Enabled value.
            rdOnline.CheckedChanged += (s, e) => chkHistoricalData.Enabled = rdOnline.Checked;

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(126, 110, 75, 26);
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(207, 110, 75, 26);
            // Enter and Esc press these buttons, and each button's DialogResult closes the modal
            // dialog with that result.
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { rdOffline, rdOnline, chkHistoricalData, ok, cancel });
        }
    }
}
