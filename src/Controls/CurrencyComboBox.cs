/*
 * Binds this combo box to a portfolio's currency property in both directions. Init must run first:
 * it subscribes to the model's Changed event and to the box's own selection event, fills the list
 * and selects the first entry. Updates coming from the model go through Load with
 * can_generate_event cleared, so they neither raise the backtest-changed event nor write back. A
 * selection made while the flag is set and GenerateWspChanges is true raises that event and then
 * calls Save.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DormeMex.Properties;
using PMAdapterInterface.constraint;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;

namespace DormeMex.Controls {
	public class CurrencyComboBox : ComboBox {
		private IEnvironment m_env;
		private IPortfolioProperties m_data;
		private bool can_generate_event = true;

		public CurrencyComboBox() {
			GenerateWspChanges = true;
		}

		public void Init(IPortfolioProperties _data, IEnvironment _env) {
			this.m_env = _env;
			this.m_data = _data;
			this.m_data.Currency.Changed += this.Currency_Changed;
			this.SelectedIndexChanged += this.CurrencyComboBox_SelectedIndexChanged;
			List<string> list = new List<string>();
			list.AddRange(this.m_data.Currency.Items);
			list.Remove("None");
			// Example: model items USD, None, EUR appear as None, EUR, USD. None stays first
			// whatever its sort position.
			list.Sort();
			this.Items.Add("None");
			this.Items.AddRange(list.ToArray());
			// Setting index 0 raises SelectedIndexChanged; clearing the flag stops that from
			// raising the event or overwriting the model value.
			this.can_generate_event = false;
			try {
				this.SelectedIndex = 0;
			} finally {
				this.can_generate_event = true;
			}
		}


		private void Currency_Changed(object sender, EventArgs e) {
			this.Load();
		}

		public bool GenerateWspChanges { get; set; }

		public void Load() {
			this.can_generate_event = false;
			try {
				this.SelectedItem = this.m_data.Currency.Value;
			}
			finally {
				this.can_generate_event = true;
			}
		}

		public void Save() {
			// Needs a current selection; with none, SelectedItem is null and the ToString call
			// throws.
			this.m_data.Currency.Value = this.SelectedItem.ToString();
		}

		private void CurrencyComboBox_SelectedIndexChanged(object sender, EventArgs e) {
			if(this.can_generate_event && this.GenerateWspChanges){
				this.m_env.EventsGenerators.GetGenerator(EventsID.PortfolioRiskBacktestChanged).Generate(null);
				Save();
			}
		}

		protected override void Dispose(bool disposing) {
			// m_data stays null until Init runs, so a box that was never initialized skips the
			// unsubscription.
			if(disposing && this.m_data != null){
				this.m_data.Currency.Changed -= this.Currency_Changed;
				this.SelectedIndexChanged -= this.CurrencyComboBox_SelectedIndexChanged;
			}
			base.Dispose(disposing);
		}
	}
}
