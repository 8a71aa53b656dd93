/*
 * The base for UI commands. It stores the id and the UI environment, passes the environment to
 * BaseCommand, and registers itself in the context's factory under its id. Registration happens
 * before derived constructor bodies run.
 */
using System;
using PMAdapterInterface.portfolio;
using PMAdapterInterface.commands;
using PMAdapterInterface.environment;
using PortfolioCommon;
using DormeMex.Common;
using BugSlayerUtil;

namespace DormeMex.commands
{
    abstract class UIBaseCommand : BaseCommand
    {
        protected readonly UICommandID id;
        protected readonly IUIEnvironment UIEnvironment;

        protected UIBaseCommand(UICommandID _id, UICommandContext _context) : base(_context.Environment)
        {
            id = _id;
            UIEnvironment = _context.UIEnvironment;
            _context.UICommandFactory.AddCommand(id, this);
        }
    }
}
