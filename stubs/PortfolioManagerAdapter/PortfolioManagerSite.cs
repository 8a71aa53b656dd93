// Stand-in for the portfolio engine's site: the OS check, licence activation, the factory of portfolio managers and their bytes.
using System;
using System.Collections.Generic;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;

namespace PortfolioManagerAdapter
{
  public sealed class PortfolioManagerSite : IDisposable
  {
    readonly List<PortfolioManager> managers = new List<PortfolioManager>();

    /// <summary>Throws PlatformNotSupportedException on a Windows older than 7.</summary>
    public void CheckOSVersion()
    {
      var os = Environment.OSVersion;
      if (os.Platform == PlatformID.Win32NT && os.Version < new Version(6, 1))
        throw new PlatformNotSupportedException("Windows 7 or later is required.");
    }

    /// <summary>The product's licence activation. This stand-in holds no licence: it always refuses.</summary>
    public bool TryActivate()
    {
      return false;
    }

    /// <summary>A new portfolio: one strategy with one empty row.</summary>
    public IPortfolioManager CreatePortfolioManager(IEnvironment env)
    {
      return Keep(PortfolioManager.CreateNew(env));
    }

    /// <summary>The portfolio from the bytes Serialize made.</summary>
    public IPortfolioManager LoadPortfolioManager(IEnvironment env, byte[] data)
    {
      return Keep(PortfolioManager.Load(env, data));
    }

    /// <summary>The portfolio's strategies, symbols, signals, properties and data range as bytes.</summary>
    public static byte[] Serialize(IPortfolioManager manager)
    {
      return ((PortfolioManager)manager).Save();
    }

    PortfolioManager Keep(PortfolioManager manager)
    {
      managers.Add(manager);
      return manager;
    }

    /// <summary>The managers made here stop following their environments.</summary>
    public void Dispose()
    {
      foreach (var manager in managers)
        manager.Detach();
      managers.Clear();
    }
  }
}
