using System;
using System.Windows.Forms;

namespace DormeMex.Common
{
    /// <summary>
    /// A failed input check: the message to show and the control that holds the wrong value.
    /// </summary>
    public class VerifyingException : Exception
    {
        public Control Control { get; private set; }

        public VerifyingException(string message) : this(message, null)
        {
        }

        public VerifyingException(string message, Control control) : base(message)
        {
            Control = control;
        }
    }
}
