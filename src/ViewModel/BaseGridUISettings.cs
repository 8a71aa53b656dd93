/*
 * View models for appearance settings, arranged as a tree. BaseGroupUISettings keeps the parent
 * and child links and declares the abstract load, default, apply, revert and save operations.
 * BaseGridUISettings implements those operations for one grid by forwarding font and size
 * properties to a GridSettingsRegistry. Property setters write straight into that object, and its
 * PropertyChanged events are relayed back as changes of the matching view-model properties while
 * IsOnFireChange is set. The expanded state is the only value this code reads and saves itself
 * through RegHelpers, under an Expand_ name built from the group name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

using System.Windows.Media;

using SimplesNet;
using SimplesNet.GridUISettings;
using PowerLanguage.TradeManager;

namespace DormeMex.ViewModel
{
    /// <summary>
    /// Every node has at most one Parent, set by AddChild and cleared by RemoveChild. Children
    /// stays null until the first child is added.
    /// </summary>
    public abstract class BaseGroupUISettings : Notify
    {
        public abstract String Name { get; }
        public abstract bool IsExpanded { get; set; }

        public abstract void InitToDefault(bool isOnFireChange, bool isAll);
        public abstract void InitToRegistry(bool isOnFireChange, bool isAll);
        public abstract void Apply(bool isAll);
        public abstract void Revert(bool isOnFireChange, bool isAll);
        public abstract void ApplyAndSave(bool isAll);


        protected BaseGroupUISettings()
        {
            
        }

        private BaseGroupUISettings _parent;
        public BaseGroupUISettings Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
            }
        }

        public ObservableCollection<BaseGroupUISettings> Children { get; private set; }
        /// <summary>
        /// A null child is ignored. A child that already belongs to another parent causes an
        /// exception, so it must be detached with RemoveChild first.
        /// </summary>
        public virtual void AddChild(BaseGroupUISettings rData, bool toEnd = true)
        {
            if (rData == null)
            {
                return;
            }
            if (rData.Parent != null && rData.Parent != this)
            {
                throw new Exception("Record Item have parent");
            }
            rData.Parent = this;
            if (Children == null)
            {
                Children = new ObservableCollection<BaseGroupUISettings>();
            }
            if (toEnd)
            {
                Children.Add(rData);
            }
            else
            {
                // Inserting at index 0 reverses the order across repeated calls: AddChildren of A,
                // B, C with toEnd false leaves C, B, A.
                Children.Insert(0, rData);
            }
        }
        public void AddChildren(IEnumerable<BaseGroupUISettings> listRData, bool toEnd = true)
        {
            if (listRData == null)
            {
                return;
            }

            foreach (BaseGroupUISettings rd in listRData)
            {

                AddChild(rd, toEnd);

            }
        }

        /// <summary>
        /// Flattens each root with the overload below and concatenates the results; a null or empty
        /// input gives an empty list.
        /// </summary>
        public static IEnumerable<BaseGroupUISettings> GetFlatList(IEnumerable<BaseGroupUISettings> listRData)
        {
            List<BaseGroupUISettings> listToRet = new List<BaseGroupUISettings>();

            if (listRData != null && listRData.Any())
            {
                foreach (BaseGroupUISettings rd in listRData)
                {
                    listToRet.AddRange(GetFlatList(rd));
                }
            }

            return listToRet;
        }
        /// <summary>
        /// Pre-order walk that lists the node first, then each child's subtree in Children order.
        /// For example, R with children A (which has A1) and B gives R, A, A1, B. A null node gives
        /// an empty list, and each call builds a new list.
        /// </summary>
        public static IEnumerable<BaseGroupUISettings> GetFlatList(BaseGroupUISettings rData)
        {
            List<BaseGroupUISettings> listToRet = new List<BaseGroupUISettings>();
            if (rData != null)
            {
                listToRet.Add(rData);
                if (rData.Children != null && rData.Children.Any())
                {
                    foreach (BaseGroupUISettings rd in rData.Children)
                    {
                        listToRet.AddRange(GetFlatList(rd));
                    }
                }
            }

            return listToRet;
        }
        /// <summary>
        /// Returns false and changes nothing unless rData is a direct child of this node.
        /// </summary>
        public virtual bool RemoveChild(BaseGroupUISettings rData)
        {
            if (rData == null || Children == null || Children.Contains(rData) == false)
            {
                return false;
            }

            Children.Remove(rData);
            rData.Parent = null;

            if (rData.Children != null)
            {
                // ToList takes a snapshot because the recursive RemoveChild removes from
                // rData.Children while it is being walked, which would otherwise throw. The
                // removed subtree ends with every Parent null and every Children collection empty.
                foreach (BaseGroupUISettings rd in rData.Children.ToList())
                {
                    rData.RemoveChild(rd);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// The font and size properties and the forwarding operations read Settings directly, so they
    /// need a non-null registry; a null one only skips the event subscription.
    /// </summary>
    public abstract class BaseGridUISettings : BaseGroupUISettings
    {
        private bool _isExpanded = true;

        private String _name = "None";
        public override String Name { get { return _name; } }

        public abstract ObservableCollection<ColumnUISettings> ColumnsUI { get; protected set; }

        protected GridSettingsRegistry Settings { get; private set; }

        public override bool IsExpanded 
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
                OnPropertyChanged(() => IsExpanded);
            }
        }

        /// <summary>
        /// Bounds for font size editors; FontSizeHeader and FontSizeData do not check values
        /// against them.
        /// </summary>
        private int _minimumFontSize = 1;
        public int MinimumFontSize { get { return _minimumFontSize; } }

        private int _maximumFontSize = 20;
        public int MaximumFontSize { get { return _maximumFontSize; } }

        public FontFamily SelectedFontFalmilyHeader
        {
            get
            {
                // Matches the stored name as a substring of any family name, so a stored "Arial"
                // also matches a family named "Arial Narrow". The first match in system
                // enumeration order wins, and the result is null when nothing matches.
                return Fonts.SystemFontFamilies.FirstOrDefault(f => f.FamilyNames.Any(fn => fn.Value.Contains(Settings.FontNameHeader)));
            }
            set
            {
                // Stores only the chosen font's first family name, which the getter later finds
                // again by substring.
                Settings.FontNameHeader = value.FamilyNames.First().Value;
                OnPropertyChanged(() => SelectedFontFalmilyHeader);
            }
        }

        public FontFamily SelectedFontFalmilyData
        {
            get
            {
                return Fonts.SystemFontFamilies.FirstOrDefault(f => f.FamilyNames.Any(fn => fn.Value.Contains(Settings.FontNameData)));
            }
            set
            {
                Settings.FontNameData = value.FamilyNames.First().Value;
                OnPropertyChanged(() => SelectedFontFalmilyData);
            }
        }

        public bool IsBoldHeader
        {
            get
            {
                return Settings.FontBoldHeader;
            }
            set
            {
                Settings.FontBoldHeader = value;
                OnPropertyChanged(() => IsBoldHeader);
            }
        }

        public bool IsBoldData
        {
            get
            {
                return Settings.FontBoldData;
            }
            set
            {
                Settings.FontBoldData = value;
                OnPropertyChanged(() => IsBoldData);
            }
        }

        public int FontSizeHeader
        {
            get
            {
                return Settings.FontSizeHeader;
            }
            set
            {
                Settings.FontSizeHeader = value;
                OnPropertyChanged(() => FontSizeHeader);
            }
        }

        public int FontSizeData
        {
            get
            {
                return Settings.FontSizeData;
            }
            set
            {
                Settings.FontSizeData = value;
                OnPropertyChanged(() => FontSizeData);
            }
        }

        /// <summary>
        /// InitToRegistry is virtual and runs here, before any derived constructor body, so an
        /// override still sees derived fields unset. With isAll false, it only reads the expanded
        /// state and raises a full refresh.
        /// </summary>
        public BaseGridUISettings(string name, GridSettingsRegistry settings)
        {
            _name = name;
            Settings = settings;
            if (Settings != null)
            {
                Settings.PropertyChanged += Settings_PropertyChanged;
            }
            InitToRegistry(false, false);
        }
        protected void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string changeName = e != null && !string.IsNullOrWhiteSpace(e.PropertyName) ? e.PropertyName : null;
            // A null or blank property name means everything changed, so all six properties are
            // re-raised; otherwise only the one whose registry property matches is raised.
            if (IsOnFireChange)
            {
                if (string.IsNullOrWhiteSpace(changeName) || changeName == Notify.GetPropertyName(() => Settings.FontNameHeader))
                {
                    OnPropertyChanged(() => SelectedFontFalmilyHeader);
                }
                if (string.IsNullOrWhiteSpace(changeName) || changeName == Notify.GetPropertyName(() => Settings.FontNameData))
                {
                    OnPropertyChanged(() => SelectedFontFalmilyData);
                }
                if (string.IsNullOrWhiteSpace(changeName) || changeName == Notify.GetPropertyName(() => Settings.FontBoldHeader))
                {
                    OnPropertyChanged(() => IsBoldHeader);
                }
                if (string.IsNullOrWhiteSpace(changeName) || changeName == Notify.GetPropertyName(() => Settings.FontBoldData))
                {
                    OnPropertyChanged(() => IsBoldData);
                }
                if (string.IsNullOrWhiteSpace(changeName) || changeName == Notify.GetPropertyName(() => Settings.FontSizeHeader))
                {
                    OnPropertyChanged(() => FontSizeHeader);
                }
                if (string.IsNullOrWhiteSpace(changeName) || changeName == Notify.GetPropertyName(() => Settings.FontSizeData))
                {
                    OnPropertyChanged(() => FontSizeData);
                }
            }
        }

        public override void InitToDefault(bool isOnFireChange, bool isAll)
        {
            Settings.InitToDefault(isOnFireChange, true);
        }

        public override void InitToRegistry(bool isOnFireChange, bool isAll)
        {
            // A false argument suppresses relayed events while loading; the block at the end
            // switches them back on.
            IsOnFireChange = isOnFireChange;

            int iExpand = 1;

            // For example, Name "My Grid" gives the value name Expand_MyGrid. IsExpanded changes
            // only when ReadRegistryDWORD returns true: a stored 0 collapses the group and any
            // positive value expands it.
            if (RegHelpers.ReadRegistryDWORD(AppearanceVM.RegistryPath, String.Format("Expand_{0}", Name.Replace(" ", "")), ref iExpand, iExpand))
            {
                IsExpanded = iExpand > 0;
            }
            if (isAll)
            {
                Settings.InitToRegistry(isOnFireChange, isAll);
            }
            // After a silent load, events are enabled and one full refresh is raised, so
            // IsOnFireChange is true on return whatever was passed.
            if (!IsOnFireChange)
            {
                IsOnFireChange = true;
                Settings_PropertyChanged(null, null);
                OnPropertyChangedEmpty();
            }
        }

        public override void Apply(bool isAll)
        {
            // isAll is not used by Apply, InitToDefault or Revert here; each always passes true to
            // the registry object.
            Settings.Apply(true);
        }

        public override void ApplyAndSave(bool isAll)
        {
            // The expanded state is written on every call, while the grid settings are saved only
            // when isAll is true.
            RegHelpers.SaveRegistryDWORD(AppearanceVM.RegistryPath, String.Format("Expand_{0}", Name.Replace(" ", "")), IsExpanded ? 1 : 0);
            if (isAll)
            {
                Settings.ApplyAndSave(true);
            }
        }

        public override void Revert(bool isOnFireChange, bool isAll)
        {
            Settings.Revert(isOnFireChange, true);
        }
    }
}
