/*
 * Shows only the grid of an orders page, filtered to the current strategy. Call Create once after
 * construction: it hides every other child control, initializes the page with its own
 * TradeManager, hides three columns and follows strategy changes. Dispose unsubscribes and
 * disposes the TradeManager.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace DormeMex.Controls
{
	public class StrategyOrders : PowerLanguage.TradeManager.Binding.OrdersPage
	{
		private readonly PowerLanguage.TradeManager.TradeManager m_tm;

		public StrategyOrders()
		{
			m_tm = new PowerLanguage.TradeManager.TradeManager(false, false);
		}

		public void Create()
		{
			UseFilters = false;

			Grid.Dock = DockStyle.Fill;
			var controlsOtherThanGrid = Controls
				.Cast<Control>().Where(control => !ReferenceEquals(control, Grid));
			foreach (Control control in controlsOtherThanGrid)
				control.Visible = false;
			Initialize(m_tm);

			Grid.Columns["StrategyName"].Visible = false;
			Grid.Columns["Workspace"].Visible = false;
			Grid.Columns["Profile"].Visible = false;
			m_tm.Orders.StrategyIDFltr.ResetEmptyFilter2Default = false;
			// This sets the interval end 1000 days ahead, so the date filter does not drop recent
			// or future-dated orders.
			m_tm.Orders.IntervalFltr.To = DateTime.Now.AddDays(1000);
			PMAdapterInterface.CurrentStrategyContext.Instance.EChanged += _EChanged;
		}

		private void _EChanged(PMAdapterInterface.CurrentStrategyContext.StrategyCtx _new)
		{
			// Each strategy change moves the ID filter to the new context's id, which refilters
			// the orders shown.
			m_tm.Orders.StrategyIDFltr.CurrentValue = _new.id;
		}


		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				PMAdapterInterface.CurrentStrategyContext.Instance.EChanged -= _EChanged;
				m_tm.Dispose();
			}
		}
	}
}
