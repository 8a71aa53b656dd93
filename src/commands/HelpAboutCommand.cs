/*
 * Registers an always-enabled command under the HelpAbout identifier.
 */
namespace DormeMex.commands
{
    sealed class HelpAboutCommand : UIBaseCommand
    {
        public HelpAboutCommand(UICommandContext _context) : 
            base(UICommandID.HelpAbout, _context) { m_enabled = true; }

        public override void Do() { }
    }
}
