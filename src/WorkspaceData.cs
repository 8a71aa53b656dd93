/*
 * Holds one saved workspace as GUI and portfolio-manager byte blobs plus two layout strings, and
 * controls their binary serialization. Writing always stores version 4 with all four fields.
 * Reading checks the stored version and takes only the fields that version has. It falls back to
 * reading just the portfolio-manager blob when the stream has no version entry or an expected
 * field is missing.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Aga.Controls;
using DormeMex.Persist;
using PMAdapterInterface;


namespace DormeMex
{
  [Serializable]
  internal class WorkspaceData : ISerializable
  {
    const int version = 4;
    private byte[] gui;
    byte[] portfolioManager;
    private readonly string atopt;
    private readonly string strategy_details;

    public byte[] Gui
    {
      get { return gui; }
    }

    public byte[] PortfolioManager
    {
      get { return portfolioManager; }
    }
    public string ATOPT
    {
      get { return atopt; }
    }
    public string StrategyDetailsState 
    {
      get { return strategy_details; }
    }

    /// <summary>
    /// Returns the version that GetObjectData writes; the info argument is not read.
    /// </summary>
    public static int GetVersion(SerializationInfo info)
    {
      return version;
    }

    public WorkspaceData(){}

    public WorkspaceData(byte[] _gui, byte[] _portfolioManager, string _atopt, string strategyDetails)
    {
      gui = _gui;
      portfolioManager = _portfolioManager;
      atopt = _atopt;
      strategy_details = strategyDetails;
    }

    protected WorkspaceData(SerializationInfo info, StreamingContext context)
    {
      try
      {
        // Streams without a version entry throw SerializationException here and take the catch
        // path.
        int version = info.GetInt32("version");
        WorkspaceData_V2(info, context);
        // Example: a version 3 stream sets atopt but leaves strategy_details null.
        if (version>2)
        {
          atopt = (string)info.GetValue("atopt", typeof(string));
        }
        if (version > 3)
        {
          strategy_details = (string)info.GetValue("strategy_details", typeof(string));
        }
      }
      catch(SerializationException)
      {
        // Earliest format: only the portfolio-manager blob is read.
        WorkspaceData_V1(info,context);
      }

    }

    protected void WorkspaceData_V2(SerializationInfo info, StreamingContext context)
    {
      gui = (byte[])info.GetValue("gui", typeof(byte[]));
      WorkspaceData_V1(info, context);
    }

    protected void WorkspaceData_V1(SerializationInfo info, StreamingContext context)
    {
      portfolioManager = (byte[])info.GetValue("portfolioManager", typeof(byte[]));
    }
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("version", version);
      info.AddValue("gui", Gui);
      info.AddValue("portfolioManager", PortfolioManager);
      info.AddValue("atopt", atopt);
      info.AddValue("strategy_details", strategy_details); 
    }

  }


}
