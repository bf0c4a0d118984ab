/*
 * Shows a help page, given as a path relative to the program's startup folder, in a window filled
 * by one browser control.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace _1258_Manager
{
	/// <summary>
	/// Shows a help page of the program's folder.
	/// </summary>
	public class HelpBrowser : System.Windows.Forms.Form
	{
		private System.Windows.Forms.WebBrowser webBrowser;

		public HelpBrowser(string helpFile)
		{
			InitializeComponent();
			// Path.Combine returns helpFile unchanged when it is an absolute path, so such a path
			// ignores the startup folder.
			webBrowser.Url = new Uri(Path.Combine(Application.StartupPath, helpFile));
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.webBrowser = new System.Windows.Forms.WebBrowser();
			this.SuspendLayout();
			// 
			// webBrowser
			// 
			this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser.Location = new System.Drawing.Point(0, 0);
			this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser.Name = "webBrowser";
			this.webBrowser.Size = new System.Drawing.Size(600, 500);
			this.webBrowser.TabIndex = 0;
			// 
			// HelpBrowser
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(600, 500);
			this.Controls.Add(this.webBrowser);
			this.Icon = Properties.Resources.AppIco;
			this.Name = "HelpBrowser";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "1258 Manager Help";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
