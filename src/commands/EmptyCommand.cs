namespace DormeMex.commands
{
    /// <summary>
    /// Registered under the Empty id; always enabled, and running it changes nothing.
    /// </summary>
    sealed class EmptyCommand : UIBaseCommand
    {
        public EmptyCommand(UICommandContext _context) :
            base(UICommandID.Empty, _context) { m_enabled = true; }

        public override void Do()
        {
            //NOTE: do nothing - it is "empty" !!!
        }
    }
}
