using System;
using DormeMex.controllers;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;

namespace DormeMex.views
{
  /// <summary>
  /// Base of the grid and tree views. A view follows the environment's selection and reports its
  /// own; while it handles one side, the echo from the other side is dropped, so the two never
  /// chase each other.
  /// </summary>
  public abstract class BaseView
  {
    protected readonly MainForm mainForm;
    protected readonly IPortfolioManager portfolioManager;
    protected readonly IEnvironment enviroment;
    protected readonly MainController mainController;
    bool handlingSelection;

    protected BaseView(MainForm _mainForm, IPortfolioManager _portfolioManager)
    {
      mainForm = _mainForm;
      portfolioManager = _portfolioManager;
      enviroment = _mainForm.Environment;
      mainController = _mainForm.MainController;
    }

    /// <summary>
    /// The environment's selection changed: the view shows it.
    /// </summary>
    protected abstract void OnSelectionChangeHandler(object data);

    /// <summary>
    /// The user changed the control's selection.
    /// </summary>
    protected abstract void OnSelectionChangeUI(object sender, EventArgs e);

    /// <summary>
    /// Hands the control's selection to the environment.
    /// </summary>
    protected abstract void CommitSelectionChangeImpl();

    protected void OnSelectionChangeHandlerForSubscribe(object data)
    {
      Guarded(() => OnSelectionChangeHandler(data));
    }

    protected void OnSelectionChangeUIForSubscribe(object sender, EventArgs e)
    {
      Guarded(() => OnSelectionChangeUI(sender, e));
    }

    protected void CommitSelectionChange()
    {
      CommitSelectionChangeImpl();
    }

    void Guarded(Action action)
    {
      if (handlingSelection)
        return;
      handlingSelection = true;
      try
      {
        action();
      }
      finally
      {
        handlingSelection = false;
      }
    }
  }
}
