/*
 * Declares SetDefaultSettings, a delegate type that takes no arguments and returns nothing.
 */
using System.Windows.Forms;

namespace SimplesNET.SimplesWPF
{
	public delegate void SetDefaultSettings();
}
