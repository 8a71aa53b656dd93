using System;
using System.Diagnostics;
using PMAdapterInterface.environment;
using DormeMex.Common;
using PMAdapterInterface.commands;

namespace DormeMex.commands
{
    /// <summary>
    ///  This command is the wrapper around the BL's command:
    ///           It provides:
    ///           - direct wrapping: State, Date and Invoking of Specified BL command.
    ///           - own processing of user events, notifications by wrapping BL's command events...
    /// </summary>
    internal class UIBaseWrapCommand : UIBaseCommand
    {
        protected readonly IUIEnvironment uIEnvironment;

        private readonly ICommand blCommand;

        /// <summary>
        /// Looks up the business-layer command with the same id and mirrors its enabled state.
        /// </summary>
        public UIBaseWrapCommand(UICommandID _id, UICommandContext _context) : base(_id, _context)
        {
            uIEnvironment = _context.UIEnvironment;
            blCommand = _context.PortfolioManager.Commands.GetCommand(id);
            // Subscribed before the first UpdateState, so later changes of the business-layer
            // command reach this wrapper.
            blCommand.Changed += OnChangeEvent;
            UpdateState();
        }

        public override void Do()
        {
            // Exceptions from the business-layer command are traced and swallowed; callers never
            // see them.
            try
            {
                blCommand.Do();
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }

        public override void Do(object _data)
        {
            try 
            {
                blCommand.Do(_data);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// Reads the business-layer command live rather than the cached m_enabled.
        /// </summary>
        public override Boolean Enabled
        {
            get { return blCommand.Enabled; }
        }

        /// <summary>
        /// Returns true only when the cached state actually flipped.
        /// </summary>
        public sealed override Boolean UpdateState()
        {
            Boolean old = m_enabled;
            m_enabled = blCommand.Enabled;
            return m_enabled != old;            
        }
    }
}
