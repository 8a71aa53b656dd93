using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DormeMex.Properties;
using PortfolioCommon.dialogs.controls;

namespace DormeMex.windows
{
	/// <summary>
	/// Dock window that edits the performance graph's line styles; every change is handed to the
	/// graph through the main form.
	/// </summary>
	public class RTGraphPropertiesWindow : DockContentSpec
	{
		private readonly PropertyGrid propertyGrid;
		private PerformanceLines lines = new PerformanceLines();

		public RTGraphPropertiesWindow(MainForm _mainForm)
		{
			Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
			propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, Name = "propertyGrid", SelectedObject = lines };
			propertyGrid.PropertyValueChanged += (s, e) => _mainForm.OnLinesChanged(lines);
			Controls.Add(propertyGrid);
			Name = "RTGraphPropertiesWindow";
			TabText = Text = Resources.RTGraphPropertiesWindow_InitializeComponent_Graph_Properties;
			Icon = Icon.FromHandle(ResourceImagesManager.Tab_FPG_GraphProperties.GetHicon());
			InitGlobalHotKeys(_mainForm);
		}

		public PerformanceLines Lines { get { return lines; } }

		/// <summary>
		/// No stored styles leave the defaults.
		/// </summary>
		public void SetLineStyles(PerformanceLines _lines)
		{
			if (_lines == null)
				return;
			lines = _lines;
			propertyGrid.SelectedObject = lines;
		}

		public void ExpandAllItems()
		{
			propertyGrid.ExpandAllGridItems();
		}
	}
}
