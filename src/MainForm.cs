/*
 * Main window of a portfolio backtesting and trading application. It builds a workspace with its
 * dock windows, binds the workspace's commands to the menus and toolbar, and switches visible
 * windows and menu items as the mode moves between backtesting, live trading and autotrading. The
 * workspace, environment, controller and every dock window are created together in
 * CreateWorkspaceImpl and torn down together in ResetWorkspace, so each of these fields is null
 * between a teardown and the next creation. Load runs the activation check, and Shown then posts
 * FinalConstruct, which creates the first workspace. Dock layouts and graph settings are persisted
 * through portfolioGUISettings, and closing goes through stop, save and layout-save steps in a
 * fixed order.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.Linq;
using WeifenLuo.WinFormsUI.Docking;
using PortfolioManagerAdapter;
using DormeMex.Common;
using DormeMex.commands;
using DormeMex.controllers;
using DormeMex.views;
using DormeMex.windows;
using DormeMex.Persist;

using ProductDefines;
using ProductPathInfo;
using PowerLanguage;
using SimplesNET.SimplesWPF;
using PortfolioCommon;
using PortfolioCommon.dialogs.controls;
using PMAdapterInterface.portfolio;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio.data;
using PMAdapterInterface.portfolio.types.strategy.statistics;
using DormeMex.menus;

#pragma warning disable IDE0007
#pragma warning disable IDE0017
#pragma warning disable IDE0028
#pragma warning disable IDE0037
#pragma warning disable IDE1006
namespace DormeMex
{
	public partial class MainForm : Form , IMenuHolder , IUIEnvironment , IWorkspaceManager , IVerificator
	{
        internal const bool strategy_details_disabled = true;

        /// <summary>
        /// Activated in MainForm_Load, used to serialize the portfolio in MakeWSPData, and disposed
        /// on every path through MainForm_FormClosing that lets the form close.
        /// </summary>
        readonly PortfolioManagerSite portfolio_site = new PortfolioManagerSite();
        /// <summary>
        /// Store for dock layout blobs and real-time window settings; SaveLayout and the
        /// Save*Layout methods write it and persist it at once, and LoadFormAndContentLayout and
        /// LoadLayout read it back.
        /// </summary>
        readonly PortfolioGUISettings portfolioGUISettings = new PortfolioGUISettings();

        /// <summary>
        /// One updater per top-level menu, created in BindCommandsToMenus for each new workspace
        /// and disposed and nulled by UnbindCommandsToMenus.
        /// </summary>
        private MenuUpdatable fileMenu;
        private MenuUpdatable viewMenu;
        private MenuUpdatable portfolioMenu;
        private MenuUpdatable helpMenu;
        private ToolBarUpdatable toolbar;

        /// <summary>
        /// Maps persisted content names to live windows; LoadFormAndContentLayout sets it, and it
        /// must be set before any panel1.LoadFromXml call.
        /// </summary>
        private DeserializeDockContent m_deserializeDockContent;
        /// <summary>
        /// Document that was active when the layout was restored; MainForm_Shown activates it.
        /// </summary>
        private IDockContent activeContent;
        /// <summary>
        /// Workspace-scoped objects: CreateWorkspaceImpl creates them and ResetWorkspace disposes
        /// and nulls them, which is why the hide and save paths check them for null.
        /// </summary>
        private GridView gridView;
        private views.TreeView treeView;
        private PortfolioCommon.Environment environment;
        private MainController mainController;
        private Workspace wsp;
        private TreeWindow treeWindow;
        private GridWindow gridWindow;
        private RTProgressWindow rtProgressWindow;
        private GraphWnd graphWnd;
        private RTGraphPropertiesWindow rtGraphProperties;
        private RTGraphForm rtGraphWindow;
        private DataRangeWindow dataRangeWindow;
        private PortfolioSettingsWindow portfolioSettingsWindow;
        private ATOPT atoptWindow;
        private StrategyDetails stratdetWindow;
        /// <summary>
        /// True only while CreateWorkspaceImpl is retrying with a new workspace after a failure, so
        /// that a second failure is rethrown instead of retried again.
        /// </summary>
        private bool isRestoring;
        /// <summary>
        /// Set when activation fails in MainForm_Load; MainForm_FormClosing then skips every prompt
        /// and only disposes the site.
        /// </summary>
        private bool m_bAuthRejected;
        /// <summary>
        /// UI thread context captured in the constructor; the worker thread started in
        /// menuStrip1_ItemClicked posts its ShowDropDown calls back through it.
        /// </summary>
        private SynchronizationContext syncContext;
        private WinFormsWindowState _formState;

        /// <summary>
        /// Raised by ReloadRecentMenu and SaveWorkspaceAs just before the recent-portfolio submenu
        /// is rebuilt.
        /// </summary>
        public event EventHandler ReloadMenu;

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern int SetProcessShutdownParameters(int dwLevel, int dwFlags);

        /// <summary>
        /// Order matters here: the culture is set before the designer code applies resources, and
        /// the sync context is read only after controls exist.
        /// </summary>
        public MainForm()
        {
            // ComponentResourceManager.ApplyResources in InitializeComponent uses the current UI
            // culture, so it has to be set first.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentUICulture;

            InitializeComponent();

            const int SHUTDOWN_NORETRY = 1;
            // SHUTDOWN_NORETRY asks Windows to end this process at shutdown without its retry
            // dialog; the level value is passed through as written.
            SetProcessShutdownParameters(0x281, SHUTDOWN_NORETRY);

            // Registers the form for window-state persistence; its message filter is consulted in
            // WndProc, and its request for default settings clears the stored layouts.
            _formState = WinFormsWindowState.AppendState(this, "AlviZo", "Main", true, true, false);
            _formState.OnSetDefaultSettings += OnLoadDefaultLayout;

            // After InitializeComponent has created controls, the current context is the WinForms
            // one for this thread.
            syncContext = SynchronizationContext.Current;

            menuStrip1.ItemClicked += new ToolStripItemClickedEventHandler(menuStrip1_ItemClicked);

            GlobalSettings gsPortfolio = GlobalSettings.Instance;
            PowerLanguage.TradeManager.GlobalSettings gsTrader = PowerLanguage.TradeManager.GlobalSettings.Instance;
        }

        /// <summary>
        /// Blanks both stored layout strings when the window-state helper asks for default
        /// settings.
        /// </summary>
        public void OnLoadDefaultLayout()
        {
            portfolioGUISettings.GUISettings3 =
            portfolioGUISettings.RTLayouts = string.Empty;
        }

        const int WM_QUERYENDSESSION = 0x0011;

        /// <summary>
        /// The end-session query is fully handled here and never reaches the base handler; every
        /// other message goes first to the window-state filter, and the base handler runs only if
        /// the filter did not take it.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            DialogResult dr;
            switch (m.Msg)
            {
                case WM_QUERYENDSESSION:
                    Trace.TraceWarning("There was a message WM_QUERYENDSESSION, show the warning message to the user.");
                    dr = ProductPathInfo.ProductPathInfo.MessageBox(Properties.Resources.QueryEndSession,
                       MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                    Trace.TraceInformation("DialogResult = {0}, from warning message \"WM_QUERYENDSESSION\"", dr);
                    // A zero result tells Windows this application objects to the session ending,
                    // whichever button the user picks.
                    m.Result = IntPtr.Zero;
                    if (DialogResult.Cancel == dr) return;

                    Trace.TraceInformation("Call Close with WM_QUERYENDSESSION msg");
                    // On OK the form closes through MainForm_FormClosing, so its stop and save
                    // prompts can still cancel the close.
                    Close();

                    return;
            }

            bool handled = false;
            if (null != _formState)
                handled = _formState.PreFilterMessage(ref m);
            if (!handled)
                base.WndProc(ref m);

        }

        /// <summary>
        /// When a top-level item that has a drop-down is clicked, a worker thread retries opening
        /// that drop-down on the UI thread until the item reports Pressed; any exception is
        /// swallowed.
        /// </summary>
        private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                ThreadStart action = null;
                var tsmi = e.ClickedItem as ToolStripMenuItem;
                if (tsmi.HasDropDownItems)
                {
                    if (action == null)
                    {
                        action = () =>
                        {
                            // Counts down from 5, so at most five posts about 200 ms apart,
                            // roughly one second of retries.
                            for (var i = 5; !tsmi.Pressed && i > 0; i--)
                            {
                                syncContext.Post((__) =>
                                {
                                    tsmi.ShowDropDown();
                                }, null);
                                Thread.Sleep(200);
                            }
                        };
                    }
                    new Thread(action).Start();
                }

            }
            catch { }
        }

        /// <summary>
        /// Runs once after the form is first shown, posted from MainForm_Shown.
        /// </summary>
        private void FinalConstruct()
        {
            string[] args = System.Environment.GetCommandLineArgs();
            // args[0] is the executable path, so exactly one extra argument is taken as a
            // workspace file; for example "app.exe a.pws" loads a.pws, while no argument or two
            // arguments start a new workspace.
            if (args.Length == 2)
                CreateWorkspaceImpl(WspCreateType.Load, args[1]);
            else
                CreateWorkspaceImpl(WspCreateType.New, null);
            // Asked only after the workspace exists, because the dialog writes into the current
            // portfolio properties.
            AskForDefaultCurrency();

            // focus should be on grid window
            if (gridWindow != null)
                gridWindow.Focus();
        }

        private void AskForDefaultCurrency()
        {
            // Prompts only when no default currency is stored; the choice becomes both the stored
            // default and the currency of the open portfolio.
            if (PrefCurrency.DefaultIsEmpty)
            {
                PortfolioSettings.DefaultCurrencyDlg dlg = new PortfolioSettings.DefaultCurrencyDlg(PortfolioManager.PortfolioProperties, Environment);
                dlg.ShowDialog(this);
                PrefCurrency.SaveAsDefault(dlg.Currency);
                PortfolioManager.PortfolioProperties.Currency.Value = dlg.Currency;
            }
        }

        public void DefaultSymbolInfoChangeHandler(object data)
        {
            UpdateStatusLine();
        }

        /// <summary>
        /// Subscribed to workspace-name changes and also called directly right after the workspace
        /// is built, so the title and the environment's name stay in step.
        /// </summary>
        public void WorkspaceNameChangeHandler(object data)
        {
            Text = ProductPathInfo.ProductPathInfo.ProductName + Properties.Resources.MainFormPortfolio_Backtester + Wsp.Name;
            environment.WspName = Wsp.Name;
        }

        /// <summary>
        /// Shows the data feed of the portfolio's default symbol settings; called on default-symbol
        /// changes and after a workspace is created.
        /// </summary>
        private void UpdateStatusLine()
        {
            toolStripStatusLabel1.Text = Properties.Resources.activeDataSource + Wsp.PortfolioManager.DefaultSymbolInfo.Defaults.DataFeed;
        }

        /// <summary>
        /// Restores the backtesting dock layout from the saved XML; when nothing is saved, or
        /// restoring throws, the hard-coded default layout is used instead.
        /// </summary>
        private void LoadFormAndContentLayout()
        {
            m_deserializeDockContent = new DeserializeDockContent(GetContentFromPersistString);
            var data = portfolioGUISettings.GUISettings;
            if (data != null)
            {
                var location = data.mainFormRect.Location;

                try { 
                    MemoryStream stream = new MemoryStream(data.dockLayout);
                    panel1.LoadFromXml(stream, m_deserializeDockContent);
                    // Remembered so MainForm_Shown can activate it later.
                    activeContent = panel1.ActiveDocument;
                    if (null != gridView)
                        gridView.TuneSizes();
                }
                catch (Exception)
                {
                    LoadDefaultLayout();
                }
            }
            else
            {
                LoadDefaultLayout();
            }
        }

        /// <summary>
        /// Restores the backtesting layout, then graph line styles and the two real-time window
        /// layouts; errors in that second part are ignored. It ends by hiding and stopping the
        /// real-time windows, so a new workspace always opens in the backtesting view.
        /// </summary>
        private void LoadLayout()
        {
            LoadFormAndContentLayout();

            try
            {
                var data = portfolioGUISettings.RTGUISettings;
                if (data != null)
                {
                    PerformanceLineStyles = data.graph_properties;
                    atoptWindow.LayoutPersistData = data.ATOPTLayout;
                    stratdetWindow.LayoutPersistData = data.StrategyDetailsLayout;
                }
            }
            catch (Exception)
            {

            }
            HideRTProgressWindow();
        }

        /// <summary>
        /// Puts the real-time windows in default positions; graphWnd is shown first because the
        /// chart and its properties window are placed in graphWnd.DockPanel.
        /// </summary>
        void ShowRTdefaultLocation()
        {
            atoptWindow.Show(panel1, DockState.Document);
            graphWnd.Show(panel1, DockState.Document);
            rtGraphWindow.Show(graphWnd.DockPanel, DockState.Document);
            rtGraphProperties.Show(graphWnd.DockPanel, DockState.DockLeftAutoHide);
            rtProgressWindow.Show(panel1, DockState.Document);
        }

        /// <summary>
        /// Backtesting hides all five real-time items; LiveTrading shows all but
        /// OPTtoolStripMenuItem; Autotrading shows all five and relabels the progress item. Any
        /// other value, including a combination of flags, throws.
        /// </summary>
        void UpdateMenuVisible(Mode mode)
        {
            switch (mode)
            {
                case Mode.Backtesting:
                    toolStripRTGroupSeparator.Visible = false;
                    portfolioRTStripMenuItem.Visible = false;
                    OPTtoolStripMenuItem.Visible = false;
                    RTGraphtoolStripMenuItem.Visible = false;
                    GraphPropertiestoolStripMenuItem.Visible = false;
                    break;
                case Mode.LiveTrading:
                    toolStripRTGroupSeparator.Visible = true;
                    portfolioRTStripMenuItem.Visible = true;
                    portfolioRTStripMenuItem.Text = Strings.ResourceStr.RTProgressMenu;
                    OPTtoolStripMenuItem.Visible = false;
                    RTGraphtoolStripMenuItem.Visible = true;
                    GraphPropertiestoolStripMenuItem.Visible = true;
                    break;
                case Mode.Autotrading:
                    toolStripRTGroupSeparator.Visible = true;
                    portfolioRTStripMenuItem.Visible = true;
                    portfolioRTStripMenuItem.Text = Strings.ResourceStr.ATProgressMenu;
                    OPTtoolStripMenuItem.Visible = true;
                    RTGraphtoolStripMenuItem.Visible = true;
                    GraphPropertiestoolStripMenuItem.Visible = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("mode");
            }
        }

        /// <summary>
        /// Called after CurrentMode has been switched to a real-time mode, so the guarded save
        /// stores the backtesting layout before the windows are rearranged.
        /// </summary>
        public void ShowRTProgressWindow()
        {
            if (Environment.IsCurrentModeATorRT) SaveBTLayout();
            SuspendLayout();
            panel1.SuspendLayout();

            // The ATOPT window is brought up only in autotrading.
            if (Environment.CurrentMode == Mode.Autotrading)
            {
                atoptWindow.DockHandler.Show();
            }

            // Both windows start with the current portfolio; the chart also gets the saved line
            // styles and the currency sign.
            rtProgressWindow.StartRT(Environment.CurrentMode, PortfolioManager);
            string currency = PortfolioManager.PortfolioProperties.Currency.ValueSign;
            rtGraphWindow.StartRT(PortfolioManager, PerformanceLineStyles, currency);

            graphWnd.DockHandler.Show();
            // Docks the graph host into the grid window's pane as its last tab, since the index
            // equals the current tab count.
            graphWnd.DockHandler.DockTo(GridWindow.Pane, DockStyle.Fill, GridWindow.Pane.Contents.Count);

            rtGraphWindow.Show(graphWnd.DockPanel, DockState.Document);
            rtGraphProperties.Show(graphWnd.DockPanel, DockState.DockLeftAutoHide);

            rtGraphProperties.ExpandAllItems();
            rtProgressWindow.DockHandler.Show();

            switch (Environment.CurrentMode)
            {
                case Mode.LiveTrading:
                    LoadRTLayout();
                    break;
                case Mode.Autotrading:
                    LoadATLayout();
                    break;
            }

            // Layout was suspended on the form and the panel so the rearrangement above is laid
            // out once.
            panel1.ResumeLayout(true, true);
            ResumeLayout(true);
        }

        /// <summary>
        /// Reflects over public properties whose value is a DockContentSpec; any such window not
        /// yet attached to a dock panel is shown floating and hidden at once, so later
        /// DockHandler.Show calls have panel1 to show in.
        /// </summary>
        private void AllFormsLegalizeDocks()
        {
            var dockProperties = GetType().GetProperties().Where(t => t.GetValue(this, null) as DockContentSpec != null).ToArray();
            foreach (var property in dockProperties)
            {
                var content = property.GetValue(this, null) as DockContentSpec;
                if (content != null &&
                    content.DockHandler.DockPanel == null)
                {
                    content.DockHandler.Show(panel1, DockState.Float);
                    content.DockHandler.Hide();
                }
            }
        }

        /// <summary>
        /// Stops the real-time runs before hiding their windows; the null checks let this run
        /// during ResetWorkspace and before the windows exist.
        /// </summary>
        public void HideRTProgressWindow()
        {
            if (rtProgressWindow != null && rtGraphWindow != null)
            {
                rtProgressWindow.StopRT();
                rtGraphWindow.StopRT();
                rtProgressWindow.Hide();
                if (rtGraphProperties != null) rtGraphProperties.Hide();
                rtGraphWindow.Hide();
                graphWnd.Hide();
            }
            if (atoptWindow != null) atoptWindow.Hide();
            if (stratdetWindow != null) stratdetWindow.Hide();

            SuspendLayout();
            LoadBTLayout();
            ResumeLayout(true);
        }

        /// <summary>
        /// Does nothing until the workspace windows exist.
        /// </summary>
        private void LoadDefaultLayout()
        {
            if (treeWindow == null) return;

            treeWindow.Show(panel1, DockState.DockLeft);

            dataRangeWindow.Show(panel1, DockState.Document);
            // The grid takes 0.6 of the data range pane at its bottom, and the settings window
            // then takes half of what remains at the right.
            gridWindow.Show(dataRangeWindow.Pane, DockAlignment.Bottom, 0.6);
            portfolioSettingsWindow.Show(dataRangeWindow.Pane, DockAlignment.Right, 0.5);

            dataRangeWindow.Activate();
            // The real-time windows are placed as well, though LoadLayout hides them afterwards.
            ShowRTdefaultLocation();
            return;
        }

        private int GetGridWidth()
        {
            return gridView.GetGridWidth();
        }

        /// <summary>
        /// When the window is maximized or minimized, RestoreBounds is saved instead of the current
        /// bounds, so restoring gives back the normal-state rectangle.
        /// </summary>
        private PortfolioGUISettingsData StoreGUISettingsData()
        {
            var data = new PortfolioGUISettingsData();

            FormWindowState windowState = WindowState;
            data.windowState = windowState;
            if (windowState == FormWindowState.Normal)
            {
                data.mainFormRect.Size = Size;
                data.mainFormRect.Location = Location;
            }
            else
            {
                data.mainFormRect.Size = this.RestoreBounds.Size;
                data.mainFormRect.Location = this.RestoreBounds.Location;
            }

            data.gridControlWidth = GetGridWidth();

            MemoryStream stream = new MemoryStream();
            panel1.SaveAsXml(stream, Encoding.Unicode);
            // The dock layout is stored as the raw bytes of the Unicode XML the panel wrote.
            data.dockLayout = stream.GetBuffer();

            return data;
        }

        /// <summary>
        /// Each of these three methods snapshots the current layout into one slot and writes the
        /// settings to storage immediately.
        /// </summary>
        private void SaveBTLayout()
        {
            portfolioGUISettings.GUISettings = StoreGUISettingsData();
            portfolioGUISettings.Save();
        }

        private void SaveRTLayout()
        {
            portfolioGUISettings.RTLaqyoutSettings = StoreGUISettingsData();
            portfolioGUISettings.Save();
        }

        private void SaveATLayout()
        {
            portfolioGUISettings.ATLaqyoutSettings = StoreGUISettingsData();
            portfolioGUISettings.Save();
        }

        private void LoadLayoutImpl(PortfolioGUISettingsData _data)
        {
            if (_data != null)
            {
                try
                {
                    MemoryStream stream = new MemoryStream(_data.dockLayout);
                    panel1.LoadFromXml(stream, m_deserializeDockContent);
                    activeContent = panel1.ActiveDocument;
                    gridView.TuneSizes();
                }
                catch (Exception)
                {

                }
            }
        }

        private void LoadBTLayout()
        {
        }

        private void LoadRTLayout()
        {
        }

        private void LoadATLayout()
        {
        }

        /// <summary>
        /// Saves the backtesting layout and the real-time settings together in one write; a missing
        /// ATOPT or strategy details window stores an empty layout string.
        /// </summary>
        private void SaveLayout()
        {
            var data = new PortfolioGUISettingsData();
            var rtdata = new RTGUISettings { graph_properties = PerformanceLineStyles, ATOPTLayout = atoptWindow != null ? atoptWindow.LayoutPersistData : string.Empty, StrategyDetailsLayout = stratdetWindow != null? stratdetWindow.LayoutPersistData : string.Empty};

            FormWindowState windowState = WindowState;
            data.windowState = windowState;
            if (windowState == FormWindowState.Normal)
            {
                data.mainFormRect.Size = Size;
                data.mainFormRect.Location = Location;
            }
            else
            {
                data.mainFormRect.Size = this.RestoreBounds.Size;
                data.mainFormRect.Location = this.RestoreBounds.Location;
            }

            data.gridControlWidth = GetGridWidth();

            MemoryStream stream = new MemoryStream();
            panel1.SaveAsXml(stream, Encoding.Unicode);
            data.dockLayout = stream.GetBuffer();

            portfolioGUISettings.GUISettings = data;
            portfolioGUISettings.RTGUISettings = rtdata;
            portfolioGUISettings.Save();
        }

        /// <summary>
        /// Order: activation failure skips all prompts; then a running real-time session must be
        /// stopped, then unsaved changes handled, and either refusal cancels the close. Only after
        /// that is the workspace closed, which also saves the layout.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_bAuthRejected)
            {
                portfolio_site.Dispose();
                return;
            }

            if (!CanClose())
            {
                e.Cancel = true;
                return;
            }

            if (!SaveOnClose())
            {
                e.Cancel = true;
                return;
            }
            this.Hide();

            CloseWorkspace();
            portfolio_site.Dispose();

        }

        /// <summary>
        /// In live trading or autotrading, Yes stops the run through the FinishRT command and
        /// allows the close; No blocks it. In backtesting it always allows it.
        /// </summary>
        private bool CanClose()
        {
            if (null != Environment && Environment.IsCurrentModeATorRT)
            {
                if (DialogResult.Yes == ProductPathInfo.ProductPathInfo.MessageBox(Properties.Resources.MainForm_CanClose_Do_You_want_stop_calculation_, MessageBoxButtons.YesNo))
                {
                    MainController.Commands.GetCommand(UICommandID.FinishRT).Do();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Layout XML names each window by its full type name; each name is mapped back to the live
        /// instance of this workspace, and an unknown name gives null.
        /// </summary>
        private IDockContent GetContentFromPersistString(string persistString)
        {
            if (persistString == typeof(DataRangeWindow).ToString())
                return dataRangeWindow;
            if (persistString == typeof(TreeWindow).ToString())
                return treeWindow;
            if (persistString == typeof(GridWindow).ToString())
                return gridWindow;
            if (persistString == typeof(PortfolioSettingsWindow).ToString())
                return portfolioSettingsWindow;
            if (persistString == typeof(RTProgressWindow).ToString())
                return rtProgressWindow;
            if (persistString == typeof(GraphWnd).ToString())
                return graphWnd;
            if (persistString == typeof(RTGraphForm).ToString())
                return rtGraphWindow;
            if (persistString == typeof(RTGraphPropertiesWindow).ToString())
                return rtGraphProperties;
            if (persistString == typeof(ATOPT).ToString())
                return atoptWindow;
            if (persistString == typeof(StrategyDetails).ToString())
                return stratdetWindow;
            return null;
        }

        #region Properties

        /// <summary>
        /// Null between ResetWorkspace and the next workspace creation.
        /// </summary>
        public IEnvironment Environment
        {
            get
            {
                return environment;
            }
        }

        public MainController MainController
        {
            get
            {
                return mainController;
            }
        }

        /// <summary>
        /// Null when no workspace is open.
        /// </summary>
        public IPortfolioManager PortfolioManager
        {
            get
            {
                if (null == Wsp) return null;
                return Wsp.PortfolioManager;
            }
        }

        public PortfolioManagerSite PortfolioManagerSite
        {
            get
            {
                return portfolio_site;
            }
        }
        #endregion Properties


        /// <summary>
        /// Builds in order: environment, workspace (new, or loaded from path), title, controller,
        /// windows, views over the grid and tree, command bindings, change subscriptions, layout,
        /// dock attachment and status line. Views come after their windows because they wrap the
        /// windows' controls.
        /// </summary>
        public void CreateWorkspaceImpl(WspCreateType _createType, string path)
        {
            try
            {
                environment = new DormeMex.Environment(this);
                wsp = (_createType == WspCreateType.New) ?
                    new Workspace(environment, this) :
                    new Workspace(environment, this, path);

                WorkspaceNameChangeHandler(null);

                environment.PortfolioManager = Wsp.PortfolioManager;
                mainController = new MainController(this);
                dataRangeWindow = new DataRangeWindow(this);
                gridWindow = new GridWindow(this);
                treeWindow = new TreeWindow(this);
                treeWindow.Tree.ToggleIsExpandedOnDblClick = false;
                rtProgressWindow = new RTProgressWindow(this);
                rtGraphWindow = new RTGraphForm(this);
                graphWnd = new GraphWnd(this);
                rtGraphProperties = new RTGraphPropertiesWindow(this);
                portfolioSettingsWindow = new PortfolioSettingsWindow(this);
                gridView = new GridView(this, Wsp.PortfolioManager, gridWindow.Grid);
                treeView = new views.TreeView(this, Wsp.PortfolioManager, treeWindow.Tree);
                atoptWindow = new ATOPT(this);
                stratdetWindow = new StrategyDetails(this);

                BindCommandsToMenus();
                BindCommandsToToolbar();
                environment.ChangesNotifier.Subscribe(ChangesCategory.DefaultSymbol, new ChangesHandler(DefaultSymbolInfoChangeHandler));
                environment.ChangesNotifier.Subscribe(ChangesCategory.WorkspaceName, new ChangesHandler(WorkspaceNameChangeHandler));
                // Order matters: the mode is stored before commands are refreshed, and menus are
                // updated before the real-time windows are shown.
                environment.ChangesNotifier.Subscribe(ChangesCategory.CurrentMode, (data) =>
                {
                    Mode m = (Mode)data;
                    Environment.CurrentMode = m;
                    mainController.Commands.Refresh(Wsp.PortfolioManager);
                    UpdateMenuVisible(m);
                    ShowRTProgressWindow();
                    ReloadRecentMenu();
                });
                // Mirror of the handler above for the return to backtesting, ending with the
                // real-time windows stopped and hidden.
                environment.ChangesNotifier.Subscribe(ChangesCategory.ChangeCurMode2BackTest, _1 =>
                {
                    Environment.CurrentMode = Mode.Backtesting;
                    mainController.Commands.Refresh(Wsp.PortfolioManager);
                    UpdateMenuVisible(Mode.Backtesting);
                    HideRTProgressWindow();
                    ReloadRecentMenu();
                });

                // Layout is loaded only after every window exists, since the persist-string
                // callback returns these instances.
                LoadLayout();
                AllFormsLegalizeDocks();
                UpdateStatusLine();
            }
            catch (NotImplementedException)
            {
                Close();
            }
            catch (Exception)
            {
                // Any other failure tears down whatever was built; the first time a message is
                // shown and a new workspace is tried, for example after a corrupt .pws fails to
                // load. If that retry fails too, the exception propagates.
                ResetWorkspace();
                if (!isRestoring)
                {
                    isRestoring = true;
                    ProductPathInfo.ProductPathInfo.MessageBox(@"Some errors occurred. I will try to load default program state now...");
                    CreateWorkspaceImpl(WspCreateType.New, null);
                    isRestoring = false;
                }
                else
                {
                    isRestoring = false;
                    throw;
                }
            }
            finally
            {
                // Runs on success, on the retry path and before a rethrow, so the recent list is
                // rebuilt every time a workspace is left standing.
                if (wsp != null)
                    ReloadRecentMenu();
            }

            // Raised after the try block, so it is skipped when the exception is rethrown or the
            // form closed. After a successful retry, the nested call has already raised it once
            // and this line raises it again.
            if (wsp != null)
                environment.EventsGenerators.GetGenerator(EventsID.WSP_Loaded).GenerateAsync(new DormeMex.commands.WSPEventInfo(true));
        }

        /// <summary>
        /// Raises ReloadMenu, then rebuilds the recent-portfolio submenu.
        /// </summary>
        private void ReloadRecentMenu()
        {
            ReloadMenu?.Invoke(this, null);
            processRecentMenu(toolStripMenuRecentPortfolio.DropDownItems);
        }

        /// <summary>
        /// Items given a mode mask are tied to those modes; anyMode covers all three and rtModes
        /// the two real-time ones.
        /// </summary>
        private void BindCommandsToMenus()
        {
            const Mode anyMode = Mode.Backtesting | Mode.LiveTrading | Mode.Autotrading;
            const Mode rtModes = Mode.LiveTrading | Mode.Autotrading;

            fileMenu = new MenuUpdatable(Environment, mainController.Commands, menuStrip1);
            fileMenu.RegisterItem(newToolStripMenuItem, UICommandID.NewPortfolio);
            fileMenu.RegisterItem(savePortfolioToolStripMenuItem, UICommandID.SavePortfolio);
            fileMenu.RegisterItem(savePortfolioAsToolStripMenuItem, UICommandID.SavePortfolioAs);
            fileMenu.RegisterItem(loadPorToolStripMenuItem, UICommandID.LoadPortfolio);
            fileMenu.RegisterItem(preferencesStripMenuItem, UICommandID.Preferences);
            fileMenu.RegisterItem(exitToolStripMenuItem, UICommandID.ExitApp);

            viewMenu = new MenuUpdatable(Environment, mainController.Commands, menuStrip1);
            viewMenu.RegisterItem(dataRangeToolStripMenuItem, UICommandID.ViewDataRange, anyMode);
            viewMenu.RegisterItem(strategyTreeToolStripMenuItem, UICommandID.ViewStrategyTree, anyMode);
            viewMenu.RegisterItem(symbolListToolStripMenuItem, UICommandID.ViewSymbolList, anyMode);
            viewMenu.RegisterItem(portfolioSettingsToolStripMenuItem, UICommandID.ViewPortfolioSettings, anyMode);
            viewMenu.RegisterItemUpdateOnShow(viewPerformanceReportToolStripMenuItem1, UICommandID.ShowPerformanceReport);
            viewMenu.RegisterItemUpdateOnShow(viewOptimizationReportToolStripMenuItem1, UICommandID.ShowClassicOptimizationReport, Mode.Backtesting);
            viewMenu.RegisterItemUpdateOnShow(viewWFOOptimizationReportToolStripMenuItem1, UICommandID.ShowWFOOptimizationReport, Mode.Backtesting);
            viewMenu.RegisterItem(portfolioRTStripMenuItem, UICommandID.ViewRTProgress, rtModes);
            viewMenu.RegisterItem(OPTtoolStripMenuItem, UICommandID.ViewATOPT, Mode.Autotrading);
            viewMenu.RegisterItem(RTGraphtoolStripMenuItem, UICommandID.ViewPortfolioGraph, rtModes);
            viewMenu.RegisterItem(GraphPropertiestoolStripMenuItem, UICommandID.ViewPortfolioGraphSettings, rtModes);
            viewMenu.RegisterItem(StratDettoolStripMenuItem, UICommandID.ViewStrategyDetails, rtModes);
            // Matches the backtesting mode a new workspace starts in.
            toolStripRTGroupSeparator.Visible = false;
            portfolioRTStripMenuItem.Visible = false;
            OPTtoolStripMenuItem.Visible = false;
            RTGraphtoolStripMenuItem.Visible = false;
            GraphPropertiestoolStripMenuItem.Visible = false;

            portfolioMenu = new MenuUpdatable(Environment, mainController.Commands, menuStrip1);
            portfolioMenu.RegisterItem(addStrategyToolStripMenuItem1, UICommandID.AddStrategy, Mode.Backtesting);
            portfolioMenu.RegisterItem(runBackTestingToolStripMenuItem, UICommandID.BackTest, Mode.Backtesting);
            portfolioMenu.RegisterItem(runOptimizationToolStripMenuItem, UICommandID.Optimize, Mode.Backtesting);
            portfolioMenu.RegisterItem(RunRTBackTestingToolStripMenuItem, UICommandID.RTBackTest, Mode.Backtesting);
            portfolioMenu.RegisterItem(RunAutoTradingToolStripMenuItem, UICommandID.AutoTrade, Mode.Backtesting);
            portfolioMenu.RegisterItem(FinishToolStripMenuItem, UICommandID.FinishRT, rtModes);
            portfolioMenu.RegisterItem(copyToolStripMenuItem, UICommandID.CopyByHotkey);
            portfolioMenu.RegisterConditionalCommandItem(pasteToolStripMenuItem, UICommandID.PasteByHotkey);
            portfolioMenu.RegisterItem(removeSymbolToolStripMenuItem, UICommandID.DeleteByHotkey);
            portfolioMenu.RegisterConditionalCommandItem(selectAllStToolStripMenuItem, UICommandID.GridSelectAllStrategySymbols);
            portfolioMenu.RegisterConditionalCommandItem(goToFirstStrategyRowToolStripMenuItem, UICommandID.GoToFirstStrategyRow);
            portfolioMenu.RegisterConditionalCommandItem(goToLastStrategyRowToolStripMenuItem, UICommandID.GoToEndStrategyRow);

            helpMenu = new MenuUpdatable(Environment, mainController.Commands, menuStrip1);
            helpMenu.RegisterItem(aboutBraravexPortfolioBacktesterToolStripMenuItem, UICommandID.HelpAbout, anyMode);
        }

        private void UnbindCommandsToMenus()
        {
            ResetObject(ref fileMenu);
            ResetObject(ref viewMenu);
            ResetObject(ref portfolioMenu);
            ResetObject(ref helpMenu);
        }

        /// <summary>
        /// Both stop buttons run FinishRT but are registered for different modes, and the toolbar
        /// starts in backtesting mode.
        /// </summary>
        private void BindCommandsToToolbar()
        {
            toolbar = new ToolBarUpdatable(Environment, mainController.Commands, this);
            toolbar.RegisterItem(toolStripNew, UICommandID.NewPortfolio);
            toolbar.RegisterItem(toolStripSplitLoad, UICommandID.LoadPortfolio);
            toolbar.RegisterItem(toolStripSave, UICommandID.SavePortfolio);
            toolbar.RegisterItem(toolStripBackTest, UICommandID.BackTest, Mode.Backtesting);
            toolbar.RegisterItem(toolStripOptimize, UICommandID.Optimize, Mode.Backtesting);
            toolbar.RegisterItem(toolStripRTBackTest, UICommandID.RTBackTest, Mode.Backtesting);
            toolbar.RegisterItem(toolStripAT, UICommandID.AutoTrade, Mode.Backtesting);
            toolbar.RegisterItem(toolStripStopRT, UICommandID.FinishRT, Mode.LiveTrading);
            toolbar.RegisterItem(toolStripStopAT, UICommandID.FinishRT, Mode.Autotrading);
            toolbar.RegisterItem(toolStripViewBackTest, UICommandID.ShowPerformanceReport);
            toolbar.RegisterItem(toolStripViewOptimize, UICommandID.ShowClassicOptimizationReport, Mode.Backtesting);
            toolbar.RegisterItem(toolStripViewWFO, UICommandID.ShowWFOOptimizationReport, Mode.Backtesting);
            toolbar.SetMode(Mode.Backtesting);
        }

        private void UnbindCommandsToToolbar()
        {
            ResetObject(ref toolbar);
        }

        /// <summary>
        /// Rebuilt every time the submenu opens, so it reflects the current recent list and mode.
        /// </summary>
        private void toolStripMenuRecentPortfolio_DropDownOpening(object sender, EventArgs e)
        {
            processRecentMenu(toolStripMenuRecentPortfolio.DropDownItems);
        }

        /// <summary>
        /// Clears and refills the submenu: each key is the item text and each value, the file path,
        /// goes into Tag. Items are disabled in live trading or autotrading, and the first ten get
        /// Ctrl+1 to Ctrl+9 then Ctrl+0, so with twelve entries the last two have no shortcut. With
        /// none, a single disabled placeholder item is added.
        /// </summary>
        public void processRecentMenu(ToolStripItemCollection recentMenu)
        {
            recentMenu.Clear();
            Dictionary<string, string> recentPortfolios = wsp.RecentList.RecentPortfolios;
            int index = 0;
            foreach (KeyValuePair<string, string> recent in recentPortfolios)
            {
                var item = new ToolStripMenuItem(recent.Key) { Enabled = !Environment.IsCurrentModeATorRT };
                item.Click += new EventHandler(ItemOnClick);
                item.Tag = recent.Value;
                Keys key;
                if (GetKeyNum(index, out key))
                    item.ShortcutKeys = Keys.Control | key;
                index++;
                recentMenu.Add(item);
            }

            if (recentMenu.Count == 0)
            {
                recentMenu.Add(new ToolStripMenuItem { Enabled = false, Text = PortfolioCommon.Properties.Resources.MainForm_toolStripMenuRecentPortfolio_DropDownOpening__Empty_ });
            }
        }

        /// <summary>
        /// Maps position 0 to 8 to digits 1 to 9 and position 9 to 0; any other index gives
        /// Keys.None and false.
        /// </summary>
        private bool GetKeyNum(int idx, out Keys key)
        {
            switch (idx)
            {
                case 0: key = Keys.D1; return true;
                case 1: key = Keys.D2; return true;
                case 2: key = Keys.D3; return true;
                case 3: key = Keys.D4; return true;
                case 4: key = Keys.D5; return true;
                case 5: key = Keys.D6; return true;
                case 6: key = Keys.D7; return true;
                case 7: key = Keys.D8; return true;
                case 8: key = Keys.D9; return true;
                case 9: key = Keys.D0; return true;
                default:
                    key = Keys.None;
                    return false;
            }
        }

        /// <summary>
        /// A path that exists is loaded after the save prompt; a null or missing path shows an
        /// error and is reported to the recent list.
        /// </summary>
        private void ItemOnClick(object sender, EventArgs eventArgs)
        {
            var item = (ToolStripMenuItem)sender;
            string path = (string)item.Tag;
            if (path != null && File.Exists(path))
            {
                // Cancel at the save prompt leaves the current workspace open.
                if (!SaveOnCreate())
                    return;
                CloseWorkspace();
                CreateWorkspaceImpl(WspCreateType.Load, path);
                return;
            }
            ProductPathInfo.ProductPathInfo.MessageBox(Strings.ResourceStr.ErrorNotExistWorkspaceFile);
            wsp.RecentList.OnWspNotExist(path);
        }

        /// <summary>
        /// Prompts only when the save command is enabled. Yes runs that command and continues, No
        /// continues, Cancel returns false.
        /// </summary>
        bool SaveOnCreate()
        {
            if (mainController.Commands.GetCommand(UICommandID.SavePortfolio).Enabled)
            {
                var dr = ProductPathInfo.ProductPathInfo.MessageBox(Properties.Resources.saveRequest,
                            MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                switch (dr)
                {
                    case DialogResult.Yes:
                        mainController.Commands.GetCommand(UICommandID.SavePortfolio).Do();
                        break;
                    case DialogResult.No:
                        break;
                    case DialogResult.Cancel:
                        return false;

                }
            }
            return true;
        }

        /// <summary>
        /// With no controller there is nothing to save. Here Yes calls Wsp.Save directly and a
        /// failed save blocks the close.
        /// </summary>
        bool SaveOnClose()
        {
            if (mainController == null) 
                return true;
            if (mainController.Commands.GetCommand(UICommandID.SavePortfolio).Enabled)
            {
                var dr = ProductPathInfo.ProductPathInfo.MessageBox(Properties.Resources.saveRequest,
                            MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (DialogResult.Yes == dr)
                {
                    if (!Wsp.Save())
                        return false;
                }
                else if (DialogResult.Cancel == dr)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// New goes straight to close and rebuild; load does so only if the file dialog returns OK,
        /// so cancelling it keeps the current workspace.
        /// </summary>
        public void CreateWorkspace(WspCreateType _createType)
        {
            if (!SaveOnCreate())
                return;

            if (_createType == WspCreateType.New)
            {
                CloseWorkspace();
                CreateWorkspaceImpl(WspCreateType.New, null);
            }
            else
            {
                OpenFileDialog od = new OpenFileDialog();
                od.Filter = "Portfolio Workspace (*.pws) |*.pws| All files (*.*)|*.*";

                if (od.ShowDialog() == DialogResult.OK)
                {
                    CloseWorkspace();
                    CreateWorkspaceImpl(WspCreateType.Load, od.FileName);
                }
            }
        }

        /// <summary>
        /// Teardown order: stop and hide the real-time windows while they still exist, drop command
        /// bindings, dispose the views before the windows they wrap, then the workspace and finally
        /// the environment.
        /// </summary>
        void ResetWorkspace()
        {
            this.HideRTProgressWindow();
            UnbindCommandsToToolbar();
            UnbindCommandsToMenus();
            ResetObject(ref gridView);
            ResetObject(ref treeView);
            ResetObject(ref dataRangeWindow);
            ResetObject(ref gridWindow);
            ResetObject(ref treeWindow);
            ResetObject(ref portfolioSettingsWindow);
            ResetObject(ref graphWnd);
            ResetObject(ref rtGraphProperties);
            ResetObject(ref rtGraphWindow);
            ResetObject(ref rtProgressWindow);
            ResetObject(ref atoptWindow);
            ResetObject(ref stratdetWindow);

            ResetObject(ref wsp);
            wsp = null;
            ResetObject(ref environment);
        }

        /// <summary>
        /// The layout is saved first because it reads the live windows; a failure there is only
        /// traced and does not stop the close.
        /// </summary>
        public void CloseWorkspace()
        {
            try
            {
                SaveLayout();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Layout data cannot be saved due to error: {0}", ex.Message);
            }

            if (wsp != null)
            {
                environment.ChangesNotifier.UnSubscribe(ChangesCategory.WorkspaceName, new ChangesHandler(WorkspaceNameChangeHandler));
                environment.ChangesNotifier.UnSubscribe(ChangesCategory.DefaultSymbol, new ChangesHandler(DefaultSymbolInfoChangeHandler));
            }
            ResetWorkspace();
        }

        void CloseWindow<T>(ref T obj) where T : Form
        {
            if (null == obj) return;

            obj.Close();
            ResetObject(ref obj);
        }

        /// <summary>
        /// Disposes and nulls the referenced field, so a second call on the same field does
        /// nothing.
        /// </summary>
        public static void ResetObject<T>(ref T obj) where T : IDisposable
        {
            if (null == obj) return;
            obj.Dispose();
            obj = default(T);
        }

        public void ExitApp()
        {
            Close();
        }

        public bool SaveWorkspace()
        {
            return Wsp.Save();
        }

        /// <summary>
        /// The recent submenu is rebuilt whether or not the save succeeded, and the save result is
        /// returned after that.
        /// </summary>
        public bool SaveWorkspaceAs()
        {
            bool res = Wsp.SaveAs();
            ReloadMenu?.Invoke(this, null);
            processRecentMenu(toolStripMenuRecentPortfolio.DropDownItems);
            return res;
        }

        /// <summary>
        /// FinalConstruct is queued with BeginInvoke so it runs after Shown returns and the form is
        /// on screen.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            if (activeContent != null)
                activeContent.DockHandler.Activate();

            EventHandler action = (a, c) =>
            {
                FinalConstruct();
            };
            BeginInvoke(action);
        }

        #region IVerificator Members

        /// <summary>
        /// Raises Verifying when it has subscribers; with none it does nothing.
        /// </summary>
        public void Verify()
        {
            if(Verifying != null)
                Verifying();
        }

        public event VerifyHandler Verifying;

        #endregion

        public TreeWindow TreeWindow
        {
            get
            {
                return treeWindow;
            }
        }

        public GridWindow GridWindow
        {
            get
            {
                return gridWindow;
            }
        }

        public DataRangeWindow DataRangeWindow
        {
            get
            {
                return dataRangeWindow;
            }
        }

        public PortfolioSettingsWindow PortfolioSettingsWindow
        {
            get
            {
                return portfolioSettingsWindow;
            }
        }

        public RTProgressWindow RTPorogressWindow
        {
            get
            {
                return rtProgressWindow;
            }
        }

        public ATOPT ATOPTWindow
        {
            get
            {
                return atoptWindow;
            }
        }

        public RTGraphForm RTGraphWindow
        {
            get
            {
                return rtGraphWindow;
            }
        }

        public GraphWnd GraphWnd
        {
            get { return graphWnd; }
        }

        public RTGraphPropertiesWindow RTGraphPropertiesWindow
        {
            get
            {
                return rtGraphProperties;
            }
        }

        public StrategyDetails StrategyDetailsWindow
        {
            get
            {
                return stratdetWindow;
            }
        }

        public IWorkspaceManager WorkspaceManager
        {
            get
            {
                return this;
            }
        }

        void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (gridWindow.Grid.Focused)
                mainController.Commands.GetCommand(UICommandID.CopyGridSymbolsToClipboard).Do();
        }

        void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (gridWindow.Grid.Focused)
                mainController.Commands.GetCommand(UICommandID.PasteGridSymbolsFromClipboard).Do();
        }

        internal Workspace Wsp { get { return this.wsp; } }

        
        /// <summary>
        /// Reads from and writes to the graph properties window; get gives null and set does
        /// nothing while that window does not exist.
        /// </summary>
        public PerformanceLines PerformanceLineStyles
        {
            get
            {
                if (null == rtGraphProperties) return null;
                return rtGraphProperties.Lines;
            }
            set
            {
                if (null != rtGraphProperties)
                    rtGraphProperties.SetLineStyles(value);
            }
        }
        

        /// <summary>
        /// Shown modally and disposed as soon as it closes.
        /// </summary>
        void aboutBraravexPortfolioBacktesterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            HelpForm form = new HelpForm();
            form.ShowDialog();
            form.Dispose();
        }

        internal byte[] Serialize()
        {
            return treeView.Serialize();
        }

        public void OnLinesChanged(PerformanceLines lines)
        {
            rtGraphWindow.OnLinesChanged(lines);
        }

        /// <summary>
        /// Bundles the tree bytes, the serialized portfolio and the ATOPT and strategy details
        /// data; it needs a fully built workspace.
        /// </summary>
        internal WorkspaceData MakeWSPData()
        {
            return new WorkspaceData(Serialize(), PortfolioManagerSite.Serialize(PortfolioManager), atoptWindow.WspPersistData, stratdetWindow.WspPersistData);
        }

        /// <summary>
        /// Raised synchronously here, unlike the asynchronous workspace-loaded event in
        /// CreateWorkspaceImpl.
        /// </summary>
        public void WspChanged ()
        {
            Environment.EventsGenerators.GetGenerator(EventsID.WSP_Changed).Generate(null);
        }

        public void DataRangeTypeChanged()
        {
            Environment.EventsGenerators.GetGenerator(EventsID.DataRange_Type_Changed).Generate(null);
        }

        /// <summary>
        /// Runs before Shown. If activation is rejected the form closes at once, and FormClosing
        /// then disposes the site without any prompts.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            portfolio_site.CheckOSVersion ();

            m_bAuthRejected = !portfolio_site.TryActivate ();
             
            if (m_bAuthRejected )
            {
                Close ();
            } 
        }
    }
}
#pragma warning restore IDE0007
#pragma warning restore IDE0017
#pragma warning restore IDE0037
#pragma warning restore IDE1006
