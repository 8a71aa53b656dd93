/*
 * Binds one context-menu item to a command. The full constructor creates the item with a click
 * handler, adds it to the menu and subscribes to the command's Changed event, copying Enabled into
 * the item immediately and on each change. A click calls the virtual Do, which runs the command,
 * so subclasses can change what a click does. The two-argument constructor only adds a plain item
 * by name, with no click handler, command or environment attached.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PMAdapterInterface.commands;
using PMAdapterInterface.environment;

namespace DormeMex.views
{
    /// <summary>
    /// enablesis vadznadaxvebis gamolenam meni meilebi.
    /// es klasi aadvilebs tafis meshavaobas anu cqeris mdgomareobas command intefeisidan tafis menushi
    /// ('sheidzleba' enableds programiti advilebs da da gaaqtivebas 'gauaqtivebas':)
    /// mdgomareobis shecvla xdeba command intefeisis shecvlis dros.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Aggregate class with logic of working with context menu") ]
    class ContextMenuItemUpdatable<TMenu> where TMenu : menus.ContextMenuBase, IMenuAction
    {
        protected readonly TMenu menu;
        private readonly IEnvironment environment;
        private readonly MenuItem item;
        protected readonly ICommand command;        

        public ContextMenuItemUpdatable(string _name, TMenu _menu, IEnvironment _environment, ICommand _command)
        {
            menu = _menu;
            environment = _environment;

            item = new MenuItem(_name,ClickHandler);
            menu.MenuItems.Add(item);

            command = _command;
            command.Changed += CommandChangedHandler;
            
            // Initial sync, so the item matches the command before any Changed event fires.
            UpdateState();
        }

        private void UpdateState()
        {
            item.Enabled = command.Enabled;
        }

        private void CommandChangedHandler(object data)
        {
            UpdateState();
        }

        public ContextMenuItemUpdatable(string _name, TMenu _menu)
        {
            menu = _menu;
            menu.MenuItems.Add(_name);
        }

        private void ClickHandler(object sender, System.EventArgs e)
        {
            Do();            
        }

        protected virtual void Do()
        {
            command.Do();
        }
    };
}
