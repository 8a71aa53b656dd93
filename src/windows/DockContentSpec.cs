/*
 * A base dockable window that carries a hidden menu strip whose four items hold the portfolio
 * shortcut keys. The constructor builds the strip and makes closing hide the window. Derived
 * windows call InitGlobalHotKeys with the main form to register each item with a MenuUpdatable
 * under its command ID; until then the items have shortcuts but no registered commands. OnError
 * brings the window into view, focuses the offending control and throws VerifyingException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DormeMex.commands;
using DormeMex.Common;
using DormeMex.views;
using WeifenLuo.WinFormsUI.Docking;

namespace DormeMex.windows
{
	public class DockContentSpec : DockContent
	{
		/// <summary>
		/// Created only by InitGlobalHotKeys, so it is null before that call.
		/// </summary>
		protected MenuUpdatable hotkeysMenuUpdatable;
		protected MenuStrip menuStrip;
		protected ToolStripMenuItem hotkeysMenu;
		protected ToolStripMenuItem newToolStripMenuItem;
		protected ToolStripMenuItem loadPorToolStripMenuItem;
		protected ToolStripMenuItem savePortfolioToolStripMenuItem;
		protected ToolStripMenuItem savePortfolioAsToolStripMenuItem;
		private void InitHotKeyMenu() {
			this.menuStrip = new MenuStrip();
			this.hotkeysMenu = new ToolStripMenuItem();
			this.newToolStripMenuItem = new ToolStripMenuItem();
			this.loadPorToolStripMenuItem = new ToolStripMenuItem();
			this.savePortfolioToolStripMenuItem = new ToolStripMenuItem();
			this.savePortfolioAsToolStripMenuItem = new ToolStripMenuItem();
			
			this.menuStrip.SuspendLayout();
			this.menuStrip.Items.AddRange(new ToolStripItem[] { this.hotkeysMenu});
			this.menuStrip.Location = new Point(0, 0);
			this.menuStrip.Name = "menuStrip";
			this.menuStrip.Size = new Size(860, 24);
			this.menuStrip.Text = "menuStrip";
			// The strip and its top item are both invisible and take no room, so the items can be
			// reached only through their ShortcutKeys.
			this.menuStrip.Visible = false;

			this.hotkeysMenu.DropDownItems.AddRange(new ToolStripItem[] {
            this.newToolStripMenuItem, this.loadPorToolStripMenuItem, this.savePortfolioToolStripMenuItem, this.savePortfolioAsToolStripMenuItem});
			this.hotkeysMenu.Name = "hotkeysMenu";
			this.hotkeysMenu.Size = new Size(25, 20);
			this.hotkeysMenu.Text = "hotkeysMenu";
			this.hotkeysMenu.Visible = false;

			this.newToolStripMenuItem.Name = "newToolStripMenuItem";
			this.newToolStripMenuItem.ShortcutKeys = Keys.N | Keys.Control;
			this.newToolStripMenuItem.Size = new Size(247, 22);
			this.newToolStripMenuItem.Text = "New Portfolio";
			
			this.loadPorToolStripMenuItem.Name = "loadPorToolStripMenuItem";
			this.loadPorToolStripMenuItem.ShortcutKeys = Keys.O | Keys.Control;
			this.loadPorToolStripMenuItem.Size = new Size(247, 22);
			this.loadPorToolStripMenuItem.Text = "Load Portfolio...";
			
			this.savePortfolioToolStripMenuItem.Name = "savePortfolioToolStripMenuItem";
			this.savePortfolioToolStripMenuItem.ShortcutKeys = Keys.S | Keys.Control;
			this.savePortfolioToolStripMenuItem.Size = new Size(247, 22);
			this.savePortfolioToolStripMenuItem.Text = "Save Portfolio";
			
			this.savePortfolioAsToolStripMenuItem.Name = "savePortfolioAsToolStripMenuItem";
			// Save As is Ctrl+Shift+S and differs from Save (Ctrl+S) only by Shift.
			this.savePortfolioAsToolStripMenuItem.ShortcutKeys = Keys.S| Keys.Shift | Keys.Control;
			this.savePortfolioAsToolStripMenuItem.Size = new Size(247, 22);
			this.savePortfolioAsToolStripMenuItem.Text = "Save Portfolio As...";

			// Adding the strip to Controls makes it part of this window. ResumeLayout(false)
			// followed by PerformLayout lays it out once.
			this.Controls.Add(this.menuStrip);
			this.menuStrip.ResumeLayout(false);
			this.menuStrip.PerformLayout();
		}

		public DockContentSpec() {
			this.InitHotKeyMenu();
			// Closing hides the window instead of disposing it, so the same instance can be shown
			// again later.
			this.HideOnClose = true;
		}

		protected void InitGlobalHotKeys(MainForm _mainForm){
			// Needs _mainForm.Environment and MainController.Commands to be ready at call time.
			// Each item is paired with its matching command, for example Ctrl+N with NewPortfolio
			// and Ctrl+O with LoadPortfolio.
			hotkeysMenuUpdatable = new MenuUpdatable(_mainForm.Environment, _mainForm.MainController.Commands, menuStrip);
			hotkeysMenuUpdatable.RegisterItem(newToolStripMenuItem, UICommandID.NewPortfolio);
			hotkeysMenuUpdatable.RegisterItem(savePortfolioToolStripMenuItem, UICommandID.SavePortfolio);
			hotkeysMenuUpdatable.RegisterItem(savePortfolioAsToolStripMenuItem, UICommandID.SavePortfolioAs);
			hotkeysMenuUpdatable.RegisterItem(loadPorToolStripMenuItem, UICommandID.LoadPortfolio);
		}

		// Used for easy set breakpoint
		protected void OnError(string text, Control _control){
			// fix bag of not showing closed tool window
			Show();
			// Focus only succeeds on a visible control, which is why the window is shown first.
			_control.Focus();
			// This throws on every call, so code after an OnError call never runs.
			throw new VerifyingException(text);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent(){
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockContentSpec));
			this.SuspendLayout();
			// 
			// Toolwindow
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "DockContentSpec";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
