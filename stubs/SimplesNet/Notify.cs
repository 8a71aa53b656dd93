// Stand-in for the SimplesNet helpers library: the property-change base of view models.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace SimplesNet
{
    public class Notify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>While false, no PropertyChanged is raised.</summary>
        public bool IsOnFireChange { get; set; } = true;

        /// <summary>The name of the property the expression reads, e.g. () => Name gives "Name".</summary>
        public static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(GetPropertyName(property));
        }

        /// <summary>An empty name tells listeners that every property may have changed.</summary>
        protected void OnPropertyChangedEmpty()
        {
            OnPropertyChanged(string.Empty);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (IsOnFireChange)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
