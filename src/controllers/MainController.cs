/*
 * Owns the main form's command set, built once from the form's environment and portfolio manager
 * and exposed through Commands.
 */
using System;
using DormeMex.commands;
using DormeMex.windows;

namespace DormeMex.controllers
{
	public class MainController
	{
		readonly UICommandsFactory commands;
		readonly MainForm mainForm;

		public MainController(MainForm _mainForm)
		{
			mainForm = _mainForm;
			commands = new UICommandsFactory(mainForm.Environment, mainForm.PortfolioManager, mainForm);
		}

		public ICommandsCollection Commands { get { return commands; } }

	}
}
