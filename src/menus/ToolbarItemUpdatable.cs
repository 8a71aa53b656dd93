/*
 * Binds toolbar items to commands. Each wrapper keeps its item's Enabled state in step with the
 * command's Changed event, sends clicks to the command, and shows or hides the item by mode mask.
 * ToolBarUpdatable owns the wrappers, applies real-time mode switch notifications to every item
 * and disposes them all. Split buttons also refill their drop-down from the menu holder when it
 * opens or reloads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DormeMex.commands;
using PMAdapterInterface.commands;
using PMAdapterInterface.environment;

namespace DormeMex.menus
{
	internal abstract class ToolbarItemUpdatableBase : IDisposable
	{
		readonly ICommand command;
		readonly Mode m_mode_t;

		protected abstract ToolStripItem Item { get; }

		protected ToolbarItemUpdatableBase(ICommand _command, Mode t)
		{
			command = _command;
			m_mode_t = t;
			// The base constructor runs before the derived constructor assigns the item, so Item
			// must not be used here. Derived constructors call UpdateState once their item is set.
			command.Changed += CommandChangedHandler;
		}

		protected void UpdateState()
		{
			Item.Enabled = command.Enabled;
		}

		/// <summary>
		/// The item is visible only when every bit of cur is also set in its registered mode mask.
		/// </summary>
		public void SwitchMode(Mode cur)
		{
			Item.Visible = cur == (cur & m_mode_t);
		}

		void CommandChangedHandler(object data)
		{
			UpdateState();
		}

		protected void ClickHandler(object sender, EventArgs e)
		{
			Do();
		}

		public void Do()
		{
			command.Do();
		}

		public virtual void Dispose()
		{
			command.Changed -= CommandChangedHandler;
		}
	}

	internal sealed class ToolbarItemUpdatableButton : ToolbarItemUpdatableBase
	{
		readonly ToolStripButton item;

		public ToolbarItemUpdatableButton(ToolStripButton _item, ICommand _command, Mode t)
			: base(_command, t)
		{
			item = _item;
			item.Click += new EventHandler(ClickHandler);
			UpdateState();
		}

		protected override ToolStripItem Item { get { return item; } }

		public override void Dispose()
		{
			// A new delegate with the same target and method compares equal, so this removes the
			// handler added in the constructor.
			item.Click -= new EventHandler(ClickHandler);
			base.Dispose();
		}
	}

	internal sealed class ToolbarItemUpdatableSplitButton : ToolbarItemUpdatableBase
	{
		readonly ToolStripSplitButton item;
		readonly IMenuHolder menuHolder;

		public ToolbarItemUpdatableSplitButton(ToolStripSplitButton _item, ICommand _command, Mode t,
												IMenuHolder _menuHolder) : 
			base(_command, t)
		{
			item = _item;
			menuHolder = _menuHolder;
			menuHolder.ReloadMenu += menuHolder_ReloadMenu;
			item.ButtonClick += new EventHandler(ClickHandler);
			item.DropDownOpening += new EventHandler(DropDownOpening);
			UpdateState();
		}

		void menuHolder_ReloadMenu(object sender, EventArgs e)
		{
			// Rebuilds the drop-down items both on a reload request and just before the drop-down
			// opens.
			menuHolder.processRecentMenu(item.DropDownItems);
		}
		protected override ToolStripItem Item { get { return item; } }
		void DropDownOpening(object sender, EventArgs e)
		{
			menuHolder.processRecentMenu(item.DropDownItems);
		}

		public override void Dispose()
		{
			// Event handlers are detached before the base removes the command subscription, so the
			// item and holder stop calling into this object.
			menuHolder.ReloadMenu -= menuHolder_ReloadMenu;
			item.ButtonClick -= new EventHandler(ClickHandler);
			item.DropDownOpening -= new EventHandler(DropDownOpening);
			base.Dispose();
		}
	}

	internal class ToolBarUpdatable : IDisposable
	{
		readonly ICommandsCollection commands;
		readonly List<ToolbarItemUpdatableBase> items = new List<ToolbarItemUpdatableBase>();
		readonly IEnvironment m_environment;
		readonly IMenuHolder m_menuHolder;

		public ToolBarUpdatable(IEnvironment _environment, ICommandsCollection _commands,
								IMenuHolder _menuHolder)
		{
			commands = _commands;
			m_environment = _environment;
			m_menuHolder = _menuHolder;

			m_environment.ChangesNotifier.Subscribe(ChangesCategory.SwitchRTModeOn, new ChangesHandler(OnSwitchRTModeOn));
			m_environment.ChangesNotifier.Subscribe(ChangesCategory.SwitchRTModeOff, new ChangesHandler(OnSwitchRTModeOff));
		}

		void OnSwitchRTModeOn(object data)
		{
			// The notification payload must be a Mode value, otherwise the cast throws.
			SetMode((Mode)data);
		}

		public void SetMode(Mode _m)
		{
			foreach (ToolbarItemUpdatableBase item in items)
			{
				item.SwitchMode(_m);
			}
		}

		void OnSwitchRTModeOff(object data)
		{
			// Switching real-time mode off always shows the items whose mask includes
			// Configuration.
			SetMode(Mode.Configuration);
		}

		public void RegisterItem(ToolStripButton item, UICommandID _id)
		{
			RegisterItem(item, _id, Mode.All);
		}

		public void RegisterItem(ToolStripSplitButton item, UICommandID _id)
		{
			// Split buttons are always registered with Mode.All, unlike plain buttons, which may
			// take a mode.
			items.Add(new ToolbarItemUpdatableSplitButton(item, commands.GetCommand(_id), Mode.All, m_menuHolder));
		}

		public void RegisterItem(ToolStripButton item, UICommandID _id, Mode _t)
		{
			items.Add(new ToolbarItemUpdatableButton(item, commands.GetCommand(_id), _t));
		}

		/// <summary>
		/// Builds the same button wrapper as the three-argument RegisterItem.
		/// </summary>
		public void RegisterItemUpdateOnShow(ToolStripButton item, UICommandID _id, Mode _t)
		{
			items.Add(new ToolbarItemUpdatableButton(item, commands.GetCommand(_id), _t));
		}

		/// <summary>
		/// Wrappers are disposed first, then the mode-switch subscriptions made in the constructor
		/// are removed.
		/// </summary>
		public void Dispose()
		{
			foreach (ToolbarItemUpdatableBase item in items)
			{
				item.Dispose();
			}
			m_environment.ChangesNotifier.UnSubscribe(ChangesCategory.SwitchRTModeOn, new ChangesHandler(OnSwitchRTModeOn));
			m_environment.ChangesNotifier.UnSubscribe(ChangesCategory.SwitchRTModeOff, new ChangesHandler(OnSwitchRTModeOff));
		}
	}
}
