using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using DormeMex.Strings;
using PMAdapterInterface.environment;
using PMAdapterInterface.portfolio;

namespace DormeMex
{
    /// <summary>
    /// The open portfolio: the engine's portfolio manager and the window states stored beside it
    /// in a .pws file (WorkspaceData). A new workspace has no file until it is saved.
    /// </summary>
    public class Workspace : IWorkspace, IDisposable
    {
        private readonly IEnvironment environment;
        private readonly MainForm mainForm;
        private readonly RecentWorkspaces recentList = new RecentWorkspaces();
        private IPortfolioManager portfolioManager;
        private string path;
        private string name;

        public Workspace(IEnvironment _environment, MainForm _mainForm)
        {
            environment = _environment;
            mainForm = _mainForm;
            portfolioManager = mainForm.PortfolioManagerSite.CreatePortfolioManager(environment);
            name = ResourceStr.Untitled;
        }

        public Workspace(IEnvironment _environment, MainForm _mainForm, string _path)
        {
            environment = _environment;
            mainForm = _mainForm;
            Load(_path);
        }

        /// <summary>
        /// The file name without its extension; a change is announced as WorkspaceName.
        /// </summary>
        public string Name
        {
            get { return name; }
            private set
            {
                name = value;
                environment.ChangesNotifier.Notify(ChangesCategory.WorkspaceName, name);
            }
        }

        public IPortfolioManager PortfolioManager { get { return portfolioManager; } }

        public byte[] TreeNodesStates { get; private set; }

        public string ATOPTState { get; private set; }

        public string StrategyDetailsState { get; private set; }

        public RecentWorkspaces RecentList { get { return recentList; } }

        /// <summary>
        /// A workspace that has no file yet is saved through the Save As dialog.
        /// </summary>
        public bool Save()
        {
            return path == null ? SaveAs() : Write(path);
        }

        public bool SaveAs()
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = ResourceStr.SaveWSPDialogFilter;
                dialog.FileName = name;
                if (dialog.ShowDialog(mainForm) != DialogResult.OK || !Write(dialog.FileName))
                    return false;
                path = dialog.FileName;
                Name = Path.GetFileNameWithoutExtension(path);
                recentList.Add(path);
                return true;
            }
        }

        /// <summary>
        /// Reads a .pws back; a missing or unreadable file throws.
        /// </summary>
        public void Load(string _path)
        {
            WorkspaceData data;
            using (FileStream stream = File.OpenRead(_path))
                data = (WorkspaceData)new BinaryFormatter().Deserialize(stream);
            portfolioManager = mainForm.PortfolioManagerSite.LoadPortfolioManager(environment, data.PortfolioManager);
            TreeNodesStates = data.Gui;
            ATOPTState = data.ATOPT;
            StrategyDetailsState = data.StrategyDetailsState;
            path = _path;
            Name = Path.GetFileNameWithoutExtension(path);
            recentList.Add(path);
        }

        private bool Write(string _path)
        {
            try
            {
                // The data range window keeps its edits until a run or a save asks for them.
                mainForm.DataRangeWindow.SaveData();
                using (FileStream stream = File.Create(_path))
                    new BinaryFormatter().Serialize(stream, mainForm.MakeWSPData());
                return true;
            }
            catch (Exception e)
            {
                ProductPathInfo.ProductPathInfo.MessageBox(ResourceStr.ErrorWriteWorkspaceFile + System.Environment.NewLine + e.Message);
                return false;
            }
        }

        public void Dispose()
        {
            (portfolioManager as IDisposable)?.Dispose();
            portfolioManager = null;
        }
    }

    /// <summary>
    /// The ten workspaces opened or saved last, newest first, kept in the registry between runs.
    /// </summary>
    public class RecentWorkspaces
    {
        private const string KeyPath = @"Software\AlviZo\RecentPortfolios";
        private const int MaxCount = 10;

        /// <summary>
        /// Name shown in the menu → file path. Two files of the same name show their paths.
        /// </summary>
        public Dictionary<string, string> RecentPortfolios
        {
            get
            {
                var result = new Dictionary<string, string>();
                foreach (string file in Read())
                {
                    string shown = Path.GetFileNameWithoutExtension(file);
                    result[result.ContainsKey(shown) ? file : shown] = file;
                }
                return result;
            }
        }

        public void Add(string path)
        {
            string full = Path.GetFullPath(path);
            List<string> files = Read();
            files.Remove(full);
            files.Insert(0, full);
            Write(files);
        }

        /// <summary>
        /// A workspace file that is gone leaves the list.
        /// </summary>
        public void OnWspNotExist(string path)
        {
            List<string> files = Read();
            files.Remove(path);
            Write(files);
        }

        private static List<string> Read()
        {
            var files = new List<string>();
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                for (int i = 0; key != null && i < MaxCount; i++)
                {
                    string file = key.GetValue(i.ToString()) as string;
                    if (!string.IsNullOrEmpty(file))
                        files.Add(file);
                }
            }
            return files;
        }

        private static void Write(List<string> files)
        {
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                for (int i = 0; i < MaxCount; i++)
                {
                    if (i < files.Count)
                        key.SetValue(i.ToString(), files[i]);
                    else
                        key.DeleteValue(i.ToString(), false);
                }
            }
        }
    }
}
