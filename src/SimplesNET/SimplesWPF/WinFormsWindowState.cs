/*
 * The constructor hooks the form's Load and FormClosed events, so the instance lives on through
 * those handlers and needs no further calls; AppendState is the only way to create one. Restore
 * applies what it finds, limited by the three flags. Store writes all five values on every close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SimplesNET.SimplesWPF
{
	/// <summary>
	/// Keeps a form's bounds and window state in the registry (HKCU\Software\product\name) between
	/// runs: restored when the form loads, stored when it closes. With nothing stored yet,
	/// OnSetDefaultSettings is raised instead.
	/// </summary>
	public class WinFormsWindowState
	{
		/// <summary>
		/// Raised only from Restore during the form's Load, so handlers must be attached before the
		/// form is shown.
		/// </summary>
		public event SetDefaultSettings OnSetDefaultSettings;

		private readonly Form form;
		private readonly string keyPath;
		private readonly bool restoreLocation;
		private readonly bool restoreSize;
		private readonly bool restoreMinimized;

		private WinFormsWindowState(Form form, string keyPath, bool restoreLocation, bool restoreSize, bool restoreMinimized)
		{
			this.form = form;
			this.keyPath = keyPath;
			this.restoreLocation = restoreLocation;
			this.restoreSize = restoreSize;
			this.restoreMinimized = restoreMinimized;
			form.Load += (s, e) => Restore();
			form.FormClosed += (s, e) => Store();
		}

		public static WinFormsWindowState AppendState(Form form, string product, string name, bool restoreLocation, bool restoreSize, bool restoreMinimized)
		{
			// With product A and name B, the key is Software\A\B under the current user.
			return new WinFormsWindowState(form, string.Format(@"Software\{0}\{1}", product, name), restoreLocation, restoreSize, restoreMinimized);
		}

		/// <summary>
		/// Lets every message through to the form.
		/// </summary>
		public bool PreFilterMessage(ref Message m)
		{
			return false;
		}

		private void Restore()
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
			{
				// State alone decides whether anything was stored; the four bounds values fall
				// back to the form's current ones when they are absent.
				if (key == null || key.GetValue("State") == null)
				{
					OnSetDefaultSettings?.Invoke();
					return;
				}
				Rectangle bounds = new Rectangle((int)key.GetValue("Left", form.Left), (int)key.GetValue("Top", form.Top),
					(int)key.GetValue("Width", form.Width), (int)key.GetValue("Height", form.Height));
				if (restoreLocation)
				{
					// Without Manual, the form's start position would override the restored
					// Location when the form is shown.
					form.StartPosition = FormStartPosition.Manual;
					form.Location = bounds.Location;
				}
				if (restoreSize)
					form.Size = bounds.Size;
				FormWindowState state = (FormWindowState)(int)key.GetValue("State");
				// A stored Minimized becomes Normal unless restoreMinimized is set; Maximized is
				// kept as stored.
				form.WindowState = state == FormWindowState.Minimized && !restoreMinimized ? FormWindowState.Normal : state;
			}
		}

		private void Store()
		{
			// Outside the Normal state, Bounds is the maximized or minimized rectangle, so
			// RestoreBounds is used to keep the normal size and place for the next run.
			Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
			{
				key.SetValue("Left", bounds.Left);
				key.SetValue("Top", bounds.Top);
				key.SetValue("Width", bounds.Width);
				key.SetValue("Height", bounds.Height);
				key.SetValue("State", (int)form.WindowState);
			}
		}
	}
}
