/*
 * The bars-back count field of the data range window. It loads the count from the host's symbol
 * properties and validates only while enabled. It saves by rebuilding BackInterval with the
 * current BT and From and the new count.
 */
using DormeMex.Controls;
using DormeMex.Properties;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;

namespace DormeMex.windows.DataRange {
	public class TextBoxBackNumber : IntTextBox<DataRangeWindow> {
		ISymbolsProperties data;

		public override void Init(DataRangeWindow _host, IEnvironment _env)  {
			data = _host.Data;
			base.Init(_host, _env);
		}

		public override void Save()  {
			SBackInterval current = data.BackInterval;
			int n;
			// If the text does not parse, n stays 0 and 0 is stored.
			int.TryParse(this.Text, out n); 
			data.BackInterval = new SBackInterval(current.BT, current.From, n);
		}
	
		public override void Load()  {
			this.Text = data.BackInterval.Count.ToString();
		}

		public override void Validate() {
			if (!Enabled)
				return;
			this.VerifyTextBoxIsntEmty(Resources.dataRange_barsBack_Invalid);
			this.VerifyTextBoxValueRange(Resources.dataRange_barsBack_Value_Between);
		}
	}
}
