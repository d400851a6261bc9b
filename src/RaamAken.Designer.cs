namespace e2_Raamat
{
	partial class RaamAken
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RaamAken));
			this.RibaÜmbris = new System.Windows.Forms.ToolStripContainer();
			this.tekstiboksÜmbris = new e2_Raamat.tekst.TekstiboksÜmbris();
			this.otsingRiba = new e2_Raamat.OtsingRiba();
			this.Menüüriba = new System.Windows.Forms.MenuStrip();
			this.FailMenüü = new System.Windows.Forms.ToolStripMenuItem();
			this.FailAvaÜksus = new System.Windows.Forms.ToolStripMenuItem();
			this.RedigeeriMenüü = new System.Windows.Forms.ToolStripMenuItem();
			this.RedigeeriKopeeriÜksus = new System.Windows.Forms.ToolStripMenuItem();
			this.RedigeeriValiKõikÜksus = new System.Windows.Forms.ToolStripMenuItem();
			this.TööriistaRiba = new System.Windows.Forms.ToolStrip();
			this.AvaNupp = new System.Windows.Forms.ToolStripButton();
			this.RibaEraltaja1 = new System.Windows.Forms.ToolStripSeparator();
			this.KopeeriNupp = new System.Windows.Forms.ToolStripButton();
			this.RibaEraltaja2 = new System.Windows.Forms.ToolStripSeparator();
			this.SuumiLiitboks = new System.Windows.Forms.ToolStripComboBox();
			this.olekuRiba = new e2_Raamat.Olekuriba();
			this.RibaÜmbris.ContentPanel.SuspendLayout();
			this.RibaÜmbris.TopToolStripPanel.SuspendLayout();
			this.RibaÜmbris.SuspendLayout();
			this.Menüüriba.SuspendLayout();
			this.TööriistaRiba.SuspendLayout();
			this.SuspendLayout();
			// 
			// RibaÜmbris
			// 
			this.RibaÜmbris.ContentPanel.Controls.Add(this.tekstiboksÜmbris);
			this.RibaÜmbris.ContentPanel.Controls.Add(this.otsingRiba);
			this.RibaÜmbris.ContentPanel.Size = new System.Drawing.Size(984, 632);
			this.RibaÜmbris.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RibaÜmbris.Location = new System.Drawing.Point(0, 0);
			this.RibaÜmbris.Name = "RibaÜmbris";
			this.RibaÜmbris.Size = new System.Drawing.Size(984, 695);
			this.RibaÜmbris.TabIndex = 1;
			this.RibaÜmbris.Text = "toolStripContainer1";
			this.RibaÜmbris.TopToolStripPanel.Controls.Add(this.Menüüriba);
			this.RibaÜmbris.TopToolStripPanel.Controls.Add(this.TööriistaRiba);
			// 
			// tekstiboksÜmbris
			// 
			this.tekstiboksÜmbris.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tekstiboksÜmbris.Location = new System.Drawing.Point(0, 30);
			this.tekstiboksÜmbris.Name = "tekstiboksÜmbris";
			this.tekstiboksÜmbris.Size = new System.Drawing.Size(984, 602);
			this.tekstiboksÜmbris.TabIndex = 1;
			// 
			// otsingRiba
			// 
			this.otsingRiba.Dock = System.Windows.Forms.DockStyle.Top;
			this.otsingRiba.Location = new System.Drawing.Point(0, 0);
			this.otsingRiba.Name = "otsingRiba";
			this.otsingRiba.Size = new System.Drawing.Size(984, 30);
			this.otsingRiba.TabIndex = 0;
			// 
			// Menüüriba
			// 
			this.Menüüriba.Dock = System.Windows.Forms.DockStyle.None;
			this.Menüüriba.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
			this.Menüüriba.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.FailMenüü,
			this.RedigeeriMenüü});
			this.Menüüriba.Location = new System.Drawing.Point(0, 0);
			this.Menüüriba.Name = "Menüüriba";
			this.Menüüriba.Size = new System.Drawing.Size(984, 24);
			this.Menüüriba.TabIndex = 0;
			this.Menüüriba.Text = "menuStrip1";
			// 
			// FailMenüü
			// 
			this.FailMenüü.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.FailAvaÜksus});
			this.FailMenüü.Name = "FailMenüü";
			this.FailMenüü.Size = new System.Drawing.Size(37, 20);
			this.FailMenüü.Text = "&Fail";
			// 
			// FailAvaÜksus
			// 
			this.FailAvaÜksus.Name = "FailAvaÜksus";
			this.FailAvaÜksus.Size = new System.Drawing.Size(103, 22);
			this.FailAvaÜksus.Text = "&Ava...";
			this.FailAvaÜksus.Click += new System.EventHandler(this.FailAvaÜksus_Click);
			// 
			// RedigeeriMenüü
			// 
			this.RedigeeriMenüü.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.RedigeeriKopeeriÜksus,
			this.RedigeeriValiKõikÜksus});
			this.RedigeeriMenüü.Name = "RedigeeriMenüü";
			this.RedigeeriMenüü.Size = new System.Drawing.Size(68, 20);
			this.RedigeeriMenüü.Text = "&Redigeeri";
			// 
			// RedigeeriKopeeriÜksus
			// 
			this.RedigeeriKopeeriÜksus.Name = "RedigeeriKopeeriÜksus";
			this.RedigeeriKopeeriÜksus.Size = new System.Drawing.Size(117, 22);
			this.RedigeeriKopeeriÜksus.Text = "&Kopeeri";
			this.RedigeeriKopeeriÜksus.Click += new System.EventHandler(this.RedigeeriKopeeriÜksus_Click);
			// 
			// RedigeeriValiKõikÜksus
			// 
			this.RedigeeriValiKõikÜksus.Name = "RedigeeriValiKõikÜksus";
			this.RedigeeriValiKõikÜksus.Size = new System.Drawing.Size(117, 22);
			this.RedigeeriValiKõikÜksus.Text = "&Vali kõik";
			this.RedigeeriValiKõikÜksus.Click += new System.EventHandler(this.RedigeeriValiKõikÜksus_Click);
			// 
			// TööriistaRiba
			// 
			this.TööriistaRiba.Dock = System.Windows.Forms.DockStyle.None;
			this.TööriistaRiba.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.TööriistaRiba.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.AvaNupp,
			this.RibaEraltaja1,
			this.KopeeriNupp,
			this.RibaEraltaja2,
			this.SuumiLiitboks});
			this.TööriistaRiba.Location = new System.Drawing.Point(3, 24);
			this.TööriistaRiba.Name = "TööriistaRiba";
			this.TööriistaRiba.Size = new System.Drawing.Size(173, 39);
			this.TööriistaRiba.TabIndex = 1;
			// 
			// AvaNupp
			// 
			this.AvaNupp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.AvaNupp.Image = e2_Raamat.Properties.Resources.ava32;
			this.AvaNupp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.AvaNupp.Name = "AvaNupp";
			this.AvaNupp.Size = new System.Drawing.Size(36, 36);
			this.AvaNupp.Text = "Ava";
			this.AvaNupp.ToolTipText = "Ava";
			this.AvaNupp.Click += new System.EventHandler(this.AvaNupp_Click);
			// 
			// RibaEraltaja1
			// 
			this.RibaEraltaja1.Name = "RibaEraltaja1";
			this.RibaEraltaja1.Size = new System.Drawing.Size(6, 39);
			// 
			// KopeeriNupp
			// 
			this.KopeeriNupp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.KopeeriNupp.Image = e2_Raamat.Properties.Resources.kopeeri32;
			this.KopeeriNupp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.KopeeriNupp.Name = "KopeeriNupp";
			this.KopeeriNupp.Size = new System.Drawing.Size(36, 36);
			this.KopeeriNupp.Text = "Kopeeri";
			this.KopeeriNupp.ToolTipText = "Kopeeri";
			this.KopeeriNupp.Click += new System.EventHandler(this.KopeeriNupp_Click);
			// 
			// RibaEraltaja2
			// 
			this.RibaEraltaja2.Name = "RibaEraltaja2";
			this.RibaEraltaja2.Size = new System.Drawing.Size(6, 39);
			// 
			// SuumiLiitboks
			// 
			this.SuumiLiitboks.Items.AddRange(new object[] {
			"10%",
			"40%",
			"80%",
			"100%",
			"140%",
			"180%",
			"300%",
			"400%"});
			this.SuumiLiitboks.Name = "SuumiLiitboks";
			this.SuumiLiitboks.Size = new System.Drawing.Size(75, 39);
			this.SuumiLiitboks.ToolTipText = "Suumi";
			this.SuumiLiitboks.SelectedIndexChanged += new System.EventHandler(this.SuumiLiitboks_SelectedIndexChanged);
			this.SuumiLiitboks.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SuumiLiitboks_KeyDown);
			// 
			// olekuRiba
			// 
			this.olekuRiba.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.olekuRiba.Location = new System.Drawing.Point(0, 695);
			this.olekuRiba.Name = "olekuRiba";
			this.olekuRiba.Size = new System.Drawing.Size(984, 26);
			this.olekuRiba.TabIndex = 0;
			// 
			// RaamAken
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(984, 721);
			this.Controls.Add(this.RibaÜmbris);
			this.Controls.Add(this.olekuRiba);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "RaamAken";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "e2-Raamat";
			this.Shown += new System.EventHandler(this.RaamAken_Shown);
			this.RibaÜmbris.ContentPanel.ResumeLayout(false);
			this.RibaÜmbris.TopToolStripPanel.ResumeLayout(false);
			this.RibaÜmbris.TopToolStripPanel.PerformLayout();
			this.RibaÜmbris.ResumeLayout(false);
			this.RibaÜmbris.PerformLayout();
			this.Menüüriba.ResumeLayout(false);
			this.Menüüriba.PerformLayout();
			this.TööriistaRiba.ResumeLayout(false);
			this.TööriistaRiba.PerformLayout();
			this.ResumeLayout(false);
		}

		private Olekuriba olekuRiba;
		private System.Windows.Forms.ToolStripContainer RibaÜmbris;
		private System.Windows.Forms.MenuStrip Menüüriba;
		private System.Windows.Forms.ToolStripMenuItem FailMenüü;
		private System.Windows.Forms.ToolStrip TööriistaRiba;
		private OtsingRiba otsingRiba;
		private e2_Raamat.tekst.TekstiboksÜmbris tekstiboksÜmbris;
		private System.Windows.Forms.ToolStripButton AvaNupp;
		private System.Windows.Forms.ToolStripSeparator RibaEraltaja1;
		private System.Windows.Forms.ToolStripButton KopeeriNupp;
		private System.Windows.Forms.ToolStripSeparator RibaEraltaja2;
		public System.Windows.Forms.ToolStripComboBox SuumiLiitboks;
		private System.Windows.Forms.ToolStripMenuItem FailAvaÜksus;
		private System.Windows.Forms.ToolStripMenuItem RedigeeriMenüü;
		private System.Windows.Forms.ToolStripMenuItem RedigeeriKopeeriÜksus;
		private System.Windows.Forms.ToolStripMenuItem RedigeeriValiKõikÜksus;
	}
}
