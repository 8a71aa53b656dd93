/*
 * Binds WinForms buttons to portfolio commands. Register records button and command-ID pairs.
 * Refresh looks up each ID through the owner's current portfolio manager and wraps each pair in a
 * ButtonUpdateable, which runs the command on click and mirrors the command's Enabled flag.
 * Refresh drops the earlier bindings first, so it can be called again after the portfolio manager
 * changes without adding duplicate handlers. Dispose unhooks every binding, and a second call does
 * nothing.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using DormeMex.Properties;
using PMAdapterInterface.commands;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;
using PowerLanguage;

namespace DormeMex.commands
{
    class Commands2ButtonBinder : IDisposable
    {
        /// <summary>
        /// Links one button to one command for as long as it lives; disposing removes both event
        /// handlers, and a second Dispose does nothing.
        /// </summary>
        class ButtonUpdateable : IDisposable
        {
            readonly Button m_control;
            readonly ICommand m_cmd;
            volatile bool disposed = false;

            public ButtonUpdateable(Button mControl, ICommand mCmd)
            {
                m_control = mControl;
                m_cmd = mCmd;
                m_cmd.Changed += m_cmd_Changed;
                m_control.Click += m_control_Click;
                // Copies the command's Enabled state to the button at once instead of waiting for
                // the first Changed event.
                m_cmd_Changed(null);
            }

            void m_control_Click(object sender, EventArgs eventArgs)
            {
                m_cmd.Do();
            }

            void m_cmd_Changed(object data)
            {
                m_control.Enabled = m_cmd.Enabled;
            }

            public void Dispose()
            {
                if (disposed)
                {
                	return;
                }
                disposed = true;
                m_control.Click -= m_control_Click;
                m_cmd.Changed -= m_cmd_Changed;
            }
        }

        readonly MainForm m_owner;

        private volatile bool disposed;

        /// <summary>
        /// Registered pairs survive Refresh and Dispose; only the live bindings in m_items are
        /// rebuilt.
        /// </summary>
        private readonly List<Pair<Button, CommandID>> m_cmd_map =
            new List<Pair<Button, CommandID>>();

        private readonly List<ButtonUpdateable> m_items =
            new List<ButtonUpdateable>();

        public Commands2ButtonBinder(MainForm owner)
        {
            m_owner = owner;
        }

        public void Register(Button _control, CommandID cmd)
        {
            m_cmd_map.Add(new Pair<Button, CommandID>(_control, cmd));
        }

        public void Refresh()
        {
            // Unhooks the bindings made against the previous portfolio manager before creating new
            // ones.
            Delete();
            IPortfolioManager pManager = m_owner.PortfolioManager;

            foreach(Pair<Button, CommandID> binding in m_cmd_map)
            {
                m_items.Add(new ButtonUpdateable(binding.First,
                                                 pManager.Commands.GetCommand(binding.Second)));
            }
        }

        public void Dispose()
        {
            if (disposed)
            {
            	return;
            }
            disposed = true;
            Delete();
        }

        void Delete()
        {
            foreach(ButtonUpdateable item in m_items)
            {
                item.Dispose();
            }
            m_items.Clear();
        }
    }
}
