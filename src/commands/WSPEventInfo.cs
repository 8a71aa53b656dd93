/*
 * Carries one settable flag telling whether the WSP loaded successfully; the parameterless
 * constructor starts it false.
 */
using PMAdapterInterface.commands;
using PMAdapterInterface.environment;
using PMAdapterInterface.locale;
using PortfolioCommon.Properties;

namespace DormeMex.commands
{
	public class WSPEventInfo
	{
		public WSPEventInfo() 
		{
			IsWSPLoaded = false;
		}

		public WSPEventInfo(bool is_loaded_OK)
		{
			IsWSPLoaded = is_loaded_OK;
		}

		public bool IsWSPLoaded { get; set; }
	}

	
}
