/*
 * Wrapped business-layer commands for back test, real-time back test, auto trade, finishing real
 * time and optimization. Back test and optimization share one sequence: raise CalculateDataRange,
 * verify the UI environment, and on a VerifyingException show its message and stop. Otherwise they
 * raise ShowMaxProgressValue, run the wrapped command, then raise HideMaxProgressValue. The
 * real-time and auto-trade subclasses first require the data range window to allow real time, then
 * reuse the back-test sequence under their own ids.
 */
using System;
using DormeMex.Common;
using ProductPathInfo;
using PMAdapterInterface.environment;
using DormeMex.Properties;

namespace DormeMex.commands
{
    class BackTestCommand_UI : UIBaseWrapCommand
    {
        protected readonly IEnvironment env;

        /// <summary>
        /// The public constructor binds the BackTest id. Subclasses use the protected constructor
        /// so the base wraps their own business-layer command.
        /// </summary>
        public BackTestCommand_UI(UICommandContext _context) : this(UICommandID.BackTest, _context) {}

        protected BackTestCommand_UI(UICommandID uiCommandId, UICommandContext _context) :
            base(uiCommandId, _context)
        {
            env = _context.Environment;
            m_enabled = true;            
        }

        public override void Do()
        {   
            try
            {
                env.EventsGenerators.GetGenerator(EventsID.CalculateDataRange).Generate();
                uIEnvironment.Verify();
            }
            catch (VerifyingException ex)
            {
                ProductPathInfo.ProductPathInfo.MessageBox(ex.Message);
                // A failed check returns before any progress event or business-layer call.
                return;
            }

            env.EventsGenerators.GetGenerator(EventsID.ShowMaxProgressValue).Generate();
            // base.Do catches and traces any exception from the wrapped command, so the hide event
            // below still runs after a failure.
            base.Do();
            env.EventsGenerators.GetGenerator(EventsID.HideMaxProgressValue).Generate();  
        }
    }

    sealed class RTBackTestCommand_UI : BackTestCommand_UI
    {
        public RTBackTestCommand_UI(UICommandContext _context) : base(UICommandID.RTBackTest, _context) {   }

        public override void Do()
        {
            // Checked before the base sequence, so no data range event is raised when real time
            // cannot start.
            if (!UIEnvironment.DataRangeWindow.CanStartRT)
            {   
                ProductPathInfo.ProductPathInfo.MessageBox(Resources.RTNotPossibleOnHistoricalData);
                return;
            }
            base.Do();
        }
    }

    sealed class AutoTradeCommand_UI : BackTestCommand_UI
    {

        public AutoTradeCommand_UI(UICommandContext _context) : base(UICommandID.AutoTrade, _context) { m_enabled = true; }

        public override void Do()
        {
            if (!UIEnvironment.DataRangeWindow.CanStartRT)
            {
                ProductPathInfo.ProductPathInfo.MessageBox(Resources.ATNotPossibleOnHistoricalData);
                return;
            }
            base.Do();
        }
        
    }

    /// <summary>
    /// Relies entirely on the wrapped business-layer command for Do and Enabled.
    /// </summary>
    sealed class FinishRTCommand_UI : UIBaseWrapCommand
    {
        public FinishRTCommand_UI(UICommandContext _context) :
            base(UICommandID.FinishRT, _context)
        {
            m_enabled = true;
        }

    }
    
    class OptimizationCommand_UI : UIBaseWrapCommand
    {
        private readonly IEnvironment env;

        public OptimizationCommand_UI(UICommandContext _context) :
            base(UICommandID.Optimize, _context)
        {
            env = _context.Environment;
            m_enabled = true;
        }

        public override void Do()
        {
            try
            {
                env.EventsGenerators.GetGenerator(EventsID.CalculateDataRange).Generate();
                uIEnvironment.Verify();
            }
            catch (VerifyingException ex)
            {
                ProductPathInfo.ProductPathInfo.MessageBox(ex.Message);
                return;
            }

            env.EventsGenerators.GetGenerator(EventsID.ShowMaxProgressValue).Generate();
            base.Do();
            env.EventsGenerators.GetGenerator(EventsID.HideMaxProgressValue).Generate();
        }
    }
}
