/*
 * Dockable window hosting a multi-select drag-and-drop tree whose rows show a checkbox, an icon
 * and editable text, bound to the node properties IsChecked, Icon and Text. The constructor builds
 * the controls and hides the checkbox on rows whose PortfolioNode is not checkable. It also adds
 * copy and paste items to the inherited hotkey menu and registers them with hotkeysMenuUpdatable,
 * so their enabled state and clicks follow UICommandID commands. Disposal runs
 * UnbindCommandsToMenus to release that registration before the base class is disposed.
 */
using System;
using System.Drawing;
using System.Threading;

using Aga.Controls.Tree.NodeControls;

using DormeMex.controls;
using DormeMex.Controls;
using DormeMex.Properties;
using DormeMex.windows;
using DormeMex.commands;

namespace DormeMex
{
    public class TreeWindow : DockContentSpec, IDisposable
    {
        private System.ComponentModel.IContainer components = null;
        private DormeMex.Controls.TreeViewDragDrop treeView1;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private DormeMex.Controls.PortfolioNodeTextBox nodeTextBox1;
        private NodeIcon nodeIcon1;
        private NodeCheckBox nodeCheckBox1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Also reached through base.Dispose() from the public Dispose below, so
            // UnbindCommandsToMenus can run twice in one disposal.
            if (disposing)
                UnbindCommandsToMenus();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeWindow));
            this.treeView1 = new DormeMex.Controls.TreeViewDragDrop();
            this.nodeTextBox1 = new DormeMex.Controls.PortfolioNodeTextBox(this.treeView1);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nodeIcon1 = new NodeIcon();
            this.nodeCheckBox1 = new NodeCheckBox();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.AllowDrop = true;
            this.treeView1.BackColor = System.Drawing.SystemColors.Window;
            this.treeView1.DefaultToolTipProvider = null;
            resources.ApplyResources(this.treeView1, "treeView1");
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.DragDropMarkColor = System.Drawing.Color.Black;
            this.treeView1.LineColor = System.Drawing.SystemColors.ControlDark;
            this.treeView1.Model = null;
            this.treeView1.Name = "treeView1";
            this.treeView1.NodeControls.Add(this.nodeCheckBox1);
            this.treeView1.NodeControls.Add(this.nodeIcon1);
            this.treeView1.NodeControls.Add(this.nodeTextBox1);
            this.treeView1.SelectedNode = null;
            this.treeView1.SelectionMode = Aga.Controls.Tree.TreeSelectionMode.Multi;
            // 
            // nodeIcon1
            // 
            this.nodeIcon1.DataPropertyName = "Icon";
            this.nodeIcon1.LeftMargin = 1;
            this.nodeIcon1.ParentColumn = null;
            // 
            // nodeTextBox1
            // 
            this.nodeTextBox1.DataPropertyName = "Text";
            this.nodeTextBox1.IncrementalSearchEnabled = true;
            this.nodeTextBox1.LeftMargin = 3;
            this.nodeTextBox1.ParentColumn = null;
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(this.pasteToolStripMenuItem, "pasteToolStripMenuItem");
            // 
            // nodeCheckBox1
            // 
            this.nodeCheckBox1.DataPropertyName = "IsChecked";
            this.nodeCheckBox1.LeftMargin = 0;
            this.nodeCheckBox1.ParentColumn = null;
            // 
            // TreeWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView1);
            this.Name = "TreeWindow";
            this.Controls.SetChildIndex(this.treeView1, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public TreeWindow(MainForm _mainForm)
        {
            Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
            // InitializeComponent must run first, because the event hookup and menu binding below
            // use the fields it creates.
            InitializeComponent();
            this.nodeCheckBox1.IsVisibleValueNeeded += new System.EventHandler<NodeControlValueEventArgs>(this.nodeCheckBox1_IsVisibleValueNeeded);

            BindCommandsToMenus(_mainForm);

            // GetHicon turns the bitmap into a native icon handle, which Icon.FromHandle wraps.
            this.Icon = Icon.FromHandle(ResourceImagesManager.symbollist.GetHicon());
        }

        private void nodeCheckBox1_IsVisibleValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            // Defaults to hidden, so a row with no PortfolioNode in its Tag shows no checkbox.
            e.Value = false;
            views.PortfolioNode node = (views.PortfolioNode)e.Node.Tag;
            if (node == null)
                return;

            e.Value = node.IsCheckable;
        }

        public TreeViewDragDrop Tree { get { return treeView1; } }

        public PortfolioNodeTextBox NodeTextBox { get { return nodeTextBox1; } }

        private void BindCommandsToMenus(MainForm _mainForm)
        {

            hotkeysMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.copyToolStripMenuItem,
                this.pasteToolStripMenuItem
            });

        	InitGlobalHotKeys(_mainForm);

            // Copy is a plain item whose enabled state follows the command and the EOD mode mask.
            // Paste is conditional, so a click runs the command only if it is enabled at that
            // moment.
            this.hotkeysMenuUpdatable.RegisterItem(this.copyToolStripMenuItem, UICommandID.CopyByHotkey);
            this.hotkeysMenuUpdatable.RegisterConditionalCommandItem(this.pasteToolStripMenuItem, UICommandID.PasteByHotkey);
        }
        
        private void UnbindCommandsToMenus()
        {
            MainForm.ResetObject(ref hotkeysMenuUpdatable);
        }

        /// <summary>
        /// Hides the inherited Dispose(); it releases the hotkey registration and the tree before
        /// calling base.Dispose().
        /// </summary>
        public void Dispose()
        {
            UnbindCommandsToMenus();
            treeView1.Dispose();
            // ReSharper disable once RedundantBaseQualifier
            base.Dispose();
        }

    }
}
