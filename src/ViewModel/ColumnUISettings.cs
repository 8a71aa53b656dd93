using System.Drawing;
using SimplesNet;
using SimplesNet.GridUISettings;

namespace DormeMex.ViewModel
{
    /// <summary>
    /// A caption and the colours of one column key of a grid's appearance settings.
    /// </summary>
    public class ColumnUISettings : Notify
    {
        readonly ColumnSettings settings;

        public ColumnUISettings(string name, ColumnSettings settings)
        {
            Name = name;
            this.settings = settings;
            settings.PropertyChanged += (s, e) => OnPropertyChanged(e.PropertyName);
        }

        public string Name { get; private set; }

        public Color ForeColor { get { return settings.ForeColor; } set { settings.ForeColor = value; } }

        public Color BackColor { get { return settings.BackColor; } set { settings.BackColor = value; } }
    }
}
