/*
 * Ties menu items to commands and to the application's real-time mode. MenuUpdatable owns one
 * MenuItemUpdatable wrapper per registered item. On SwitchableRTIsOn or SwitchableRTIsOff
 * notifications from the environment, it passes the new Mode to every wrapper. Each wrapper runs
 * its command on click and sets the item's Enabled from the command's state and a Mode mask.
 * Calling Dispose on MenuUpdatable removes its subscriptions and every wrapper's handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using commands = DormeMex.commands;

using DormeMex.controls;


using PMAdapterInterface.commands;
using PMAdapterInterface.environment;


namespace DormeMex.views
{
	public class MenuUpdatable: IDisposable
	{
		readonly commands.ICommandsCollection commands;
		readonly MenuStrip owner;
		private readonly IEnvironment m_environment;
		private readonly List<MenuItemUpdatable> items = new List<MenuItemUpdatable>();

		public MenuUpdatable(IEnvironment _environment, commands.ICommandsCollection _commands, MenuStrip _owner)
		{
			this.commands = _commands;
			owner = _owner;
            m_environment = _environment;
            m_environment.ChangesNotifier.Subscribe(ChangesCategory.SwitchableRTIsOn, OnSwitchRTModeOn);
            m_environment.ChangesNotifier.Subscribe(ChangesCategory.SwitchableRTIsOff, OnSwitchRTModeOff);
        }

        void OnSwitchRTModeOn(object data)
        {
            // The notification payload is cast to Mode, so it must carry a Mode value.
            SetMode((Mode)data);
        }

        public void SetMode(Mode _m)
        {
            foreach (MenuItemUpdatable item in items)
            {
                item.SwitchMode(_m);
            }
        }

        void OnSwitchRTModeOff(object data)
        {
            // Turning real time off always falls back to EOD.
            SetMode(Mode.EOD);
        }

        /// <summary>
        /// With no mode given, the wrapper's mask is EOD and its enabled state follows the command.
        /// </summary>
        public void RegisterItem(ToolStripMenuItem item, commands.UICommandID _id)
		{
			items.Add(new MenuItemUpdatable(item, commands.GetCommand(_id)));
		}



		/// <summary>
		/// With a mode given, the wrapper ignores command changes and is enabled only through
		/// SetMode.
		/// </summary>
		public void RegisterItem(ToolStripMenuItem item, commands.UICommandID _id, Mode _mode)
		{
		    items.Add(new MenuItemUpdatable(item, commands.GetCommand(_id), _mode));
		}


		/// <summary>
		/// Uses Mode.Any and attaches the owning strip, so the state is recomputed each time the
		/// menu is activated.
		/// </summary>
		public void RegisterItemUpdateOnShow(ToolStripMenuItem item, commands.UICommandID _id)
		{
			items.Add(new MenuItemUpdatable(item, commands.GetCommand(_id), owner, Mode.Any));
		}

		public void RegisterItemUpdateOnShow(ToolStripMenuItem item, commands.UICommandID _id, Mode _mode)
		{
		    items.Add(new MenuItemUpdatable(item, commands.GetCommand(_id), owner, _mode));
		}


        public void RegisterConditionalCommandItem(ToolStripMenuItem item, commands.UICommandID _id)
		{
            items.Add(new ConditionalCommandItem(item, commands.GetCommand(_id)));
		}

	
		public void Dispose()
		{			
			m_environment.ChangesNotifier.UnSubscribe(ChangesCategory.SwitchableRTIsOn, OnSwitchRTModeOn);
			m_environment.ChangesNotifier.UnSubscribe(ChangesCategory.SwitchableRTIsOff, OnSwitchRTModeOff);
			foreach (MenuItemUpdatable item in items)
			{
				item.Dispose();
			}
		}
	}

    internal class MenuItemUpdatable : IDisposable
    {
        private readonly MenuStrip owner;
        protected readonly ToolStripMenuItem item;
		protected readonly ICommand command;
        private bool mode_updatable;
        private readonly Mode m_mode_t;
        private Mode m_current;

		public MenuItemUpdatable(ToolStripMenuItem _item, ICommand _command) : this(_item, _command, null, Mode.EOD)
		{
	    }

        public MenuItemUpdatable(ToolStripMenuItem _item, ICommand _command, Mode _mode) : this (_item, _command, null, _mode)
        {
            // Set after the chained constructor has already run UpdateState once; from here on,
            // only SwitchMode changes Enabled.
            mode_updatable = true;
            m_current = Mode.EOD;
        }

        public MenuItemUpdatable(ToolStripMenuItem _item, ICommand _command, MenuStrip _owner, Mode _mode)
        {
            item = _item;
            command = _command;
		    owner = _owner;
		    m_mode_t = _mode;
		    m_current = Mode.EOD;

            item.Click +=new EventHandler(ClickHandler);

            command.Changed += CommandChangedHandler;

            UpdateState();

            if (owner != null)
            {
                owner.MenuActivate += new EventHandler(OnMenuActivate);
            }
        }

        private void UpdateState()
        {
            if (!mode_updatable)
            {
                // cur == (cur & mask) holds when every bit of the current mode is also in the
                // mask. For example, current 0b01 with mask 0b11 passes, while with mask 0b10 it
                // gives 0 and fails. EnabledAlways overrides both checks.
                item.Enabled = command.EnabledAlways || (command.Enabled && m_current == (m_current & m_mode_t));
            }
        }

        public void SwitchMode(Mode cur)
        {
            // Uses only the mode mask, not command.Enabled, and stores the mode for later
            // UpdateState calls.
            item.Enabled = cur == (cur & m_mode_t);
            m_current = cur;
        }

        private void CommandChangedHandler(Object data)
        {
            UpdateState();
        }

		private void ClickHandler(object sender, EventArgs e)
		{
			Do();
		}

		protected virtual void Do()
		{
			command.Do();
		}

        private void OnMenuActivate(object sender, EventArgs e)
        {
            UpdateState();
        }

        public void Dispose()
        {
            item.Click -= ClickHandler;
            command.Changed -= CommandChangedHandler;
            if (owner != null)
            {
                // A new delegate for the same method and instance compares equal, so this removes
                // the handler added in the constructor.
                owner.MenuActivate -= new EventHandler(OnMenuActivate);
            }
        }
    }

	internal class ConditionalCommandItem: MenuItemUpdatable
	{
		public ConditionalCommandItem(ToolStripMenuItem _item, ICommand _command)
			: base(_item, _command)
		{
		}
		
		protected override void Do()
		{
			// The item can be enabled while the command is not, through EnabledAlways or
			// SwitchMode, so the command's state is checked again at click time.
			if (command.Enabled)
				base.Do();		 
		}
	}
}
