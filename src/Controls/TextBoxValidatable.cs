/*
 * Base text boxes for form fields that each load, validate and save one value. Init stores the
 * environment. PostLoad then hooks TextChanged, so only edits made after that raise the
 * PortfolioRiskBacktestChanged event, and Dispose removes the hook. Subclasses override Load,
 * Validate and Save, and they report bad input by throwing VerifyingException with a message and
 * the offending box. IntTextBox adds digit-only key filtering and parsed views of the text.
 */
using System;
using System.Globalization;
using DormeMex.Common;
using DormeMex.Properties;
using DormeMex.windows;
using DormeMex.windows.DataRange;
using PMAdapterInterface.environment;

namespace DormeMex.Controls
{
	public abstract class TextBoxValidatable<TParent> : System.Windows.Forms.TextBox
	{
		private IEnvironment env;
		
		public virtual void Init(TParent _parent, IEnvironment _env){
			this.env = _env;
		}

		private void OnTextChanged(object sender, EventArgs e) {
			this.env.EventsGenerators.GetGenerator(EventsID.PortfolioRiskBacktestChanged).Generate(null);
		}

		#region Validatation Methods

		public virtual void Save() {
		}

		/// <summary>
		/// Call this after Load has set the initial text; subscribing earlier would report the load
		/// itself as a change. Each call adds another subscription.
		/// </summary>
		public void PostLoad() {
			this.TextChanged += this.OnTextChanged;
		}

		public virtual void Load() {
		}

		public virtual void Validate() {
		}

		protected void VerifyTextBoxIsntEmty(string text) {
			if (this.Text.Length == 0){
				throw new VerifyingException(text, this);
			}
		}

		/// <summary>
		/// Accepts 1 through 1000000 inclusive, so "0" and "1000001" throw VerifyingException. Text
		/// that is not a valid int makes int.Parse throw its own exception before the range check.
		/// </summary>
		protected void VerifyTextBoxValueRange(string text) {
			int res = int.Parse(this.Text);
			if (res < 1 || res > 1000000){
				throw new VerifyingException(text, this);
			}
		}
		#endregion

		/// <summary>
		/// Undoes the subscription made in PostLoad, then disposes the control.
		/// </summary>
		public void Dispose() {
			this.TextChanged -= this.OnTextChanged;
			base.Dispose();
		}
	}

	public abstract class IntTextBox<TParent> : TextBoxValidatable<TParent> 
	{
		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e){
			base.OnKeyPress (e);
			NumberFormatInfo cultureNumberFormat = NumberFormatInfo.CurrentInfo;
			string decSeparator = cultureNumberFormat.NumberDecimalSeparator;
			string groupSeparator = cultureNumberFormat.NumberGroupSeparator;
			string negativeSign = cultureNumberFormat.NegativeSign;

			string keyInput = e.KeyChar.ToString();

			// Only digits and backspace (char 8) get through. Minus signs and separators are
			// consumed, so typing yields only non-negative whole numbers.
			if (Char.IsDigit(e.KeyChar)){
				// Digits are OK
			}
			else if(e.KeyChar == (char) 8){
				//backspace
				//OK
			}
			else{
				// Consume this invalid key and beep
				e.Handled = true;
			}
		}

		public int IntValue { 
			get{
				return int.Parse(this.Text);
			}
		}

		public decimal DecimalValue {
			get {
				return decimal.Parse(this.Text);
			}
		}


		/// <summary>
		/// Returns false instead of throwing when parsing fails. With bounds 1 and 10, "7" gives
		/// true while "11" and "" give false.
		/// </summary>
		protected bool ValidateInterval(int left, int right) {
			int resDec;
			try  {
				resDec = int.Parse(this.Text);
			} catch (Exception) {
				return false;
			}
			return resDec >= left && resDec <= right;
		}
	}
}
