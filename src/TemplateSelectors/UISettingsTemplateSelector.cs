/*
 * Chooses a WPF data template by view-model type and looks it up by key in the container's
 * resources. BaseGridUISettings is tested first. Null items, other types and containers that are
 * not FrameworkElement all get null.
 */
using System.Windows;
using System.Windows.Controls;

namespace DormeMex.TemplateSelectors {
	class UISettingsTemplateSelector : DataTemplateSelector  	{
		public override System.Windows.DataTemplate SelectTemplate(object item, DependencyObject container) {
			FrameworkElement element = container as FrameworkElement;

			if (element != null && item != null) {
				if (item is ViewModel.BaseGridUISettings){
					return element.FindResource("GridUISettingsTemplate") as DataTemplate;
				}
				else if (item is ViewModel.GroupUISettings){
					return element.FindResource("GroupUISettingsTemplate") as DataTemplate;
				}
			}

			return null;
		}
	}
}
