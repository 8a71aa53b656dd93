/*
 * A preferences dialog that edits the AppearanceVM held as the appearance control's DataContext.
 * Closing with a true DialogResult applies and saves the changes, and any other close reverts
 * them. Reset asks for confirmation, then resets the view model to its defaults.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DormeMex.ViewModel;
using ProductPathInfo;
using WPFControls;
using Window = System.Windows.Window;

namespace DormeMex.windows
{
	/// <summary>
	/// Interaction logic for PreferencesWnd.xaml
	/// </summary>
	public partial class PreferencesWnd
	{
		public AppearanceVM Appearance
		{
			// Returns null if the DataContext is not an AppearanceVM, which would make OnClosing
			// throw.
			get { return appearanceControl.DataContext as AppearanceVM; }
		}
		public PreferencesWnd()
		{
			InitializeComponent();
			// Created before the window is shown so the hidder's SourceInitialized handler runs.
			SimplesNET.SimplesWPF.ButtonsHidder.CreateHidder(this);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// DialogResult stays null when the window is closed without the OK or Cancel buttons,
			// so that path reverts as well.
			if (DialogResult != null && DialogResult.Value)
			{
				Appearance.ApplyAndSave();
			}
			else
			{
				Appearance.Revert();
			}
			base.OnClosing(e);
		}

		#region Buttons
		void OK_Click(object sender, RoutedEventArgs e)
		{
			// For a dialog opened with ShowDialog, setting DialogResult closes the window, which
			// runs OnClosing.
			DialogResult = true;
		}

		void Cancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
		void Reset_Click(object sender, RoutedEventArgs e)
		{
			// Only a Yes answer resets. The defaults are not saved here, since saving happens only
			// when the window closes with OK.
			if (CustomMessageBox.Show(DormeMex.Properties.Resources.MsgResetToDefault, ProductPathInfo.ProductPathInfo.ProductName,
									  CustomMessageBoxButtons.YesNo, CustomMessageBoxImage.Question, CustomMessageBoxResult.Yes, this) ==
				CustomMessageBoxResult.Yes)
			{
				Appearance.InitToDefault();
			}
		}
		#endregion
	}
}
