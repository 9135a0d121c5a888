/*
 * A Windows Forms window that watches a folder with a FileSystemWatcher and reports created,
 * deleted, changed and renamed entries to an on-screen text box, an appended log file, or both.
 * Start Audit checks the path and log settings, builds the watcher with a NotifyFilter made from
 * the checked boxes, opens the log writer and locks the settings groups. Stop Audit and the
 * watcher's Error handler undo those steps in the same way. The fields watcher, writer, watching,
 * LogToFile and DisplayOnScreen are set by the buttons and read by the event handlers. A tray icon
 * and its menu bring back the window, which hides itself when minimized.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace Adaptive.WindowsUtilities
{
	public class scrMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtDirectory;
		private System.Windows.Forms.CheckBox chkIncludeSubDir;
		private System.Windows.Forms.Button btnBrowseDir;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtFileFilter;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox chkAttribute;
		private System.Windows.Forms.CheckBox chkFileName;
		private System.Windows.Forms.CheckBox chkLastWrite;
		private System.Windows.Forms.CheckBox chkSecurity;
		private System.Windows.Forms.TextBox txtAudit;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		/// <summary>
		/// Open only while an audit with logging runs: Start Audit creates it with File.AppendText,
		/// and Stop Audit or OnError closes it and sets it to null.
		/// </summary>
		private System.IO.StreamWriter writer;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.NotifyIcon notifyIcon;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox chkDirectoryName;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuFileExit;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuHelpContent;
		private System.Windows.Forms.MenuItem mnuHelpAbout;
		private System.Windows.Forms.ContextMenu contextMenuNotify;
		private System.Windows.Forms.MenuItem mnuNotifyShow;
		private System.Windows.Forms.MenuItem mnuNotifySeparator;
		private System.Windows.Forms.MenuItem mnuNotifyExit;
		/// <summary>
		/// Null while no audit runs; Start Audit builds a new watcher only when this is null.
		/// </summary>
		private System.IO.FileSystemWatcher watcher;
		private System.Windows.Forms.Button btnBrowseLogFile;
		private System.Windows.Forms.TextBox txtLogFileName;
		private System.Windows.Forms.CheckBox chkSaveToLog;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.Button btnStartAudit;
		private System.Windows.Forms.Button btnStopAudit;
		/// <summary>
		/// True from a successful start until a stop or error; the Closing handler asks for
		/// confirmation only while it is set.
		/// </summary>
		private bool watching = false;
		/// <summary>
		/// Recomputed on each Start Audit press from the Save To Log box and the log name; handlers
		/// write to writer only when it is true.
		/// </summary>
		private bool LogToFile = false;
		/// <summary>
		/// Follows the Display on screen box at any time, even mid-audit, because that box sits in
		/// groupBox2, which is never disabled while watching.
		/// </summary>
		private bool DisplayOnScreen = true;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.CheckBox chkDisplayOnScreen;
		private System.Windows.Forms.GroupBox gbAudit;
		private System.Windows.Forms.GroupBox gbFolder;
		private System.Windows.Forms.GroupBox gbLog;
		public scrMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(scrMain));
			this.label1 = new System.Windows.Forms.Label();
			this.txtDirectory = new System.Windows.Forms.TextBox();
			this.chkIncludeSubDir = new System.Windows.Forms.CheckBox();
			this.btnBrowseDir = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.txtFileFilter = new System.Windows.Forms.TextBox();
			this.gbAudit = new System.Windows.Forms.GroupBox();
			this.chkDirectoryName = new System.Windows.Forms.CheckBox();
			this.chkSecurity = new System.Windows.Forms.CheckBox();
			this.chkLastWrite = new System.Windows.Forms.CheckBox();
			this.chkFileName = new System.Windows.Forms.CheckBox();
			this.chkAttribute = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.chkDisplayOnScreen = new System.Windows.Forms.CheckBox();
			this.txtAudit = new System.Windows.Forms.TextBox();
			this.btnClear = new System.Windows.Forms.Button();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenuNotify = new System.Windows.Forms.ContextMenu();
			this.mnuNotifyShow = new System.Windows.Forms.MenuItem();
			this.mnuNotifySeparator = new System.Windows.Forms.MenuItem();
			this.mnuNotifyExit = new System.Windows.Forms.MenuItem();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuFileExit = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuHelpContent = new System.Windows.Forms.MenuItem();
			this.mnuHelpAbout = new System.Windows.Forms.MenuItem();
			this.btnBrowseLogFile = new System.Windows.Forms.Button();
			this.txtLogFileName = new System.Windows.Forms.TextBox();
			this.chkSaveToLog = new System.Windows.Forms.CheckBox();
			this.btnExit = new System.Windows.Forms.Button();
			this.btnStartAudit = new System.Windows.Forms.Button();
			this.btnStopAudit = new System.Windows.Forms.Button();
			this.gbFolder = new System.Windows.Forms.GroupBox();
			this.gbLog = new System.Windows.Forms.GroupBox();
			this.gbAudit.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.gbFolder.SuspendLayout();
			this.gbLog.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Path:";
			// 
			// txtDirectory
			// 
			this.txtDirectory.Location = new System.Drawing.Point(72, 16);
			this.txtDirectory.Name = "txtDirectory";
			this.txtDirectory.Size = new System.Drawing.Size(352, 20);
			this.txtDirectory.TabIndex = 1;
			this.txtDirectory.Text = "";
			this.toolTip.SetToolTip(this.txtDirectory, "Specify Folder to Audit");
			// 
			// chkIncludeSubDir
			// 
			this.chkIncludeSubDir.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkIncludeSubDir.Location = new System.Drawing.Point(176, 40);
			this.chkIncludeSubDir.Name = "chkIncludeSubDir";
			this.chkIncludeSubDir.Size = new System.Drawing.Size(128, 24);
			this.chkIncludeSubDir.TabIndex = 2;
			this.chkIncludeSubDir.Text = "Include Sub Directory";
			this.toolTip.SetToolTip(this.chkIncludeSubDir, "Check this to watch Sub Folders");
			// 
			// btnBrowseDir
			// 
			this.btnBrowseDir.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBrowseDir.Location = new System.Drawing.Point(424, 16);
			this.btnBrowseDir.Name = "btnBrowseDir";
			this.btnBrowseDir.Size = new System.Drawing.Size(24, 20);
			this.btnBrowseDir.TabIndex = 3;
			this.btnBrowseDir.Text = "...";
			this.btnBrowseDir.Click += new System.EventHandler(this.btnBrowseDir_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 23);
			this.label2.TabIndex = 4;
			this.label2.Text = "File Filter:";
			// 
			// txtFileFilter
			// 
			this.txtFileFilter.Location = new System.Drawing.Point(72, 40);
			this.txtFileFilter.Name = "txtFileFilter";
			this.txtFileFilter.TabIndex = 5;
			this.txtFileFilter.Text = "*.*";
			this.toolTip.SetToolTip(this.txtFileFilter, "Specify the file to watch. Leave it blank if enable audit for all files");
			// 
			// gbAudit
			// 
			this.gbAudit.Controls.Add(this.chkDirectoryName);
			this.gbAudit.Controls.Add(this.chkSecurity);
			this.gbAudit.Controls.Add(this.chkLastWrite);
			this.gbAudit.Controls.Add(this.chkFileName);
			this.gbAudit.Controls.Add(this.chkAttribute);
			this.gbAudit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbAudit.Location = new System.Drawing.Point(8, 80);
			this.gbAudit.Name = "gbAudit";
			this.gbAudit.Size = new System.Drawing.Size(456, 80);
			this.gbAudit.TabIndex = 6;
			this.gbAudit.TabStop = false;
			this.gbAudit.Text = "Audit for Changes on";
			// 
			// chkDirectoryName
			// 
			this.chkDirectoryName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDirectoryName.Location = new System.Drawing.Point(240, 48);
			this.chkDirectoryName.Name = "chkDirectoryName";
			this.chkDirectoryName.Size = new System.Drawing.Size(96, 24);
			this.chkDirectoryName.TabIndex = 7;
			this.chkDirectoryName.Text = "Directory Name";
			// 
			// chkSecurity
			// 
			this.chkSecurity.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSecurity.Location = new System.Drawing.Point(8, 48);
			this.chkSecurity.Name = "chkSecurity";
			this.chkSecurity.Size = new System.Drawing.Size(112, 24);
			this.chkSecurity.TabIndex = 5;
			this.chkSecurity.Text = "Security Attributes";
			// 
			// chkLastWrite
			// 
			this.chkLastWrite.Checked = true;
			this.chkLastWrite.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkLastWrite.Enabled = false;
			this.chkLastWrite.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkLastWrite.Location = new System.Drawing.Point(128, 48);
			this.chkLastWrite.Name = "chkLastWrite";
			this.chkLastWrite.Size = new System.Drawing.Size(112, 24);
			this.chkLastWrite.TabIndex = 4;
			this.chkLastWrite.Text = "Last Write Time";
			// 
			// chkFileName
			// 
			this.chkFileName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkFileName.Location = new System.Drawing.Point(128, 24);
			this.chkFileName.Name = "chkFileName";
			this.chkFileName.TabIndex = 2;
			this.chkFileName.Text = "File Name";
			// 
			// chkAttribute
			// 
			this.chkAttribute.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAttribute.Location = new System.Drawing.Point(8, 24);
			this.chkAttribute.Name = "chkAttribute";
			this.chkAttribute.TabIndex = 0;
			this.chkAttribute.Text = "File Attributes";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.chkDisplayOnScreen);
			this.groupBox2.Controls.Add(this.txtAudit);
			this.groupBox2.Controls.Add(this.btnClear);
			this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox2.Location = new System.Drawing.Point(8, 256);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(456, 232);
			this.groupBox2.TabIndex = 9;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Audit";
			// 
			// chkDisplayOnScreen
			// 
			this.chkDisplayOnScreen.Checked = true;
			this.chkDisplayOnScreen.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkDisplayOnScreen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDisplayOnScreen.Location = new System.Drawing.Point(8, 200);
			this.chkDisplayOnScreen.Name = "chkDisplayOnScreen";
			this.chkDisplayOnScreen.Size = new System.Drawing.Size(120, 24);
			this.chkDisplayOnScreen.TabIndex = 1;
			this.chkDisplayOnScreen.Text = "Display on screen";
			this.chkDisplayOnScreen.CheckedChanged += new System.EventHandler(this.chkDisplayOnScreen_CheckedChanged);
			// 
			// txtAudit
			// 
			this.txtAudit.BackColor = System.Drawing.Color.White;
			this.txtAudit.Location = new System.Drawing.Point(8, 16);
			this.txtAudit.Multiline = true;
			this.txtAudit.Name = "txtAudit";
			this.txtAudit.ReadOnly = true;
			this.txtAudit.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtAudit.Size = new System.Drawing.Size(432, 176);
			this.txtAudit.TabIndex = 0;
			this.txtAudit.Text = "";
			this.txtAudit.WordWrap = false;
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(128, 200);
			this.btnClear.Name = "btnClear";
			this.btnClear.TabIndex = 22;
			this.btnClear.Text = "Clear";
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.Description = "Select Folder";
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.OverwritePrompt = false;
			this.saveFileDialog.Title = "Specify File";
			// 
			// toolTip
			// 
			this.toolTip.ShowAlways = true;
			// 
			// notifyIcon
			// 
			this.notifyIcon.ContextMenu = this.contextMenuNotify;
			this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
			this.notifyIcon.Text = "File Audit";
			this.notifyIcon.Visible = true;
			this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
			// 
			// contextMenuNotify
			// 
			this.contextMenuNotify.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.mnuNotifyShow,
																							  this.mnuNotifySeparator,
																							  this.mnuNotifyExit});
			// 
			// mnuNotifyShow
			// 
			this.mnuNotifyShow.DefaultItem = true;
			this.mnuNotifyShow.Index = 0;
			this.mnuNotifyShow.Text = "Show";
			this.mnuNotifyShow.Click += new System.EventHandler(this.mnuNotifyShow_Click);
			// 
			// mnuNotifySeparator
			// 
			this.mnuNotifySeparator.Index = 1;
			this.mnuNotifySeparator.Text = "-";
			// 
			// mnuNotifyExit
			// 
			this.mnuNotifyExit.Index = 2;
			this.mnuNotifyExit.Text = "Exit";
			this.mnuNotifyExit.Click += new System.EventHandler(this.mnuNotifyExit_Click);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuFile,
																					 this.mnuHelp});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuFileExit});
			this.mnuFile.Text = "&File";
			// 
			// mnuFileExit
			// 
			this.mnuFileExit.Index = 0;
			this.mnuFileExit.Text = "E&xit";
			this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 1;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuHelpContent,
																					this.mnuHelpAbout});
			this.mnuHelp.Text = "&Help";
			// 
			// mnuHelpContent
			// 
			this.mnuHelpContent.Index = 0;
			this.mnuHelpContent.Text = "&Content";
			this.mnuHelpContent.Click += new System.EventHandler(this.mnuHelpContent_Click);
			// 
			// mnuHelpAbout
			// 
			this.mnuHelpAbout.Index = 1;
			this.mnuHelpAbout.Text = "&About";
			this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
			// 
			// btnBrowseLogFile
			// 
			this.btnBrowseLogFile.Enabled = false;
			this.btnBrowseLogFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBrowseLogFile.Location = new System.Drawing.Point(424, 16);
			this.btnBrowseLogFile.Name = "btnBrowseLogFile";
			this.btnBrowseLogFile.Size = new System.Drawing.Size(24, 20);
			this.btnBrowseLogFile.TabIndex = 17;
			this.btnBrowseLogFile.Text = "...";
			this.btnBrowseLogFile.Click += new System.EventHandler(this.btnBrowseLogFile_Click);
			// 
			// txtLogFileName
			// 
			this.txtLogFileName.Enabled = false;
			this.txtLogFileName.Location = new System.Drawing.Point(104, 16);
			this.txtLogFileName.Name = "txtLogFileName";
			this.txtLogFileName.Size = new System.Drawing.Size(320, 20);
			this.txtLogFileName.TabIndex = 16;
			this.txtLogFileName.Text = "";
			// 
			// chkSaveToLog
			// 
			this.chkSaveToLog.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSaveToLog.Location = new System.Drawing.Point(8, 16);
			this.chkSaveToLog.Name = "chkSaveToLog";
			this.chkSaveToLog.Size = new System.Drawing.Size(88, 24);
			this.chkSaveToLog.TabIndex = 15;
			this.chkSaveToLog.Text = "Save To Log";
			this.chkSaveToLog.CheckedChanged += new System.EventHandler(this.chkSaveToLog_CheckedChanged);
			// 
			// btnExit
			// 
			this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnExit.Location = new System.Drawing.Point(391, 224);
			this.btnExit.Name = "btnExit";
			this.btnExit.TabIndex = 20;
			this.btnExit.Text = "Exit";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// btnStartAudit
			// 
			this.btnStartAudit.BackColor = System.Drawing.SystemColors.Control;
			this.btnStartAudit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnStartAudit.Location = new System.Drawing.Point(7, 224);
			this.btnStartAudit.Name = "btnStartAudit";
			this.btnStartAudit.TabIndex = 19;
			this.btnStartAudit.Text = "Start Audit";
			this.btnStartAudit.Click += new System.EventHandler(this.btnStartAudit_Click);
			// 
			// btnStopAudit
			// 
			this.btnStopAudit.Enabled = false;
			this.btnStopAudit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnStopAudit.Location = new System.Drawing.Point(87, 224);
			this.btnStopAudit.Name = "btnStopAudit";
			this.btnStopAudit.TabIndex = 18;
			this.btnStopAudit.Text = "Stop Audit";
			this.btnStopAudit.Click += new System.EventHandler(this.btnStopAudit_Click);
			// 
			// gbFolder
			// 
			this.gbFolder.Controls.Add(this.txtDirectory);
			this.gbFolder.Controls.Add(this.label1);
			this.gbFolder.Controls.Add(this.txtFileFilter);
			this.gbFolder.Controls.Add(this.label2);
			this.gbFolder.Controls.Add(this.btnBrowseDir);
			this.gbFolder.Controls.Add(this.chkIncludeSubDir);
			this.gbFolder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbFolder.Location = new System.Drawing.Point(8, 0);
			this.gbFolder.Name = "gbFolder";
			this.gbFolder.Size = new System.Drawing.Size(456, 72);
			this.gbFolder.TabIndex = 21;
			this.gbFolder.TabStop = false;
			// 
			// gbLog
			// 
			this.gbLog.Controls.Add(this.chkSaveToLog);
			this.gbLog.Controls.Add(this.txtLogFileName);
			this.gbLog.Controls.Add(this.btnBrowseLogFile);
			this.gbLog.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbLog.Location = new System.Drawing.Point(8, 168);
			this.gbLog.Name = "gbLog";
			this.gbLog.Size = new System.Drawing.Size(456, 48);
			this.gbLog.TabIndex = 22;
			this.gbLog.TabStop = false;
			// 
			// scrMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(474, 499);
			this.Controls.Add(this.gbLog);
			this.Controls.Add(this.gbFolder);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.btnStartAudit);
			this.Controls.Add(this.btnStopAudit);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.gbAudit);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.Menu = this.mainMenu;
			this.Name = "scrMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "File Audit";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.scrMain_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.scrMain_Closing);
			this.Load += new System.EventHandler(this.scrMain_Load);
			this.Deactivate += new System.EventHandler(this.scrMain_Deactivate);
			this.gbAudit.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.gbFolder.ResumeLayout(false);
			this.gbLog.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			// Visual styles are enabled before the form is created; Run returns when the form
			// closes.
			Application.EnableVisualStyles();
			Application.Run(new scrMain());
		}

		/// <summary>
		/// Copies the chosen folder only on OK; Cancel leaves the typed path as it was.
		/// </summary>
		private void btnBrowseDir_Click(object sender, System.EventArgs e)
		{
			DialogResult dlg=folderBrowserDialog.ShowDialog();
					
			if(dlg==DialogResult.OK)
				txtDirectory.Text=folderBrowserDialog.SelectedPath;	
		}

		/// <summary>
		/// Turns events off before dropping the watcher, unlocks the settings groups and closes the
		/// log. An exception from any step skips the remaining steps and is shown in a message box.
		/// </summary>
		private void btnStopAudit_Click(object sender, System.EventArgs e)
		{
			try
			{
				watcher.EnableRaisingEvents = false;
				watcher=null;
				btnStartAudit.Enabled=true;
				btnStopAudit.Enabled=false;
				watching=false;
				gbAudit.Enabled=true;
				gbFolder.Enabled=true;
				gbLog.Enabled=true;
				if(writer!=null)
				{
					writer.Close();
					writer=null;
				}	
										
			}
			catch(Exception ex)
			{
				MessageBox.Show(this,ex.Message,"Stop Audit Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Handler for the watcher's Error event; it performs the same teardown as Stop Audit, then
		/// tells the user auditing has stopped.
		/// </summary>
		private void OnError(object sender, System.IO.ErrorEventArgs e)
		{
			try
			{
				watcher.EnableRaisingEvents = false;
				watcher=null;
				btnStartAudit.Enabled=true;
				btnStopAudit.Enabled=false;
				watching=false;
				gbAudit.Enabled=true;
				gbFolder.Enabled=true;
				gbLog.Enabled=true;
				if(writer!=null)
				{
					writer.Close();
					writer=null;
				}	
				MessageBox.Show(this,"Audit Tool encountered serious buffer overflow error. Auditing stopped","Fatal Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
										
			}
			catch(Exception ex)
			{
				MessageBox.Show(this,ex.Message,"Stop Audit Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// Each entry has the form "[short date long time] CREATED-&gt;full path". The screen text
		/// is rebuilt by concatenating the whole existing text with the new line.
		/// </summary>
		private void OnCreated(object source, FileSystemEventArgs e)
		{
			if(DisplayOnScreen)
				txtAudit.Text=txtAudit.Text + "[" + DateTime.Now.ToShortDateString() + " " +DateTime.Now.ToLongTimeString()+"] CREATED->"+ e.FullPath +"\r\n"; 
			
			// Specify what is done when a file is changed, created, or deleted.
			if(LogToFile)
			{
				writer.WriteLine("[" + DateTime.Now.ToShortDateString() + " " +DateTime.Now.ToLongTimeString()+"] CREATED->"+e.FullPath);
				// Flushing after every line puts each entry on disk as soon as it is written.
				writer.Flush();
			}
		}

		/// <summary>
		/// Same format as OnCreated, tagged DELETED.
		/// </summary>
		private void OnDeleted(object source, FileSystemEventArgs e)
		{
			if(DisplayOnScreen)
				txtAudit.Text=txtAudit.Text + "[" + DateTime.Now.ToShortDateString() + " " +DateTime.Now.ToLongTimeString()+"] DELETED->"+ e.FullPath +"\r\n"; 
			// Specify what is done when a file is changed, created, or deleted.
			if(LogToFile)
			{
				writer.WriteLine("[" + DateTime.Now.ToShortDateString() + " " +DateTime.Now.ToLongTimeString()+"] DELETED->"+e.FullPath);
				writer.Flush();
			}
		}

		/// <summary>
		/// Same format as OnCreated, tagged CHANGED. Both paths pass through Path.GetFullPath, so a
		/// relative log name still matches the absolute path the watcher reports.
		/// </summary>
		private void OnChanged(object source, FileSystemEventArgs e)
		{
			// A log file inside the watched folder is not audited: each line written to it would
			// raise another change, without end.
			if(LogToFile && Path.GetFullPath(e.FullPath)==Path.GetFullPath(txtLogFileName.Text))
				return;

			if(DisplayOnScreen)
				txtAudit.Text=txtAudit.Text + "[" + DateTime.Now.ToShortDateString() + " " +DateTime.Now.ToLongTimeString()+"] CHANGED->"+ e.FullPath +"\r\n"; 
			// Specify what is done when a file is changed, created, or deleted.
			if(LogToFile)
			{
				writer.WriteLine("[" + DateTime.Now.ToShortDateString() + " " +DateTime.Now.ToLongTimeString()+"] CHANGED->"+e.FullPath);
				writer.Flush();
			}
		}

		/// <summary>
		/// Writes both paths, old then new, joined by " TO ", for example "RENAMED-&gt;C:\a.txt TO
		/// C:\b.txt".
		/// </summary>
		private void OnRenamed(object source, RenamedEventArgs e)
		{
			if(DisplayOnScreen)
				txtAudit.Text=txtAudit.Text + "[" + DateTime.Now.ToShortDateString() + " " +DateTime.Now.ToLongTimeString()+"] RENAMED->"+ e.OldFullPath +" TO " + e.FullPath+"\r\n"; 
			// Specify what is done when a file is changed, created, or deleted.
			if(LogToFile)
			{
				writer.WriteLine("[" + DateTime.Now.ToShortDateString() + " " +DateTime.Now.ToLongTimeString()+"] RENAMED->"+e.OldFullPath +" TO " + e.FullPath);
				writer.Flush();
			}
		}

		/// <summary>
		/// Validates in order: a non-blank directory, a log name when Save To Log is checked, then
		/// at least one output. Only after that does it build and start the watcher.
		/// </summary>
		private void btnStartAudit_Click(object sender, System.EventArgs e)
		{
			if(txtDirectory.Text.Trim().Length==0)
			{
				MessageBox.Show(this,"Directory Required","Start Audit",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				txtDirectory.Focus();
				return;
			}
			
			if(chkSaveToLog.Checked)
			{
				if(txtLogFileName.Text.Trim().Length==0)
				{
					MessageBox.Show(this,"Log File Required","Start Audit",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					txtLogFileName.Focus();
					// Left false because no writer is opened when the name is blank.
					LogToFile=false;
					return;
				}
				else
					LogToFile=true;
			}
			else
				LogToFile=false;
			if(txtDirectory.Text.Trim().Length==0)
			{
				MessageBox.Show(this,"Directory Required","Start Audit",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				txtDirectory.Focus();
			}
			else if(!DisplayOnScreen && !LogToFile)
			{
				// Reached when Display on screen is unchecked and Save To Log is off.
				MessageBox.Show(this,"I noticed that you neither want to display on screen nor write to log file all the audits.\r\nThere is no point in doing audit by disablling both features. Please specify either to log to file or display on screen or both.","Start Audit",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			else
			{
				try
				{
					// A new watcher is built only when none exists; Stop Audit, OnError and a failed
					// start set it back to null so that the next start can rebuild it.
					if(watcher==null)
					{
						watcher=new FileSystemWatcher();
						watcher.Path=txtDirectory.Text;
						// With the form as SynchronizingObject, watcher events are raised on the
						// UI thread, so the handlers can update txtAudit directly.
						watcher.SynchronizingObject=this;

						if(chkIncludeSubDir.Checked)
							watcher.IncludeSubdirectories=true;
					
						// NotifyFilter starts from no flags, so only the checked changes are audited.
						watcher.NotifyFilter=0;
						// NotifyFilter is built by OR-ing one flag per checked box; with File
						// Attributes and File Name checked it becomes Attributes | FileName |
						// LastWrite. LastWrite is always included because its box is checked and
						// disabled in the designer.
						if(chkAttribute.Checked)
							watcher.NotifyFilter=watcher.NotifyFilter | System.IO.NotifyFilters.Attributes;
						if(chkFileName.Checked)
							watcher.NotifyFilter=watcher.NotifyFilter | System.IO.NotifyFilters.FileName;
						if(chkLastWrite.Checked)
							watcher.NotifyFilter=watcher.NotifyFilter | System.IO.NotifyFilters.LastWrite;
						if(chkSecurity.Checked)
							watcher.NotifyFilter=watcher.NotifyFilter | System.IO.NotifyFilters.Security;
						if(chkDirectoryName.Checked)
							watcher.NotifyFilter=watcher.NotifyFilter | System.IO.NotifyFilters.DirectoryName;


						// Used exactly as typed; the designer default is "*.*".
						watcher.Filter=txtFileFilter.Text;
						watcher.Changed +=new FileSystemEventHandler(OnChanged);
						watcher.Created +=new FileSystemEventHandler(OnCreated);
						watcher.Deleted +=new FileSystemEventHandler(OnDeleted);
						watcher.Renamed +=new RenamedEventHandler(OnRenamed);
						watcher.Error += new ErrorEventHandler(OnError);
						// AppendText keeps existing log content and creates the file if it does
						// not exist.
						if(LogToFile)
							writer=File.AppendText(txtLogFileName.Text);
						// Raising is enabled only after the handlers are attached and the writer
						// is open, so the first event finds both ready.
						watcher.EnableRaisingEvents = true;

						btnStopAudit.Enabled=true;
						btnStartAudit.Enabled=false;
						// Locking the groups keeps the folder, filter, change types and log name
						// fixed while the watcher built from them is running.
						gbAudit.Enabled=false;
						gbFolder.Enabled=false;
						gbLog.Enabled=false;
						watching=true;
					}
				}
				catch(Exception ex)
				{
					// Resetting to null lets the next press build a fresh watcher.
					watcher=null;
					MessageBox.Show(this,ex.Message,"Start Audit Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
			}
		}

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			this.Close();	
		}

		/// <summary>
		/// While watching, Yes turns off events and drops the watcher before the form closes, and
		/// No cancels the close. When not watching, the form closes without asking.
		/// </summary>
		private void scrMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(watching)
			{
				DialogResult dlg=MessageBox.Show(this,"Audit in process.\r\nDo you want to continue exitting?","Exit",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
				if(dlg==DialogResult.Yes)
				{
					try
					{
						if(watcher!=null)
						{
							watcher.EnableRaisingEvents = false;
							watcher=null;
						}	
										
					}
					catch(Exception ex)
					{
						MessageBox.Show(this,ex.Message,"Stop Audit Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
					}
				}
				else
					e.Cancel=true;
			}	
		}

		private void mnuFileExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void mnuHelpAbout_Click(object sender, System.EventArgs e)
		{
			// Shown modally, so the main window waits until About is closed.
			scrAbout FrmAbout=new scrAbout();
			FrmAbout.ShowDialog();
		}

		private void btnHide_Click(object sender, System.EventArgs e)
		{
			this.Hide();
		}

		private void mnuNotifyShow_Click(object sender, System.EventArgs e)
		{
			// Show undoes the Hide done on minimize, and the Normal state restores the window from
			// minimized.
			this.Show();
			this.WindowState=FormWindowState.Normal;
		}

		private void notifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
			this.Show();
			this.WindowState=FormWindowState.Normal;
		}

		private void scrMain_Load(object sender, System.EventArgs e)
		{
		
		}

		private void mnuNotifyExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			scrAbout FrmAbout=new scrAbout();
			FrmAbout.ShowDialog();
		}

		private void btnClear_Click(object sender, System.EventArgs e)
		{
			txtAudit.Clear();
		}

		private void btnBrowseLogFile_Click(object sender, System.EventArgs e)
		{
			// DefaultExt and Filter are set on every press. OverwritePrompt is off because the
			// chosen file is appended to, not replaced.
			saveFileDialog.DefaultExt=".log";
			saveFileDialog.Filter="Log File | *.log";
			DialogResult dlg=saveFileDialog.ShowDialog();
					
			if(dlg==DialogResult.OK)
				txtLogFileName.Text=saveFileDialog.FileName;
		}

		private void chkSaveToLog_CheckedChanged(object sender, System.EventArgs e)
		{
			// The log name box and its browse button are usable only while Save To Log is checked.
			txtLogFileName.Enabled=chkSaveToLog.Checked;
			btnBrowseLogFile.Enabled=chkSaveToLog.Checked;
		}

		private void chkDisplayOnScreen_CheckedChanged(object sender, System.EventArgs e)
		{
			DisplayOnScreen=chkDisplayOnScreen.Checked;
		}

		private void scrMain_Deactivate(object sender, System.EventArgs e)
		{
			// Hiding a minimized window removes it from the taskbar; the tray icon's Show item or
			// a double-click brings it back.
			if(this.WindowState == FormWindowState.Minimized)
				this.Hide();
		}

		private void mnuHelpContent_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Opens FileAudit.chm from the executable's folder with its associated viewer; if
				// the file is missing, the exception message is shown.
				System.Diagnostics.Process.Start(System.Windows.Forms.Application.StartupPath + "\\FileAudit.chm");
			}
			catch(Exception ex)
			{
				MessageBox.Show(this,ex.Message,"Help",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		private void scrMain_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is on, so F1 reaches the form whichever control has focus, and it opens
			// the same help file as the Help menu.
			if(e.KeyCode == Keys.F1)
			{
				try
				{
					System.Diagnostics.Process.Start(System.Windows.Forms.Application.StartupPath + "\\FileAudit.chm");
				}
				catch(Exception ex)
				{
					MessageBox.Show(this,ex.Message,"Help",MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
			}
		}
	}
}
