// Stand-in for the trade manager's WinForms views: grids whose columns and fonts come from the trade manager's settings (no orders, positions or logs are produced here).
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SimplesNet.GridUISettings;

namespace PowerLanguage.TradeManager.Binding
{
    static class Grids
    {
        /// <summary>A read-only grid with one column per settings key (named by the key), the settings' fonts and each key's colours.</summary>
        public static DataGridView Create(GridSettingsRegistry settings)
        {
            var grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false };
            grid.ColumnHeadersDefaultCellStyle.Font = new Font(settings.FontNameHeader, settings.FontSizeHeader, settings.FontBoldHeader ? FontStyle.Bold : FontStyle.Regular);
            grid.DefaultCellStyle.Font = new Font(settings.FontNameData, settings.FontSizeData, settings.FontBoldData ? FontStyle.Bold : FontStyle.Regular);
            foreach (ColumnSettings column in settings.Columns)
            {
                DataGridViewColumn gridColumn = grid.Columns[grid.Columns.Add(column.Key, column.Key)];
                gridColumn.DefaultCellStyle.ForeColor = column.ForeColor;
                gridColumn.DefaultCellStyle.BackColor = column.BackColor;
            }
            return grid;
        }
    }

    /// <summary>The orders list of a trade manager, with a bar that shows its filters.</summary>
    public class OrdersPage : TabPage
    {
        readonly Label filterBar = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 20 };
        TradeManager tradeManager;

        public OrdersPage()
        {
            Text = "Orders";
            Grid = Grids.Create(GlobalSettings.Instance.OPTOrders_Grid);
            Controls.Add(Grid);
            Controls.Add(filterBar);
        }

        public DataGridView Grid { get; }

        public bool UseFilters
        {
            get { return filterBar.Visible; }
            set { filterBar.Visible = value; }
        }

        public void Initialize(TradeManager tm)
        {
            tradeManager = tm;
            tm.Orders.FiltersChanged += (s, e) => ShowFilters();
            ShowFilters();
        }

        void ShowFilters()
        {
            Orders orders = tradeManager.Orders;
            filterBar.Text = string.Format("Strategy {0}, until {1:g}", orders.StrategyIDFltr.CurrentValue, orders.IntervalFltr.To);
        }
    }

    /// <summary>
    /// Orders, positions and logs pages. The layout is the grids' column widths; the workspace
    /// state is the page shown, and the user switching pages changes the workspace.
    /// </summary>
    public class TradeManagerControl : UserControl
    {
        readonly TradeManager tradeManager = new TradeManager(true, true);
        readonly TabControl pages = new TabControl { Dock = DockStyle.Fill };
        readonly DataGridView[] grids;
        bool restoring;

        public TradeManagerControl()
        {
            var orders = new OrdersPage();
            orders.Initialize(tradeManager);
            pages.TabPages.Add(orders);
            pages.TabPages.Add(Page("Positions", GlobalSettings.Instance.OPTPosition_Grid));
            pages.TabPages.Add(Page("Logs", GlobalSettings.Instance.OPTLogs_Grid));
            grids = new[] { orders.Grid, (DataGridView)pages.TabPages[1].Controls[0], (DataGridView)pages.TabPages[2].Controls[0] };
            pages.SelectedIndexChanged += (s, e) => { if (!restoring) WSPContentChanged?.Invoke(this, EventArgs.Empty); };
            Controls.Add(pages);
        }

        public event EventHandler WSPContentChanged;

        /// <summary>Column widths: comma-separated per grid, grids separated by ';'.</summary>
        public string LayoutPersistData
        {
            get { return string.Join(";", grids.Select(g => string.Join(",", g.Columns.Cast<DataGridViewColumn>().Select(c => c.Width)))); }
            set
            {
                string[] perGrid = (value ?? string.Empty).Split(';');
                for (int i = 0; i < grids.Length && i < perGrid.Length; i++)
                {
                    string[] widths = perGrid[i].Split(',');
                    for (int c = 0; c < grids[i].Columns.Count && c < widths.Length; c++)
                        if (int.TryParse(widths[c], out int width) && width > 0)
                            grids[i].Columns[c].Width = width;
                }
            }
        }

        /// <summary>The title of the page shown; an unknown title leaves the page as it is.</summary>
        public string WspPersistData
        {
            get { return pages.SelectedTab.Text; }
            set
            {
                TabPage page = pages.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Text == value);
                if (page == null) return;
                restoring = true;
                pages.SelectedTab = page;
                restoring = false;
            }
        }

        static TabPage Page(string title, GridSettingsRegistry settings)
        {
            var page = new TabPage(title);
            page.Controls.Add(Grids.Create(settings));
            return page;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                tradeManager.Dispose();
            base.Dispose(disposing);
        }
    }
}
