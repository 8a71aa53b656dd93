/*
 * A dockable window that hosts a TradeManagerControl and passes the control's layout and workspace
 * persistence strings straight through. Content changes reported by the control are forwarded to
 * the owning MainForm through WspChanged. On Load, the ATOPTState held in the owner's workspace is
 * pushed into the control when it is non-empty.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using DormeMex.Properties;

using PowerLanguage.TradeManager.Binding;
using WeifenLuo.WinFormsUI.Docking;

namespace DormeMex.windows
{
    public class ATOPT : DockContentSpec
    {
        private System.ComponentModel.IContainer components;
        private PowerLanguage.TradeManager.Binding.TradeManagerControl m_tm;

        readonly MainForm m_owner;

        /// <summary>
        /// The hosted control is disposed explicitly, in addition to the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                m_tm.Dispose();
            }
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATOPT));
            this.m_tm = new PowerLanguage.TradeManager.Binding.TradeManagerControl();
            this.SuspendLayout();
            // 
            // m_tm
            // 
            resources.ApplyResources(this.m_tm, "m_tm");
            this.m_tm.Name = "m_tm";
            // 
            // ATOPT
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_tm);
            this.Name = "ATOPT";
            this.Load += new System.EventHandler(this.ATOPT_Load);
            this.Controls.SetChildIndex(this.m_tm, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public ATOPT()
            : this(null)
        {
        }

        public ATOPT(MainForm _mf)
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentUICulture;
            InitializeComponent();

            m_owner = _mf;

            // Calls the owner's WspChanged whenever the control reports a workspace content
            // change.
            m_tm.WSPContentChanged += delegate(object sender, EventArgs eventArgs) 
                                                       {
                                                       	    m_owner.WspChanged();
                                                       };

            // The window icon is made from the tracker tab bitmap's handle.
            this.Icon = Icon.FromHandle(ResourceImagesManager.Tab_Tracker.GetHicon());
        }

        public string LayoutPersistData
        {
            get
            {
                return m_tm.LayoutPersistData;
            }
            set
            {
                m_tm.LayoutPersistData = value;
            }
        }

        public string WspPersistData
        {
            get
            {
                return m_tm.WspPersistData;
            }
            set
            {
                m_tm.WspPersistData = value;
            }
        }
        /// <summary>
        /// Reads the saved state from the owner's workspace, so the window needs an owner by the
        /// time it loads; a null or empty state leaves the control unchanged.
        /// </summary>
        private void ATOPT_Load(object sender, EventArgs e)
        {
            string wspdata = m_owner.Wsp.ATOPTState;
            if(!string.IsNullOrEmpty(wspdata))
            {
                WspPersistData = wspdata;
            }
        }
    }
}
