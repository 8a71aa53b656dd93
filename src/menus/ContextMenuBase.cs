/*
 * Builds context menus whose items each run a command and mirror its enabled state. Derived menus
 * call the Add methods, and each call creates a ContextMenuItemUpdatable. That wrapper adds a
 * WinForms MenuItem to this menu, subscribes to the command's Changed event and sets Enabled from
 * the command at once. Items added with forced update also refresh their state every time the menu
 * pops up.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DormeMex.commands;
using DormeMex.Controls;
using DormeMex.views.tree;
using PMAdapterInterface;
using Environment = System.Environment;

namespace DormeMex.menus
{
    internal class ContextMenuBase : ContextMenu
  {
    PMAdapterInterface.environment.IEnvironment environment;
    /// <summary>
    /// Keeps the item wrappers referenced for the menu's lifetime; nothing in this class reads the
    /// list back.
    /// </summary>
    readonly List<ContextMenuItemUpdatable> items = new List<ContextMenuItemUpdatable>();
    private ICommandsCollection commands;


    public ContextMenuBase(PMAdapterInterface.environment.IEnvironment _environment, ICommandsCollection _commands)
    {
      environment = _environment;
      commands = _commands;
    }

    protected void AddMenuItem(string _name, UICommandID _id)
    {
      // The command looked up by id is dereferenced in the item constructor, so it must exist.
      items.Add(new ContextMenuItemUpdatable(_name, this, environment, commands.GetCommand(_id)));
    }

    protected void AddMenuItem(string _name, UICommandID _id, Shortcut _shortcut)
    {
      items.Add(new ContextMenuItemUpdatable(_name, this, environment, commands.GetCommand(_id), false,_shortcut));
    }

    protected void AddMenuItemForceUpdate(string _name, UICommandID _id)
    {
      items.Add(new ContextMenuItemUpdatable(_name, this, environment, commands.GetCommand(_id),true, Shortcut.None));
    }
    protected void AddDelimiter()
    {
      // A "-" caption makes WinForms draw a separator; this item has no command and no state
      // handling.
      items.Add(new ContextMenuItemUpdatable("-", this));
    }

  }

  class ContextMenuItemUpdatable
  {
    readonly ContextMenu menu;
    PMAdapterInterface.environment.IEnvironment environment;
    readonly MenuItem item;
    readonly PMAdapterInterface.commands.ICommand command;


    public ContextMenuItemUpdatable(string _name, ContextMenu _menu, PMAdapterInterface.environment.IEnvironment _environment, PMAdapterInterface.commands.ICommand _command, bool _force_update, Shortcut _shortcut)
    {
      menu = _menu;
      environment = _environment;
      item = new MenuItem(_name, ClickHandler); item.Shortcut = _shortcut;
      menu.MenuItems.Add(item);
      command = _command;
      command.Changed += CommandChangedHandler;
      UpdateState();
      // With forced update, Enabled is re-read from the command each time the menu opens, in
      // addition to on Changed.
      if (_force_update)
        menu.Popup+=OnPopUp;
    }

    public ContextMenuItemUpdatable(string _name, ContextMenu _menu, PMAdapterInterface.environment.IEnvironment _environment, PMAdapterInterface.commands.ICommand _command)
      : this(_name, _menu, _environment, _command,false,Shortcut.None)
    {
    }
    public ContextMenuItemUpdatable(string _name, ContextMenu _menu)
    {
      menu = _menu;
      menu.MenuItems.Add(_name);
    }

    void UpdateState()
    {
      item.Enabled = command.Enabled;
    }
    void CommandChangedHandler(object data)
    {
      UpdateState();
    }
    void OnPopUp(object sender, EventArgs e)
    {
      UpdateState();
    }
    void ClickHandler(object sender, EventArgs e)
    {
      command.Do();
    }
  }
}
