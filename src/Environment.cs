/*
 * Supplies the portfolio environment with the main form's window handle, read from the form each
 * time MainHwnd is asked for.
 */
using System;

namespace DormeMex
{
    public class Environment : PortfolioCommon.Environment
    {
        private readonly MainForm mainForm;

        public Environment(MainForm _mainForm)
        {
            mainForm = _mainForm;
        }

        public override IntPtr MainHwnd
        {
            get { return mainForm.Handle; }
        }
    }
}
