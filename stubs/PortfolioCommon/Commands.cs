// Stand-in for the portfolio common library: the base of the program's commands and what they are built with.
using PMAdapterInterface.commands;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;

namespace PortfolioCommon
{
  /// <summary>What commands are built with.</summary>
  public class CommandContext
  {
    public CommandContext(IEnvironment environment, IPortfolioManager portfolioManager)
    {
      Environment = environment;
      PortfolioManager = portfolioManager;
    }

    public IEnvironment Environment { get; private set; }
    public IPortfolioManager PortfolioManager { get; private set; }
  }

  /// <summary>
  /// A command whose state is m_enabled. On a notification of a category it was added to, and on
  /// Refresh, it runs UpdateState and raises Changed when that reports a possible change, so the
  /// menus and buttons bound to it follow.
  /// </summary>
  public abstract class BaseCommand : ICommand
  {
    protected bool m_enabled;
    protected bool m_Enabled_Always;
    protected readonly IEnvironment m_environment;

    protected BaseCommand(IEnvironment environment)
    {
      m_environment = environment;
    }

    public event ChangesHandler Changed;

    public virtual bool Enabled
    {
      get { return m_enabled; }
    }

    public bool EnabledAlways
    {
      get { return m_Enabled_Always; }
    }

    public virtual void Do()
    {
    }

    /// <summary>A command that takes no data ignores it.</summary>
    public virtual void Do(object data)
    {
      Do();
    }

    /// <summary>Recomputes m_enabled; true when the state may have changed.</summary>
    public virtual bool UpdateState()
    {
      return true;
    }

    public void Refresh()
    {
      do_update();
    }

    protected void AddChangeCategory(ChangesCategory category)
    {
      m_environment.ChangesNotifier.Subscribe(category, OnChangeEvent);
    }

    protected virtual void OnChangeEvent(object data)
    {
      Update(data);
    }

    /// <summary>Updates the state without taking it as a notification.</summary>
    protected void do_update()
    {
      Update(null);
    }

    void Update(object data)
    {
      if (UpdateState())
        Changed?.Invoke(data);
    }
  }
}
