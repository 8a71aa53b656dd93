// Stand-in for the SimplesNet helpers library: a grid's appearance settings (fonts, colours per column key) kept in HKEY_CURRENT_USER.
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Microsoft.Win32;

namespace SimplesNet.GridUISettings
{
    /// <summary>
    /// Holds the edited values and the applied ones. Edits change the edited values; Apply makes
    /// them the applied ones, Revert goes back to those, ApplyAndSave also writes them to the
    /// registry. isAll false limits an operation to the fonts; true includes the column colours.
    /// </summary>
    public class GridSettingsRegistry : Notify
    {
        readonly string registryPath;
        readonly Dictionary<string, object> defaults = new Dictionary<string, object>();
        readonly Dictionary<string, object> edited, applied;
        readonly Dictionary<string, ColumnSettings> columns = new Dictionary<string, ColumnSettings>();

        /// <summary>registryPath is a key under HKCU; columnKeys are the keys the indexer accepts.</summary>
        public GridSettingsRegistry(string registryPath, params string[] columnKeys)
        {
            this.registryPath = registryPath;
            string font = SystemFonts.DefaultFont.Name;
            defaults[nameof(FontNameHeader)] = font;
            defaults[nameof(FontNameData)] = font;
            defaults[nameof(FontBoldHeader)] = 1;
            defaults[nameof(FontBoldData)] = 0;
            defaults[nameof(FontSizeHeader)] = 9;
            defaults[nameof(FontSizeData)] = 9;
            foreach (string key in columnKeys)
            {
                columns[key] = new ColumnSettings(this, key);
                defaults[key + "." + nameof(ColumnSettings.ForeColor)] = Color.Black.ToArgb();
                defaults[key + "." + nameof(ColumnSettings.BackColor)] = Color.White.ToArgb();
            }
            edited = new Dictionary<string, object>(defaults);
            applied = new Dictionary<string, object>(defaults);
            InitToRegistry(false, true);
        }

        /// <summary>The settings of one column key; an unknown key throws KeyNotFoundException.</summary>
        public ColumnSettings this[string key] => columns[key];

        public IEnumerable<ColumnSettings> Columns => columns.Values;

        public string FontNameHeader { get => (string)edited[nameof(FontNameHeader)]; set => Set(nameof(FontNameHeader), value); }
        public string FontNameData { get => (string)edited[nameof(FontNameData)]; set => Set(nameof(FontNameData), value); }
        public bool FontBoldHeader { get => (int)edited[nameof(FontBoldHeader)] != 0; set => Set(nameof(FontBoldHeader), value ? 1 : 0); }
        public bool FontBoldData { get => (int)edited[nameof(FontBoldData)] != 0; set => Set(nameof(FontBoldData), value ? 1 : 0); }
        public int FontSizeHeader { get => (int)edited[nameof(FontSizeHeader)]; set => Set(nameof(FontSizeHeader), value); }
        public int FontSizeData { get => (int)edited[nameof(FontSizeData)]; set => Set(nameof(FontSizeData), value); }

        public void InitToDefault(bool isOnFireChange, bool isAll)
        {
            Load(defaults, isOnFireChange, isAll);
        }

        /// <summary>Reads the stored values (defaults where none is stored); they become the applied ones.</summary>
        public void InitToRegistry(bool isOnFireChange, bool isAll)
        {
            var stored = new Dictionary<string, object>();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(registryPath))
            {
                foreach (string name in Names(isAll))
                {
                    object value = key?.GetValue(name);
                    stored[name] = value != null && value.GetType() == defaults[name].GetType() ? value : defaults[name];
                }
            }
            Load(stored, isOnFireChange, isAll);
            Apply(isAll);
        }

        public void Apply(bool isAll)
        {
            foreach (string name in Names(isAll))
                applied[name] = edited[name];
        }

        public void ApplyAndSave(bool isAll)
        {
            Apply(isAll);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(registryPath))
            {
                foreach (string name in Names(isAll))
                    key.SetValue(name, applied[name]);
            }
        }

        public void Revert(bool isOnFireChange, bool isAll)
        {
            Load(applied, isOnFireChange, isAll);
        }

        IEnumerable<string> Names(bool isAll)
        {
            return defaults.Keys.Where(name => isAll || !name.Contains('.')).ToList();
        }

        /// <summary>
        /// With isOnFireChange false nothing is raised per value; one change of everything is
        /// raised at the end instead.
        /// </summary>
        void Load(Dictionary<string, object> values, bool isOnFireChange, bool isAll)
        {
            IsOnFireChange = isOnFireChange;
            foreach (string name in Names(isAll))
                Set(name, values[name]);
            if (!isOnFireChange)
            {
                IsOnFireChange = true;
                OnPropertyChangedEmpty();
                foreach (ColumnSettings column in columns.Values)
                    column.Changed(string.Empty);
            }
        }

        internal object Get(string name)
        {
            return edited[name];
        }

        /// <summary>Names of column values are "key.Property"; the column raises their change.</summary>
        internal void Set(string name, object value)
        {
            if (Equals(edited[name], value))
                return;
            edited[name] = value;
            if (!IsOnFireChange)
                return;
            int dot = name.LastIndexOf('.');
            if (dot < 0)
                OnPropertyChanged(name);
            else
                columns[name.Substring(0, dot)].Changed(name.Substring(dot + 1));
        }
    }

    /// <summary>The colours of one column key of a GridSettingsRegistry.</summary>
    public class ColumnSettings : Notify
    {
        readonly GridSettingsRegistry owner;

        internal ColumnSettings(GridSettingsRegistry owner, string key)
        {
            this.owner = owner;
            Key = key;
        }

        public string Key { get; }

        public Color ForeColor { get => Get(nameof(ForeColor)); set => owner.Set(Key + "." + nameof(ForeColor), value.ToArgb()); }
        public Color BackColor { get => Get(nameof(BackColor)); set => owner.Set(Key + "." + nameof(BackColor), value.ToArgb()); }

        internal void Changed(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        Color Get(string property)
        {
            return Color.FromArgb((int)owner.Get(Key + "." + property));
        }
    }
}
