/*
 * Provides a dock window that hosts a StrategyDetailsControl filling its client area and forwards
 * two persisted state strings to that control. On Load it copies the owner's
 * Wsp.StrategyDetailsState into the control when that string is not empty. Dispose disposes the
 * control explicitly before the designer container.
 */
using WeifenLuo.WinFormsUI.Docking;
using System.ComponentModel;
using System.Drawing;

namespace DormeMex.windows
{
    public class StrategyDetails : DockContentSpec
    {
        private readonly MainForm m_owner;

        private Controls.StrategyDetailsControl m_tm;

        public StrategyDetails()
            : this(null)
        {
        }

        public StrategyDetails(MainForm _mf)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
            InitializeComponent();

            m_owner = _mf;
        }

        /// <summary>
        /// Both properties pass straight through to the hosted control, which exists once the
        /// constructor has run InitializeComponent.
        /// </summary>
        public string LayoutPersistData { get { return m_tm.LayoutPersistData; } set { m_tm.LayoutPersistData = value; } }

        public string WspPersistData { get { return m_tm.WspPersistData; } set { m_tm.WspPersistData = value; } }

        private void StrategyDetails_Load(object sender, System.EventArgs e)
        {
            // Reads the owner, so the form must have been built with a MainForm before it loads. A
            // null or empty saved state leaves the control as it was.
            string wsp = m_owner.Wsp.StrategyDetailsState;
            if (!string.IsNullOrEmpty(wsp))
            {
                WspPersistData = wsp;
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The hosted control is disposed here directly, in addition to the designer
                // container below.
                m_tm.Dispose();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_tm = new DormeMex.Controls.StrategyDetailsControl();
            this.SuspendLayout();
            // 
            // m_tm
            // 
            this.m_tm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tm.Location = new System.Drawing.Point(0, 0);
            this.m_tm.Name = "m_tm";
            this.m_tm.Size = new System.Drawing.Size(880, 356);
            this.m_tm.TabIndex = 0;
            // 
            // StrategyDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(880, 356);
            this.Controls.Add(this.m_tm);
            this.Name = "StrategyDetails";
            this.TabText = "Strategy Details";
            this.Text = "Strategy Details";
            this.Load += new System.EventHandler(this.StrategyDetails_Load);
            this.Controls.SetChildIndex(this.m_tm, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
