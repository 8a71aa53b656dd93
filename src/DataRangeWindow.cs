/*
 * A docked panel that lets the user choose the history range for the portfolio's symbols and shows
 * the data server mode, which the user can also change here. The range is either a "back" interval
 * (a count of bars or days back from a date, optionally pinned to today) or an explicit from/to
 * range whose end can be pinned to now. LoadData copies the shared settings from the portfolio
 * manager into the controls, and SaveData writes them back on mode changes and on the main form's
 * Verifying event. A one-second UI timer keeps the "now" displays and pinned pickers current, and
 * a thread-pool timer posts a poll of a COM server's mode onto the UI thread every five seconds.
 * The loaded flag holds back saves and change notifications until loading ends.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using DormeMex.common;
using DormeMex.main_window;
using DormeMex.port_man_adapter;
using DormeMex.windows;
using DormeMex.windows.DataRange;
using PMAdapterInterface;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;
using SimplesNET;

#endregion

namespace DormeMex
{
	/// <summary>
	/// Summary description for DataRangeWindow.
	/// </summary>
	public class DataRangeWindow : DockContentSpec, IDisposable
	{
		#region properties

		/// <summary>
		/// COM object created in the constructor and read only for its integer Mode. Dispose
		/// releases it and sets it to null under synkServer, and every user checks it for null
		/// first.
		/// </summary>
		private tsServer.interop.ItsServer _tsServer { get; set; }

		public DataServerMode DataMode
		{
			get
			{
				return _dataMode;
			}

			// Only updates the cached value and the link text; it neither persists the mode nor
			// contacts the server. Any value other than the two online modes shows the offline
			// title.
			set
			{
				_dataMode = value;
				switch (value)
				{
					case DataServerMode.loc1:
					default:
						lnkLblDSMode.Text = Properties.Resources.ModeTitleOffline;
						break;
					case DataServerMode.dll_server1:
						lnkLblDSMode.Text = Properties.Resources.ModeTitleOnline;
						break;
					case DataServerMode.dll_server2:
						lnkLblDSMode.Text = Properties.Resources.ModeTitleOnlineDataBackfillingDisabled;
						break;
				}
			}
		}

		#endregion

		#region Components

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components;
		private Label labelTo;
		private Label labelFrom1;
		private Label labelFrom2;
		private RadioButton radioButtonDateRange;
		private RadioButton radioButtonBack;
		private DateTimePicker dateTimePickerBack;
		private DateTimePicker dateTimePickerDateTo;
		private DateTimePicker dateTimePickerDateFrom;
		private ComboBox comboBoxBackType;
		private ComboBox comboBoxTimeZone;
		private Label label4;
		private Label label5;
		private PictureBox pictureBox1;
		private CheckBox buttonAnchor1;
		private CheckBox buttonAnchor2;
		private Label lblDSMTitle;
		private LinkLabel lnkLblDSMode;
		private TextBoxBackNumber textBoxBackNumber;
		private TextBox dateTimeBackNow;
		private TextBox dateTimeToNow;
		private System.Windows.Forms.Timer nowTimer;
		private ToolTip anchor1ToolTip;
		private ToolTip anchor2ToolTip;

		#endregion

		#region Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// The two read-only text boxes dateTimeBackNow and dateTimeToNow sit over the pickers and
		/// start hidden; they show the running clock in place of a picker when that interval's
		/// anchor checkbox is checked. nowTimer starts disabled here.
		/// </summary>
		private void InitializeComponent()
		{
			Font = Program.GlobalFont;
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DataRangeWindow));
			this.comboBoxTimeZone = new System.Windows.Forms.ComboBox();
			this.comboBoxBackType = new System.Windows.Forms.ComboBox();
			this.dateTimePickerDateTo = new System.Windows.Forms.DateTimePicker();
			this.dateTimePickerDateFrom = new System.Windows.Forms.DateTimePicker();
			this.dateTimePickerBack = new System.Windows.Forms.DateTimePicker();
			this.labelTo = new System.Windows.Forms.Label();
			this.labelFrom1 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.labelFrom2 = new System.Windows.Forms.Label();
			this.radioButtonDateRange = new System.Windows.Forms.RadioButton();
			this.radioButtonBack = new System.Windows.Forms.RadioButton();
			this.label5 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.buttonAnchor1 = new System.Windows.Forms.CheckBox();
			this.buttonAnchor2 = new System.Windows.Forms.CheckBox();
			this.lblDSMTitle = new System.Windows.Forms.Label();
			this.lnkLblDSMode = new System.Windows.Forms.LinkLabel();
			this.textBoxBackNumber = new DormeMex.windows.DataRange.TextBoxBackNumber();
			this.dateTimeBackNow = new System.Windows.Forms.TextBox();
			this.dateTimeToNow = new System.Windows.Forms.TextBox();
			this.nowTimer = new System.Windows.Forms.Timer();
			this.anchor1ToolTip = new System.Windows.Forms.ToolTip();
			this.anchor2ToolTip = new System.Windows.Forms.ToolTip();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// comboBoxTimeZone
			// 
			this.comboBoxTimeZone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTimeZone.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxTimeZone, "comboBoxTimeZone");
			this.comboBoxTimeZone.Name = "comboBoxTimeZone";
			this.comboBoxTimeZone.SelectedIndexChanged += new System.EventHandler(this.comboBoxTimeZone_SelectedIndexChanged);
			// 
			// comboBoxBackType
			// 
			this.comboBoxBackType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBackType.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxBackType, "comboBoxBackType");
			this.comboBoxBackType.Name = "comboBoxBackType";
			this.comboBoxBackType.SelectedIndexChanged += new System.EventHandler(this.comboBoxBackType_SelectedIndexChanged);
			// 
			// dateTimePickerDateTo
			// 
			resources.ApplyResources(this.dateTimePickerDateTo, "dateTimePickerDateTo");
			this.dateTimePickerDateTo.Name = "dateTimePickerDateTo";
			this.dateTimePickerDateTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePickerDateTo.ValueChanged += new System.EventHandler(this.dateTimePickerDateTo_ValueChanged);
			// 
			// dateTimePickerDateFrom
			// 
			resources.ApplyResources(this.dateTimePickerDateFrom, "dateTimePickerDateFrom");
			this.dateTimePickerDateFrom.Name = "dateTimePickerDateFrom";
			this.dateTimePickerDateFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePickerDateFrom.ValueChanged += new System.EventHandler(this.dateTimePickerDateFrom_ValueChanged);
			// 
			// dateTimePickerBack
			// 
			resources.ApplyResources(this.dateTimePickerBack, "dateTimePickerBack");
			this.dateTimePickerBack.Name = "dateTimePickerBack";
			this.dateTimePickerBack.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePickerBack.ValueChanged += new System.EventHandler(this.dateTimePickerBack_ValueChanged);
			// 
			// labelTo
			// 
			resources.ApplyResources(this.labelTo, "labelTo");
			this.labelTo.Name = "labelTo";
			// 
			// labelFrom1
			// 
			resources.ApplyResources(this.labelFrom1, "labelFrom1");
			this.labelFrom1.Name = "labelFrom1";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// labelFrom2
			// 
			resources.ApplyResources(this.labelFrom2, "labelFrom2");
			this.labelFrom2.Name = "labelFrom2";
			// 
			// radioButtonDateRange
			// 
			resources.ApplyResources(this.radioButtonDateRange, "radioButtonDateRange");
			this.radioButtonDateRange.Name = "radioButtonDateRange";
			this.radioButtonDateRange.TabStop = true;
			this.radioButtonDateRange.UseVisualStyleBackColor = true;
			this.radioButtonDateRange.CheckedChanged += new System.EventHandler(this.radioButtonDateRange_CheckedChanged);
			// 
			// radioButtonBack
			// 
			resources.ApplyResources(this.radioButtonBack, "radioButtonBack");
			this.radioButtonBack.Checked = true;
			this.radioButtonBack.Name = "radioButtonBack";
			this.radioButtonBack.TabStop = true;
			this.radioButtonBack.UseVisualStyleBackColor = true;
			this.radioButtonBack.CheckedChanged += new System.EventHandler(this.radioButtonBack_CheckedChanged);
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.SystemColors.ButtonShadow;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// buttonAnchor1
			// 
			resources.ApplyResources(this.buttonAnchor1, "buttonAnchor1");
			this.buttonAnchor1.BackColor = System.Drawing.SystemColors.Control;
			this.buttonAnchor1.Cursor = System.Windows.Forms.Cursors.Default;
			this.buttonAnchor1.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.buttonAnchor1.FlatAppearance.BorderSize = 0;
			this.buttonAnchor1.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.buttonAnchor1.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.ButtonFace;
			this.buttonAnchor1.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ControlLightLight;
			this.buttonAnchor1.Name = "buttonAnchor1";
			this.buttonAnchor1.UseVisualStyleBackColor = false;
			this.buttonAnchor1.Click += new System.EventHandler(this.buttonAnchor1_Click);
			// 
			// dateTimeBackNow
			// 
			this.dateTimeBackNow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.dateTimeBackNow.Enabled = true;
			this.dateTimeBackNow.ReadOnly = true;
			this.dateTimeBackNow.Location = new System.Drawing.Point(266, 31);
			this.dateTimeBackNow.Name = "dateTimeBackNow";
			this.dateTimeBackNow.Size = new System.Drawing.Size(114, 20);
			this.dateTimeBackNow.Text = "18.02.2019 18:55:41";
			this.dateTimeBackNow.Visible = false;
			// 
			// buttonAnchor2
			// 
			resources.ApplyResources(this.buttonAnchor2, "buttonAnchor2");
			this.buttonAnchor2.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.buttonAnchor2.FlatAppearance.BorderSize = 0;
			this.buttonAnchor2.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.buttonAnchor2.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.ButtonFace;
			this.buttonAnchor2.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ControlLightLight;
			this.buttonAnchor2.Name = "buttonAnchor2";
			this.buttonAnchor2.UseVisualStyleBackColor = false;
			this.buttonAnchor2.Click += new System.EventHandler(this.buttonAnchor2_Click);
			// 
			// anchor1ToolTip
			// 
			this.anchor1ToolTip.SetToolTip(this.buttonAnchor1, Properties.Resources.AchorToolTip);
			// 
			// anchor2ToolTip
			// 
			this.anchor2ToolTip.SetToolTip(this.buttonAnchor2, Properties.Resources.AchorToolTip);
			// 
			// dateTimeToNow
			// 
			this.dateTimeToNow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.dateTimeToNow.Enabled = true;
			this.dateTimeToNow.ReadOnly = true;
			this.dateTimeToNow.Location = new System.Drawing.Point(266, 62);
			this.dateTimeToNow.Name = "dateTimeToNow";
			this.dateTimeToNow.Size = new System.Drawing.Size(114, 20);
			this.dateTimeToNow.Text = "18.02.2019 18:55:41";
			this.dateTimeToNow.Visible = false;
			// 
			// lblDSMTitle
			// 
			resources.ApplyResources(this.lblDSMTitle, "lblDSMTitle");
			this.lblDSMTitle.Name = "lblDSMTitle";
			// 
			// lnkLblDSMode
			// 
			resources.ApplyResources(this.lnkLblDSMode, "lnkLblDSMode");
			this.lnkLblDSMode.Name = "lnkLblDSMode";
			this.lnkLblDSMode.TabStop = true;
			this.lnkLblDSMode.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLblDSMode_LinkClicked);
			// 
			// textBoxBackNumber
			// 
			resources.ApplyResources(this.textBoxBackNumber, "textBoxBackNumber");
			this.textBoxBackNumber.Name = "textBoxBackNumber";
			// 
			// nowTimer
			// 
			this.nowTimer.Enabled = false;
			this.nowTimer.Interval = 1000;
			this.nowTimer.Tick += new System.EventHandler(this.TickNow);
			// 
			// DataRangeWindow
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.textBoxBackNumber);
			this.Controls.Add(this.lnkLblDSMode);
			this.Controls.Add(this.lblDSMTitle);
			this.Controls.Add(this.buttonAnchor2);
			this.Controls.Add(this.buttonAnchor1);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.comboBoxTimeZone);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.comboBoxBackType);
			this.Controls.Add(this.dateTimePickerDateTo);
			this.Controls.Add(this.dateTimePickerDateFrom);
			this.Controls.Add(this.radioButtonBack);
			this.Controls.Add(this.dateTimePickerBack);
			this.Controls.Add(this.labelTo);
			this.Controls.Add(this.radioButtonDateRange);
			this.Controls.Add(this.labelFrom1);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.labelFrom2);
			this.Controls.Add(this.dateTimeBackNow);
			this.Controls.Add(this.dateTimeToNow);
			this.Name = "DataRangeWindow";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Vars

		private MainForm mainForm;

		private ISymbolsProperties data;

		/// <summary>
		/// Last range end date the user entered by hand. The picker itself is overwritten while the
		/// end is pinned, so UpdateEnabled(true) puts this value back when the mode changes.
		/// </summary>
		private DateTime UserRangeTo;

		/// <summary>
		/// Last back-interval start date entered by hand; restored the same way as UserRangeTo.
		/// </summary>
		private DateTime UserBackFrom;

		/// <summary>
		/// Pairs the back-type enum values with display names. The combo box index is turned back
		/// into a value with GetValueByIndex, so the combo items must be filled from this object in
		/// the same order.
		/// </summary>
		private PortfolioCommon.EnumStringinized<SBackInterval.BackType> backTypeNames = new PortfolioCommon.EnumStringinized<SBackInterval.BackType>(new[] { Strings.ResourceStr.BarsBackInterval, Strings.ResourceStr.DaysBackInterval });

		private PortfolioCommon.EnumStringinized<TimeZoneMode> timeZoneModes = new PortfolioCommon.EnumStringinized<TimeZoneMode>(new[] { Strings.ResourceStr.LocalTimeZone, Strings.ResourceStr.ExchangeTimeZone });

		/// <summary>
		/// Captured on the constructing UI thread so that ServerModeSync, which runs on a pool
		/// thread, can post work back to it.
		/// </summary>
		private readonly SynchronizationContext syncContext = SynchronizationContext.Current;

		/// <summary>
		/// Синхронизация опроса состояния сервера
		/// </summary>
		static object synkServer = new object();

		/// <summary>
		/// Starts offline; the first CheckServerMode replaces it if the server reports another
		/// mode.
		/// </summary>
		private DataServerMode _dataMode = DataServerMode.loc1;

		#endregion

		#region Constructor and Destructor

		public DataRangeWindow(MainForm _mainForm)
		{
			// Today's date serves as the remembered user dates until LoadData reads the saved
			// ones.
			DateTime todayDate = DateTime.Now.Date;
			UserRangeTo = todayDate;
			UserBackFrom = todayDate;

            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentUICulture;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			BindCommandsToMenus(_mainForm);
			mainForm = _mainForm;
			// Must be set before LoadData, which reads everything through Data.
			data = mainForm.PortfolioManager.SymbolsCommonSettings;

			// присваиваем обработчики на события изменения рабочего режима, старта и останова режимов модулирования
			this.mainForm.Environment.EventsGenerators.GetGenerator(EventsID.WorkMode)
				.Changes += new ChangesHandler(this.CurrentMode_Changes);

			this.mainForm.Environment.EventsGenerators.GetGenerator(EventsID.SALEStart)
				.Changes += new ChangesHandler(this.StartTest_Changes);

			this.mainForm.Environment.EventsGenerators.GetGenerator(EventsID.SALEStop)
				.Changes += new ChangesHandler(this.StopTest_Changes);

			textBoxBackNumber.Init(this, mainForm.Environment);
			// While LoadData fills the controls, their change handlers run with loaded still
			// false, so nothing is saved or announced. PostLoad at its end sets loaded.
			LoadData();
			mainForm.Verifying += OnVerifying;

			Icon = Icon.FromHandle(Properties.ResourceImagesManager.datarange_tab.GetHicon());

            // создаем опрос состояния сервера
		    Type servType = Type.GetTypeFromCLSID(new Guid("3D7D357C-6B84-434F-AC22-979BE4EF8F40"));
		    // If the object does not implement the interface, "as" leaves the field null, and
		    // server polling and mode switching are then skipped.
		    _tsServer = Activator.CreateInstance(servType) as tsServer.interop.ItsServer;
            // First callback comes at once, then every 5000 ms on a pool thread. The direct call
            // below sets the label before any posted poll arrives.
            _timerStateServerMode = new System.Threading.Timer(ServerModeSync, null, 0, 5000);
		    CheckServerMode();
			nowTimer.Enabled = true;
		}

		void CurrentMode_Changes(object data)
		{
		}
		/// <summary> 
		/// 	Обработчик Start для Test
		/// </summary>
		private void StartTest_Changes(object data)
		{
		}
		/// <summary> 
		///  Обработчик Stop для Test
		/// </summary>		
		private void StopTest_Changes(object data)
		{
		}

	    /// <summary>
	    /// Runs on a timer thread, so the check is posted to the UI thread because it writes the
	    /// link label. Any exception from posting is swallowed so the timer keeps firing.
	    /// </summary>
	    private void ServerModeSync(object stateInfo)
	    {
	        try
	        {
	            syncContext.Post(__ => CheckServerMode(), null);
            }
            catch (Exception)
	        {
                // ignored
	        }
        }

		private void BindCommandsToMenus(MainForm _mainForm)
		{
			InitGlobalHotKeys(_mainForm);
		}

        /// <summary>
        /// Assigns DataMode only when the server's mode differs, so the label is rewritten only on
        /// a real change. The lock stops a poll from using the COM object while Dispose releases
        /// it.
        /// </summary>
        private void CheckServerMode()
        {
            lock (synkServer)
            {
                if (_tsServer != null && (int)DataMode != _tsServer.Mode)
                {
                    DataMode = (DataServerMode)_tsServer.Mode;
                }
            }
        }

		/// <summary>
		/// Turning Enabled off and back on leaves the state as it was, but takes focus away from a
		/// picker being edited so it commits its value, then gives focus back. Unfocused pickers
		/// are left alone.
		/// </summary>
		private void FlushDateTimePickerValue(DateTimePicker picker)
		{
			if(picker.Focused)
			{
				picker.Enabled = !picker.Enabled;
				picker.Enabled = !picker.Enabled;
				picker.Focus();
			}
		}

		/// <summary>
		/// Runs when the main form verifies. It commits pending edits, then validates. A
		/// VerifyingException is reported against its control and rethrown so the caller sees the
		/// failure, and nothing is saved. On success the settings are saved.
		/// </summary>
		void OnVerifying()
		{
			try
			{
				FlushDateTimePickerValue(dateTimePickerBack);
				FlushDateTimePickerValue(dateTimePickerDateTo);
				FlushDateTimePickerValue(dateTimePickerDateFrom);
				textBoxBackNumber.Validate();
				VerifyFromToInterval();
			}
			catch(Common.VerifyingException exc)
			{
				OnError(exc.Message, exc.Control);
				throw;
			}
			SaveData();
		}

		/// <summary>
		/// Можно ли запускать bar replay
		/// </summary>
		public bool CanStartRT
		{
			get
			{
			    // Offline mode never allows it. In date-range mode the end must be pinned to now
			    // and the start must not lie in the future; in back mode the start must be pinned
			    // to today.
			    if (DataServerMode.loc1 == DataMode)
			        return false;
                return radioButtonDateRange.Checked
				    ? buttonAnchor2.Checked && dateTimePickerDateFrom.Value <= DateTime.Now
				    : radioButtonBack.Checked && buttonAnchor1.Checked;
			}
		}

		/// <summary>
		/// Only the date-range mode is checked. A pinned end counts as DateTime.Now. Example: start
		/// 10 March, end pinned, now 5 March: to &lt; from, so the from picker is flagged.
		/// </summary>
		void VerifyFromToInterval()
		{
			if(radioButtonDateRange.Checked)
			{
				DateTime from = dateTimePickerDateFrom.Value;
				DateTime to = buttonAnchor2.Checked
					? DateTime.Now
					: dateTimePickerDateTo.Value;
				if(to < from)
				{
					throw new Common.VerifyingException(Properties.Resources.dataRange_FromTo, dateTimePickerDateFrom);
				}
			}
		}

		/// <summary>
		/// Radio buttons are set first so the mode is known, and combo items are added before
		/// SelectedIndex is set.
		/// </summary>
		void LoadData()
		{
			radioButtonBack.Checked = Data.IntervalType == IntervalType.Back;
			radioButtonDateRange.Checked = Data.IntervalType == IntervalType.DateRange;

			textBoxBackNumber.Load();
			comboBoxBackType.Items.AddRange((string[])backTypeNames);
			comboBoxBackType.SelectedIndex = backTypeNames.GetIndex(Data.BackInterval.BT);

			dateTimePickerBack.Value = Data.BackInterval.From;
			UserBackFrom = Data.BackInterval.From.Date;
			dateTimePickerDateFrom.Value = Data.DateInterval.From;
			dateTimePickerDateTo.Value = Data.DateInterval.To;
			UserRangeTo = Data.DateInterval.To.Date;

			comboBoxTimeZone.Items.AddRange((string[])timeZoneModes);
			comboBoxTimeZone.SelectedIndex = timeZoneModes.GetIndex(Data.TimeZone);

			// The stored Anchor flags are the inverse of the checkboxes: Checked means pinned to
			// now, and the stored flag is true when the picker's own date is used.
			buttonAnchor1.Checked = !Data.AnchorBackInterval;
			buttonAnchor2.Checked = !Data.AnchorDateInterval;
			actualizeAnchorImage(buttonAnchor1, dateTimePickerBack, dateTimeBackNow, radioButtonBack);
			actualizeAnchorImage(buttonAnchor2, dateTimePickerDateTo, dateTimeToNow, radioButtonDateRange);

			// False keeps the dates just loaded rather than restoring remembered ones. PostLoad
			// then enables saving and notifications.
			UpdateEnabled(false);
			PostLoad();
		}

		void PostLoad()
		{
			loaded = true;
			textBoxBackNumber.PostLoad();
			nowTimer.Enabled = true;
		}

		/// <summary>
		/// A pinned back interval is saved with today's date, and a pinned range end with
		/// DateTime.Now at the moment of saving. The remembered dates are updated only from pickers
		/// that are not pinned.
		/// </summary>
		public void SaveData()
		{
			Data.IntervalType = radioButtonBack.Checked
				? IntervalType.Back
				: IntervalType.DateRange;
			int backNumber;
			// Text that is not a whole number, such as "" or "x", is saved as 1.
			if (!int.TryParse(textBoxBackNumber.Text, out backNumber))
				backNumber = 1;
			if(!buttonAnchor1.Checked)
			{
				UserBackFrom = dateTimePickerBack.Value.Date;
			}
			Data.BackInterval = new SBackInterval(backTypeNames.GetValueByIndex(comboBoxBackType.SelectedIndex),
			                                      buttonAnchor1.Checked ? DateTime.Now.Date : dateTimePickerBack.Value.Date,
			                                      backNumber);
			if(!buttonAnchor2.Checked)
			{
				UserRangeTo = dateTimePickerDateTo.Value;
			}
			Data.DateInterval = new SDateInterval(dateTimePickerDateFrom.Value,
			                                      buttonAnchor2.Checked ? DateTime.Now : dateTimePickerDateTo.Value
				);
			Data.TimeZone = timeZoneModes.GetValueByIndex(comboBoxTimeZone.SelectedIndex);

			Data.AnchorBackInterval = !buttonAnchor1.Checked;
			Data.AnchorDateInterval = !buttonAnchor2.Checked;
		}

		public ISymbolsProperties Data
		{
			get
			{
				return data;
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			mainForm.CloseWorkspace();
			mainForm.CreateWorkspace(WspCreateType.New);
		}

		/// <summary>
		/// Only the selected mode's controls are enabled. In the active mode a pinned date shows
		/// the clock box instead of the picker. In the inactive mode the picker is always shown,
		/// greyed, and the clock box hidden. With is_restore_user_end_dates true, the active mode's
		/// picker gets the remembered user date back.
		/// </summary>
		public void UpdateEnabled(bool is_restore_user_end_dates)
		{
			textBoxBackNumber.Enabled = radioButtonBack.Checked;
			comboBoxBackType.Enabled = radioButtonBack.Checked;
			dateTimePickerBack.Enabled = radioButtonBack.Checked;
			labelFrom1.Enabled = radioButtonBack.Checked;

			if(radioButtonBack.Checked)
			{
				dateTimePickerBack.Visible = !buttonAnchor1.Checked;
				dateTimeBackNow.Visible = buttonAnchor1.Checked;
			    if(is_restore_user_end_dates)
			    {	// восстанавливаем то, что ввел пользователь вручную
			        dateTimePickerBack.Value = UserBackFrom;
			    }
            }
			else
			{
				dateTimePickerBack.Visible = true;
				dateTimeBackNow.Visible = false;
			}
			dateTimePickerDateFrom.Enabled = radioButtonDateRange.Checked;
			dateTimePickerDateTo.Enabled = radioButtonDateRange.Checked;

			if(radioButtonDateRange.Checked)
			{
				dateTimePickerDateTo.Visible = !buttonAnchor2.Checked;
				dateTimeToNow.Visible = buttonAnchor2.Checked;
                if(is_restore_user_end_dates)
			    {	// восстанавливаем то, что ввел пользователь вручную
			        dateTimePickerDateTo.Value = UserRangeTo;
			    }
			}
			else
			{
				dateTimePickerDateTo.Visible = true;
				dateTimeToNow.Visible = false;
			}
						
			labelFrom2.Enabled = radioButtonDateRange.Checked;
			labelTo.Enabled = radioButtonDateRange.Checked;

			buttonAnchor1.Enabled = radioButtonBack.Checked;
			// Anchor buttons follow the same mode rule, so only the active mode's pin can be
			// toggled.
			buttonAnchor2.Enabled = !radioButtonBack.Checked;
			SendWorkspaceChanged();
		}

		/// <summary>
		/// Both notifiers stay silent until PostLoad sets loaded, so loading the controls does not
		/// mark the workspace as changed.
		/// </summary>
		void SendWorkspaceChanged()
		{
			if(loaded)
			{
				mainForm.WspChanged();
			}
		}

		void SendDataRangeTypeChanged()
		{
			if(loaded)
			{
				mainForm.DataRangeTypeChanged();
			}
		}

		/// <summary>
		/// Switching modes raises CheckedChanged on both radio buttons, so this sequence runs
		/// twice. SaveData runs before UpdateEnabled(true) writes the remembered dates into the
		/// pickers.
		/// </summary>
		private void radioButtonBack_CheckedChanged(object sender, EventArgs e)
		{
			if(loaded)
			{
				SaveData();
			}
			UpdateEnabled(true);
			SendDataRangeTypeChanged();
		}

		private void radioButtonDateRange_CheckedChanged(object sender, EventArgs e)
		{
			if(loaded)
			{
				SaveData();
			}
			UpdateEnabled(true);
			SendDataRangeTypeChanged();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			List<GridRangeOwned> changed = new List<GridRangeOwned>();
			changed.Add(new GridRangeOwned(1, new GridRange(new GridRC(0, 3), new GridRC(1, 4))));
			changed.Add(new GridRangeOwned(3, new GridRange(new GridRC(1, 3), new GridRC(1, 4))));
			mainForm.Environment.EventsGenerators.GetGenerator(EventsID.ClosePosTradesHistoryGridCellsChanging).
				Generate(changed);
		}

        private System.Threading.Timer _timerStateServerMode;
        private bool loaded;

		/// <summary>
		/// The UI timer is stopped first. The poll timer and COM object are released under the same
		/// lock CheckServerMode takes. A poll already posted still runs afterwards, but it finds
		/// _tsServer null and does nothing.
		/// </summary>
		public void Dispose()
		{
		    nowTimer.Enabled = false;
            lock(synkServer)
            {
                _timerStateServerMode?.Dispose();
                COMUtils.ReleaseComRef(this._tsServer);
                this._tsServer = null;
            }
		    textBoxBackNumber.Dispose();


			// отписываемся от событий изменения рабочего режима, старта и останова режимов модулирования
			this.mainForm.Environment.EventsGenerators.GetGenerator(EventsID.WorkMode)
				.Changes -= new ChangesHandler(this.CurrentMode_Changes);

			this.mainForm.Environment.EventsGenerators.GetGenerator(EventsID.SALEStart)
				.Changes -= new ChangesHandler(this.StartTest_Changes);

			this.mainForm.Environment.EventsGenerators.GetGenerator(EventsID.SALEStop)
				.Changes -= new ChangesHandler(this.StopTest_Changes);


			mainForm.Verifying -= OnVerifying;
			base.Dispose();
		}

        /// <summary>
        /// Saves and announces a change in both workspace and range type, because the back type
        /// changes what range is meant.
        /// </summary>
        private void comboBoxBackType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(loaded)
			{
				SaveData();
			}
			SendWorkspaceChanged();
			SendDataRangeTypeChanged();
		}

		/// <summary>
		/// The Focused check ignores changes made from code (LoadData, TickNow, restoring
		/// remembered dates), so only user edits mark the workspace changed.
		/// </summary>
		private void dateTimePickerDateFrom_ValueChanged(object sender, EventArgs e)
		{
			if(dateTimePickerDateFrom.Focused)
			{
				SendWorkspaceChanged();
            }
		}

		/// <summary>
		/// Commits the edit and remembers the date for later restoring; changes made from code do
		/// not reach this.
		/// </summary>
		private void dateTimePickerBack_ValueChanged(object sender, EventArgs e)
		{
			if(dateTimePickerBack.Focused)
			{
				FlushDateTimePickerValue(dateTimePickerBack);
				// сохраняем то, что ввел пользователь
			    UserBackFrom = dateTimePickerBack.Value.Date;
				SendWorkspaceChanged();
            }
        }

		private void dateTimePickerDateTo_ValueChanged(object sender, EventArgs e)
		{
			if(dateTimePickerDateTo.Focused)
			{
				FlushDateTimePickerValue(dateTimePickerDateTo);
				// сохраняем то, что ввел пользователь
			    UserRangeTo = dateTimePickerDateTo.Value.Date;
				SendWorkspaceChanged();
            }
        }

		private void comboBoxTimeZone_SelectedIndexChanged(object sender, EventArgs e)
		{
			SendWorkspaceChanged();
		}

		/// <summary>
		/// A CheckBox has already toggled when Click runs, so the icon and visibility follow the
		/// new state. The setting itself is saved later by SaveData.
		/// </summary>
		private void buttonAnchor1_Click(object sender, EventArgs e)
		{
			SendWorkspaceChanged();
			actualizeAnchorImage(buttonAnchor1, dateTimePickerBack, dateTimeBackNow, radioButtonBack);
		}

		private void buttonAnchor2_Click(object sender, EventArgs e)
		{
			SendWorkspaceChanged();
			actualizeAnchorImage(buttonAnchor2, dateTimePickerDateTo, dateTimeToNow, radioButtonDateRange);
		}

		/// <summary>
		/// Each second the active mode's clock box gets the current date and time, even while
		/// hidden. An inactive mode whose end is pinned has its picker moved to today. Example:
		/// back mode active with buttonAnchor2 checked sets dateTimePickerDateTo to today.
		/// </summary>
		private void TickNow(object sender, EventArgs e)
		{
			DateTime nowLocal = DateTime.Now;
			string strLocal = nowLocal.ToLocalTime().ToShortDateString() + "  " + nowLocal.ToLocalTime().ToLongTimeString();
			if(radioButtonBack.Checked)
			{
				dateTimeBackNow.Text = strLocal;
			}
			else if(buttonAnchor1.Checked)
			{
				// меняем из кода
				dateTimePickerBack.Value = nowLocal.Date;
			}
			if(radioButtonDateRange.Checked)
			{
				dateTimeToNow.Text = strLocal;
			}
			else if(buttonAnchor2.Checked)
			{
				// меняем из кода
				dateTimePickerDateTo.Value = nowLocal.Date;
			}
		}

		/// <summary>
		/// Sets the pin or unpin icon and applies the same visibility rule UpdateEnabled uses for
		/// the given mode.
		/// </summary>
		private void actualizeAnchorImage(
			CheckBox buttonAnchor,
			DateTimePicker DTpicker,
			TextBox NowText,
			RadioButton IntervalMode)
		{
			buttonAnchor.BackgroundImage =
				buttonAnchor.Checked
					? Properties.ResourceImagesManager.AnchorIconPin
					: Properties.ResourceImagesManager.AnchorUnpin;
			if(IntervalMode.Checked)
			{
				DTpicker.Visible = !buttonAnchor.Checked;
				NowText.Visible = buttonAnchor.Checked;
			}
			else
			{
				DTpicker.Visible = true;
				NowText.Visible = false;
			}
		}

		private void textBoxBackNumber_LostFocus(object sender, EventArgs e)
		{
			if (sender is TextBoxBackNumber textBox && string.IsNullOrWhiteSpace(textBox.Text))
			{
				textBox.Text = "1";
			}
		}

		/// <summary>
		/// Opens the mode dialog preset from DataMode; offline greys out the history option. On OK
		/// the choice maps to an enum value: offline is loc1, online with history is dll_server1,
		/// and online without history is dll_server2.
		/// </summary>
		private void lnkLblDSMode_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			DataServerModeForm dsDisplay = new DataServerModeForm();
			switch (DataMode)
			{
				case DataServerMode.loc1:
				default:
					dsDisplay.rdOffline.Checked = true;
					dsDisplay.chkHistoricalData.Enabled = false;
					break;
				case DataServerMode.dll_server1:
					dsDisplay.rdOnline.Checked = true;
					dsDisplay.chkHistoricalData.Checked = true;
					dsDisplay.chkHistoricalData.Enabled = true;
					break;
				case DataServerMode.dll_server2:
					dsDisplay.rdOnline.Checked = true;
					dsDisplay.chkHistoricalData.Checked = false;
					dsDisplay.chkHistoricalData.Enabled = true;
					break;
			}
			if (dsDisplay.ShowDialog(this) == DialogResult.OK)
			{
				DataServerMode dsMode = DataServerMode.loc1;
				if (dsDisplay.rdOffline.Checked)
				{
					dsMode = DataServerMode.loc1;
				}
				else
				{
					dsMode = dsDisplay.chkHistoricalData.Checked
						? DataServerMode.dll_server1
						: DataServerMode.dll_server2;
				}
				if (DataMode != dsMode)
				{
					if (_tsServer != null)
					{
						try
						{
							// Unless the environment is in AT or RT mode, the mode is applied
							// through the portfolio manager, with one retry after 200 ms if it
							// reports failure. The server must then report the new mode. Otherwise
							// the error is shown and the server's actual mode is kept instead.
							if (!mainForm.Environment.IsCurrentModeATorRT
							 && !mainForm.PortfolioManager.Apply_data_server_mode(dsMode))
							{
								System.Threading.Thread.Sleep(200);
								mainForm.PortfolioManager.Apply_data_server_mode(dsMode);
							}
							if (_tsServer.Mode != (int)dsMode)
							{
								throw new Exception(Properties.Resources.ErrorSwithServerMode);
							}
						}
						catch (Exception exc)
						{
							ProductPathInfo.ProductPathInfo.MessageBox(this, exc.Message, MessageBoxButtons.OK,
								MessageBoxIcon.Error);
							dsMode = (DataServerMode)_tsServer.Mode;
						}
					}
					// Without a server object the chosen mode is stored without contacting any
					// server.
					Data.ServerMode = DataMode = dsMode;
				}
			}
			dsDisplay.Dispose();
		}
	}
	#endregion
}
