/*
 * Builds the appearance settings for the OPT logs grid. The base class receives the
 * logs-appearance title and the OPTLogs_Grid registry from the global settings instance. The
 * constructor then lists three rows, Information, Warning and Error, and pairs each ResourceStr
 * caption with the Settings entry stored under the same key.
 */
using System.Collections.ObjectModel;
using DormeMex.Strings;

namespace DormeMex.ViewModel
{
    public class OPTLogsUISettingsVM : BaseGridUISettings
    {
        /// <summary>
        /// Конструктор. Указываются заголовки, которые будут отображаться в настройках UI.
        /// Создаются ВСЕ ColumnUISettings хардкодом
        /// </summary>
        public OPTLogsUISettingsVM()
            : base(ResourceStr.LogsAppearance, PowerLanguage.TradeManager.GlobalSettings.Instance.OPTLogs_Grid)
        {
            // Settings is not declared in this class, and it is first read here, after base(...)
            // has run with the registry, so these keys are looked up in that registry.
            ColumnsUI = new ObservableCollection<ColumnUISettings>
                            {
                                new ColumnUISettings(ResourceStr.Information, Settings["Information"]),
                                new ColumnUISettings(ResourceStr.Warning, Settings["Warning"]),
                                new ColumnUISettings(ResourceStr.Error, Settings["Error"])
                            };
        }

        public override ObservableCollection<ColumnUISettings> ColumnsUI { get; protected set; }
    }
}
