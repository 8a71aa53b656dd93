/*
 * Per-group view-model settings that hold only an expanded/collapsed flag, stored as a registry
 * DWORD under a key built from the group name. The flag is read on construction and written only
 * by ApplyAndSave. The default, apply and revert overrides do nothing.
 */
using System;
using System.Linq.Expressions;
using SimplesNet;

namespace DormeMex.ViewModel
{
	public class GroupUISettings : BaseGroupUISettings
	{
		bool _isExpanded = true;
		string _name;


		public override bool IsExpanded { get { return _isExpanded; }
			set
			{
				_isExpanded = value;
				// Raises a change notification on every assignment, including when the value is
				// unchanged.
				OnPropertyChanged(() => IsExpanded);
			}
		}
		public override string Name
		{
			get { return _name; }
		}

		public GroupUISettings(string name)
		{
			_name = name;
			InitToRegistry(false, false);
		}

		public override void InitToDefault(Boolean isOnFireChange, Boolean isAll)
		{
		}

		/// <summary>
		/// Builds the key from the name with spaces removed, so the name "My Group" reads
		/// "Expand_MyGroup". The flag is updated only when the read reports success, otherwise the
		/// current value is kept. Any value above zero means expanded.
		/// </summary>
		public override void InitToRegistry(Boolean isOnFireChange, Boolean isAll)
		{
			IsOnFireChange = isOnFireChange;
			int iIsExpanded = 1;
			if(RegHelpers.ReadRegistryDWORD(AppearanceVM.RegistryPath, String.Format("Expand_{0}",Name.Replace(" ","")), ref iIsExpanded, iIsExpanded))
			{
				IsExpanded = iIsExpanded > 0;
			}
			// When called without change notification, a single OnPropertyChangedEmpty call is
			// made after the load, with IsOnFireChange set to true first.
			if (!IsOnFireChange)
			{
				IsOnFireChange = true;
				OnPropertyChangedEmpty();
			}
		}

		public override void Apply(Boolean isAll)
		{
		}
		public override void ApplyAndSave(Boolean isAll)
		{
			// Writes 1 or 0 under the same key that InitToRegistry reads.
			RegHelpers.SaveRegistryDWORD(AppearanceVM.RegistryPath, String.Format("Expand_{0}",Name.Replace(" ","")), IsExpanded ? 1 : 0);
		}

		public override void Revert(Boolean isOnFireChange, Boolean isAll)
		{
		}
	}
}
