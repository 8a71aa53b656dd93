using System;
using System.Collections.Generic;
using Aga.Controls.Tree;
using DormeMex.commands;
using DormeMex.Controls;
using DormeMex.views;
using PMAdapterInterface.commands;
using PMAdapterInterface.environment;
using System.Windows.Forms;
using System.Drawing;

namespace DormeMex.menus
{
	/// <summary>
	/// Context menu whose items run commands. The node passed to the last Show or
	/// ExecuteDefaultCmd is handed to each command's Do.
	/// </summary>
	public class TreePopupMenuBase : ContextMenu
	{
		// Holds references to all menu items.
		private readonly List<TreeContextMenuItemUpdatable> items = new List<TreeContextMenuItemUpdatable>();
		
		// Holds reference to commands.
		private readonly ICommandsCollection commands;

		// node, which was right clicked to invoke this menu
		private TreeNodeAdv node;

		// command to execute on delete key action
		protected ICommand onDeleteCommand;
		/// <summary>
		/// The chained constructor runs first, so commands is set before GetCommand is called.
		/// </summary>
		public TreePopupMenuBase(ICommandsCollection _commands, UICommandID _onDeleteCommand): this(_commands) {
				onDeleteCommand = commands.GetCommand(_onDeleteCommand);
		}

		public TreePopupMenuBase(ICommandsCollection _commands) {
			this.commands = _commands;
		}

		/// <summary>
		/// Adds meni item as ENABLED.
		/// </summary>
		/// <param name="_name"></param>
		/// <param name="_id"></param>
		protected void AddMenuItem(string _name, UICommandID _id) {
			this.AddMenuItem(_name, _id, false);
		}
		

		/// <summary>
		/// Enabled follows only the command's Changed event. It is not rechecked on Popup.
		/// </summary>
		protected void AddMenuItem(string _name, UICommandID _id, bool is_default) {
			this.items.Add(new TreeContextMenuItemUpdatable(_name, this, this.commands.GetCommand(_id), false, is_default));
		}

		/// <summary>
		/// Adds menu item WITH check for enabled status every time PopUp event occurs.
		/// </summary>
		/// <param name="_name"></param>
		/// <param name="_id"></param>
		protected void AddMenuItemForceUpdate(string _name, UICommandID _id) {
			this.AddMenuItemForceUpdate(_name, _id, false);
		}


		protected void AddMenuItemForceUpdate(string _name, UICommandID _id, bool is_default) {
			this.items.Add(new TreeContextMenuItemUpdatable(_name, this, this.commands.GetCommand(_id), true, is_default));
		}

		/// <summary>
		/// Adds delimiter to menu items.
		/// </summary>
		protected void AddDelimiter() {
			// "-" makes a separator item. It has no command, so it is never default and must never
			// be executed.
			this.items.Add(new TreeContextMenuItemUpdatable("-", this));
		}

		public TreeNodeAdv Node {
			get { return node; }
		}
						
		public void Show(Control control, Point pos, TreeNodeAdv _node) {
			// Set before showing, so items clicked in this popup act on this node.
			this.node = _node;
			this.Show(control, pos);
		}

		/// <summary>
		/// This method is invoked by tree context click Handler
		/// AAA: the name is misleading - in fact we need to handle DEL key
		/// </summary>
		public void OnDeleteKey() {
			// Menus built without a delete command ignore the key.
			if (onDeleteCommand == null)
				return;

			if (this.onDeleteCommand.Enabled){
				this.onDeleteCommand.Do();
			}
		}

		/// <summary>
		/// Runs only the first item marked default. Its command receives the node passed here.
		/// </summary>
		public void ExecuteDefaultCmd(TreeViewDragDrop tree, TreeNodeAdv node) {
			this.node = node;
			foreach (TreeContextMenuItemUpdatable item in items) {
				if (item.IsDefault) {
					item.Execute();
					break;
				}
			}
		}
	}


	/// <summary>
	/// Menu item with updatable Enabled state
	/// It changes its enabled status each time the associated command 
	/// changes its enabled status
	/// Relies on abstract menu and command interfaces
	/// </summary>
	class TreeContextMenuItemUpdatable
	{
		private readonly TreePopupMenuBase menu;
		private readonly MenuItem item;
		private readonly ICommand command;

		/// <summary>
		/// Items appear in the menu in the order they are constructed. Enabled is copied once and
		/// then follows Changed. With _force_update it is also re-read on every Popup.
		/// </summary>
		public TreeContextMenuItemUpdatable(string _name, TreePopupMenuBase _menu, ICommand _command, bool _force_update, bool is_default) {
			menu = _menu;
			this.IsDefault = is_default;
			this.item = new MenuItem(_name, new System.EventHandler((sender, e) => this.Execute())) {DefaultItem = this.IsDefault};
			menu.MenuItems.Add(this.item);
			this.command = _command;
			this.command.Changed += new ChangesHandler((data) => {
				this.item.Enabled = command.Enabled; } );
			this.item.Enabled = command.Enabled;
			if (_force_update) {
				menu.Popup += new System.EventHandler((sender1, e1) => {
					this.item.Enabled = command.Enabled; } );
			}
		}

		//Adding delimiter
		public TreeContextMenuItemUpdatable(string _name, TreePopupMenuBase _menu) {
			menu = _menu;
			menu.MenuItems.Add(_name);
		}

		public bool IsDefault { get; private set; }

		public void Execute() {
			// A click on an item whose command is disabled does nothing.
			if (this.command.Enabled) {
				this.command.Do(this.menu.Node);
			}
		}
	}
}
