// Stand-in for the portfolio engine's interface library: commands.
using System;
using PMAdapterInterface.environment;

namespace PMAdapterInterface.commands
{
  public interface ICommand
  {
    bool Enabled { get; }
    /// <summary>Enabled whatever the mode.</summary>
    bool EnabledAlways { get; }
    /// <summary>Raised when Enabled may have changed.</summary>
    event ChangesHandler Changed;
    void Do();
    void Do(object data);
  }

  /// <summary>A command made for one context, not kept by the collection.</summary>
  public interface IDynamicCommand : ICommand
  {
  }

  /// <summary>The engine's commands, keyed by the name of the id.</summary>
  public interface IPortfolioCommands
  {
    ICommand GetCommand(Enum id);
    IDynamicCommand CreateDynamicCommand(Enum id, ICurrentContext context);
    /// <summary>Updates every command's state.</summary>
    void Refresh();
  }
}
