/*
 * A dockable window that hosts its own nested DockPanel filling the client area, so that further
 * content can dock inside it. The constructor runs the designer setup first. It then configures
 * the panel and the window between SuspendLayout and ResumeLayout, and sets the caption, tab text
 * and tab icon from resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DormeMex.Properties;
using DormeMex.windows;
using WeifenLuo.WinFormsUI.Docking;
using Brush = System.Drawing.Brush;
using Font = System.Drawing.Font;
using DormeMex;


namespace DormeMex
{
	public class GraphWnd : DockContentSpec
	{
		public DockPanel DockPanel;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		public GraphWnd(MainForm _mainForm)
		{
			DockPanel = new DockPanel();
			Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
			InitializeComponent();
			
			this.SuspendLayout();
			// 
			// DockPanel
			// 
			this.DockPanel.ActiveAutoHideContent = null;
			this.DockPanel.Dock = DockStyle.Fill;
			// A value below 1 is a fraction, so content docked on the right takes three quarters
			// of the panel's width, about 204 of the 272 design pixels.
			this.DockPanel.DockRightPortion = 0.75;
			this.DockPanel.DocumentStyle = DocumentStyle.DockingWindow;
			this.DockPanel.Location = new Point(12, 24);
			this.DockPanel.Name = "DockPanel";
			this.DockPanel.Theme = new DockPanelTheme.PlainTheme();
			this.DockPanel.Size = new Size(272, 238);
			this.DockPanel.TabIndex = 1;
			// 
			// GraphWnd
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(284, 262);
			// The panel is added only after it is configured, still inside the suspended layout,
			// so the fill docking is applied once by PerformLayout.
			this.Controls.Add(this.DockPanel);
			this.Name = "GraphWnd";
			this.TabText = this.Text = Resources.GraphWnd_GraphWnd_Forward_Performance_Graph;
			this.ResumeLayout(false);
			this.PerformLayout();
			
			this.Icon = Icon.FromHandle(ResourceImagesManager.Tab_ForwardPerformanceGraph.GetHicon());
		}

		protected override void Dispose(bool disposing)
		{
			// components is created in InitializeComponent and is disposed here along with the
			// window.
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary> 
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "GraphWnd";
		}
		#endregion
	}
}
