using DormeMex.ViewModel;

namespace DormeMex.Controls
{
	/// <summary>
	/// Lists the appearance groups of an AppearanceVM, which it makes its DataContext.
	/// </summary>
	public partial class AppearanceControl
	{
		public AppearanceControl()
		{
			InitializeComponent();
			DataContext = new AppearanceVM();
		}
	}
}
