using System.Windows.Forms;
using DormeMex.commands;
using PMAdapterInterface.commands;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;

namespace DormeMex.views.tree
{
  /// <summary>
  /// The main command collection, except that one command asks a Yes/No question before it runs,
  /// from the menu item and from the keyboard alike.
  /// </summary>
  sealed class ConfirmingCommands : ICommandsCollection
  {
    readonly TreeViewActorHolder holder;
    readonly UICommandID confirmedId;
    readonly string question;

    public ConfirmingCommands(TreeViewActorHolder _holder, UICommandID _confirmedId, string _question)
    {
      holder = _holder;
      confirmedId = _confirmedId;
      question = _question;
    }

    public ICommand GetCommand(UICommandID id)
    {
      var command = holder.Commands.GetCommand(id);
      return id == confirmedId ? new ConfirmedCommand(command, this) : command;
    }

    public IDynamicCommand CreateDynamicCommand(UICommandID id, ICurrentContext _context)
    {
      return holder.Commands.CreateDynamicCommand(id, _context);
    }

    public void Refresh(IPortfolioManager _portfolioManager)
    {
      holder.Commands.Refresh(_portfolioManager);
    }

    bool Confirm()
    {
      return ProductPathInfo.ProductPathInfo.MessageBox(holder.Tree, question, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
    }

    sealed class ConfirmedCommand : ICommand
    {
      readonly ICommand command;
      readonly ConfirmingCommands owner;

      public ConfirmedCommand(ICommand _command, ConfirmingCommands _owner)
      {
        command = _command;
        owner = _owner;
      }

      public bool Enabled { get { return command.Enabled; } }

      public bool EnabledAlways { get { return command.EnabledAlways; } }

      public event ChangesHandler Changed
      {
        add { command.Changed += value; }
        remove { command.Changed -= value; }
      }

      public void Do()
      {
        if (owner.Confirm())
          command.Do();
      }

      public void Do(object data)
      {
        if (owner.Confirm())
          command.Do(data);
      }
    }
  }
}
