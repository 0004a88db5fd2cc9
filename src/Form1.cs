/*
 * Builds a single-window note editor in code: a title/search box, a list of note titles and a
 * multiline text area, with each note stored as a .txt file in a data folder under the working
 * directory. The title box drives everything. Typing filters the in-memory title list and loads an
 * exact case-insensitive match, Enter loads or starts a note, and the list copies a chosen title
 * back into that box. The memo's key-up handler sets a shared changed flag that savenow consumes.
 * Saving happens when the memo loses focus, on a 30-second UI-thread timer and on close, and
 * always uses the title box's current text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Timers;
using System.Windows.Forms;

namespace Notek
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// A relative folder, so notes live under the process's current working directory. It is
        /// joined to titles by plain string concatenation, so it must keep its trailing slash.
        /// </summary>
        const string path = "data/";
        const string prog_name = "Notek";
        const string prog_desc = "Note Taker";
        const string prog_author = "by jdoe";
        const string prog_version = "v0.8 (26/05/2026)";
        const string prog_url = "https://jdoe.example";

        /// <summary>
        /// Serves both as the note title and as the search filter. Its current text is also the
        /// file name savenow writes to.
        /// </summary>
        TextBox Edit1 = new TextBox();
        ListBox ListBox1 = new ListBox();
        TextBox Memo1 = new TextBox();

        MenuStrip menuStrip1 = new MenuStrip();
        ToolStripMenuItem fileToolStripMenuItem = new ToolStripMenuItem();
        ToolStripMenuItem aboutToolStripMenuItem = new ToolStripMenuItem();
        ToolStripSeparator barToolStripMenuItem = new ToolStripSeparator();
        ToolStripMenuItem exitToolStripMenuItem = new ToolStripMenuItem();

        StatusStrip statusStrip1 = new StatusStrip();
        ToolStripLabel statusLabel1 = new ToolStripLabel();

        System.Timers.Timer aTimer = new System.Timers.Timer();

        /// <summary>
        /// Holds every known title without its .txt extension. It is filled from disk at start and
        /// extended by Enter on a new title before any file exists, and the list box is always
        /// rebuilt from it.
        /// </summary>
        List<string> myfiles = new List<string>();

        /// <summary>
        /// Set by any key released in the memo and cleared only by savenow, so it decides whether a
        /// save touches the disk.
        /// </summary>
        bool tchanged = false;

        public Form1()
        {
            InitializeComponent();

            this.Text = "Notek " + prog_version + " " + prog_author + " [" + prog_url + "]";
            // Overrides the designer's 800x450 size; the layout below is computed from this client
            // area.
            ClientSize = new Size(480, 480);
            Font font = new Font("Arial", 12);

            // main menu

            menuStrip1.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem });
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new Size(757, 24);
            menuStrip1.TabIndex = 8;
            menuStrip1.Text = "menuStrip1";

            fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
            { aboutToolStripMenuItem, barToolStripMenuItem, exitToolStripMenuItem });
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new Size(35, 20);
            fileToolStripMenuItem.Text = "&File";

            aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            aboutToolStripMenuItem.Size = new Size(167, 22);
            aboutToolStripMenuItem.Text = "&Home page";
            aboutToolStripMenuItem.Click += new System.EventHandler(aboutToolStripMenuItem_Click);

            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            exitToolStripMenuItem.Size = new Size(167, 22);
            exitToolStripMenuItem.Text = "E&xit";
            exitToolStripMenuItem.Click += new System.EventHandler(exitToolStripMenuItem_Click);
            exitToolStripMenuItem.ShortcutKeys = (Keys.Alt | Keys.F4);

            // end of menu



            // top right button (topcashback)
            var assembly = Assembly.GetExecutingAssembly();
            // Optional embedded image; when the resource is absent, the menu button is not added.
            var imagespound = assembly.GetManifestResourceStream("Notek.gifs.pound.gif");
            if (imagespound != null)
            {
                Bitmap bmppound = new Bitmap(imagespound);
                ToolStripButton MyButton = new ToolStripButton();
                MyButton.Alignment = ToolStripItemAlignment.Right;
                // The handler picks its action from the button's Name, so Name must stay in step
                // with the strings checked in actionButton.
                MyButton.Click += new System.EventHandler(this.actionButton);
                MyButton.Image = bmppound;
                MyButton.Name = "Pound";
                menuStrip1.ShowItemToolTips = true;
                menuStrip1.Items.Add(MyButton);
            }

            Controls.Add(menuStrip1);

            // Title box

            Edit1.Left = 5;
            Edit1.Top = 30;
            // With a 480-pixel client width and a Left of 5, this gives 470, leaving a 5-pixel
            // margin on each side. Form1Resize repeats the same formula.
            Edit1.Width = ClientSize.Width - (Edit1.Left * 2);
            Edit1.Font = font;
            Edit1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Edit1KeyUp);
            Edit1.TextChanged += new System.EventHandler(this.Edit1TextChanged);
            Controls.Add(Edit1);

            // List box

            ListBox1.Left = 5;
            ListBox1.Top = 60;
            ListBox1.Width = ClientSize.Width - (ListBox1.Left * 2);
            ListBox1.Height = 140;
            ListBox1.Font = font;
            ListBox1.Click += new System.EventHandler(this.ListBox1Click);
            ListBox1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ListBox1KeyUp);
            Controls.Add(ListBox1);

            // Memo

            Memo1.Multiline = true;
            Memo1.ScrollBars = ScrollBars.Vertical;
            Memo1.Left = 5;
            Memo1.Top = 210;
            Memo1.Width = ClientSize.Width - (Memo1.Left * 2);
            // Fills the space below the fixed list down to the status strip, with a 5-pixel gap.
            // The strip's height is read here before the strip is added to the form.
            Memo1.Height = ClientSize.Height - Memo1.Top - statusStrip1.Height - 5;
            Memo1.Font = font;
            // Stays disabled until a note is loaded or created, so the welcome text cannot be
            // edited or saved as a note.
            Memo1.Enabled = false;
            Memo1.AcceptsTab = true;
            Memo1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Memo1KeyUp);
            // Leave fires before focus reaches the title box or list, so a pending edit is saved
            // under the old title before that title can change.
            Memo1.Leave += new System.EventHandler(this.Memo1Leave);
            Memo1.Text = "Welcome to " + prog_name + " " + prog_version + "\r\n\r\n";
            Memo1.Text += "Enter a title or select a document to edit.\r\n";
            Memo1.Text += "* Type the title of your note in the top text box and press Enter.\r\n";
            Memo1.Text += "* As you type, the note will automatically be saved.\r\n";
            Memo1.Text += "* Search through your notes by typing in the top text box.\r\n";
            Memo1.Text += "\r\n";
            Memo1.Text += "Help support this application and save yourself money when";
            Memo1.Text += " shopping online by visiting TopCashback.co.uk via the green button in";
            Memo1.Text += " the menu bar! Thank you!";
            Controls.Add(Memo1);

            // Status strip

            statusLabel1.Text = "Welcome";
            statusStrip1.Items.Add(statusLabel1);
            Controls.Add(statusStrip1);


            // Form hooks

            this.Resize += new System.EventHandler(this.Form1Resize);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1Close);

            // timer to auto save every xx seconds

            aTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // Interval is in milliseconds, so 30000 saves every thirty seconds. The event fires on
            // the form's own UI thread.
            aTimer.SynchronizingObject = this;
            aTimer.Interval = 30000;
            // Enabling starts the countdown now. Each tick calls savenow, which does nothing when
            // no key was released in the memo since the last save.
            aTimer.Enabled = true;

            // load list

            listfolder();

        }

        // Event Handlers

        public void actionButton(Object sender, EventArgs e)
        {
            // Only buttons built in the constructor are wired here, and the Name set there selects
            // which page opens.
            string button_name = (sender as ToolStripButton).Name;

            if (button_name == "Coin")
            {
                openwebpage("http://cointiply.com/r/REFERRAL_ID");
            }
            if (button_name == "Pound")
            {
                openwebpage("https://www.topcashback.co.uk/ref/REFERRAL_ID");
            }
        }


        /// <summary>
        /// UseShellExecute hands the URL to the shell, which opens it with the user's default
        /// handler. Any exception is swallowed and turned into false, and current callers ignore
        /// that result.
        /// </summary>
        private bool openwebpage(string myurl)
        {
            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo = new System.Diagnostics.ProcessStartInfo(myurl)
                {
                    UseShellExecute = true
                };
                p.Start();
            }
            catch
            {
                return false;
            }
            return true;
        }


        // load a text file document

        public bool loadfile(string title)
        {
            // Returns true only when the file existed and was read. A null title leaves the memo
            // untouched and returns false.
            bool found = false;

            if (title != null)
            {
                string filename = title + ".txt";

                if (File.Exists(path + filename))
                {
                    this.Text = title + " - " + prog_name;
                    Memo1.Text = "";

                    string line;
                    // ReadLine accepts \n, \r\n or \r as terminators, so files with any line
                    // ending load the same way. A last line without a terminator still gains one
                    // in the memo.
                    StreamReader myfile = new StreamReader(path + filename);
                    while ((line = myfile.ReadLine()) != null)
                    {
                        // Lines are re-joined with Environment.NewLine after each line.
                        Memo1.AppendText(line + Environment.NewLine);
                    }
                    myfile.Close();

                    found = true;
                }
                else
                {
                    // The missing-file message replaces the memo text but does not disable the
                    // memo; callers decide whether editing is allowed.
                    Memo1.Text = "Could not load " + filename;
                }
            }
            return found;
        }

        // save to text file

        public void savefile(string filename)
        {
            // An empty title writes nothing, so text typed with no title never reaches disk.
            if (filename.Length > 0)
            {
                // File.Create truncates any existing note. The text is written as it stands, so
                // a note loaded and saved again keeps its bytes.
                using (var fs = File.Create(path + filename + ".txt"))
                {
                    using (TextWriter tw = new StreamWriter(fs))
                    {
                        tw.Write(Memo1.Text);
                    }
                }
            }
        }

        public void listfolder()
        {
            // Creates the folder on first run so GetFiles has a folder to read; it does nothing
            // when the folder already exists.
            Directory.CreateDirectory(path);
            foreach (string f in Directory.GetFiles(path))
            {
                string s = Path.GetFileName(f);
                // The check is case-sensitive, so a file named Note.TXT is not listed. Substring
                // then drops the four characters of .txt, turning shopping.txt into shopping.
                if (s.EndsWith(".txt"))
                {
                    myfiles.Add(s.Substring(0, s.Length - 4));
                }
            }

            // show the list

            ListBox1.BeginUpdate();
            // myfiles is appended to, not cleared, so the display is rebuilt from the whole
            // accumulated list.
            ListBox1.Items.Clear();
            foreach (var f in myfiles)
            {
                ListBox1.Items.Add(f);
            }
            ListBox1.EndUpdate();
        }

        // home page

        public void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openwebpage(prog_url);
        }

        // close down

        public void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        // detect key pressed on title/search box

        public void Edit1KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    {
                        var found = false;

                        // Writing the trimmed text back raises Edit1TextChanged when trimming
                        // changed it. That handler re-filters the list and may already load an
                        // exact match before the checks below run.
                        Edit1.Text = Edit1.Text.Trim();

                        // check if we have that file already

                        if (File.Exists(path + Edit1.Text + ".txt"))
                        {
                            // The title is used as typed, so this lookup follows the file system's
                            // case rules rather than the case-insensitive match used while
                            // searching.
                            loadfile(Edit1.Text);
                            found = true;
                        }

                        // else create a new one, if the title can be a file name

                        else if (Edit1.Text.Length > 0 && Edit1.Text.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
                        {
                            // just add to the list to be saved, bt don't save an empty file unless user adds something
                            if (!myfiles.Contains(Edit1.Text))
                            {
                                // Registered only in memory. The file appears on disk at the first
                                // save after a key is released in the memo.
                                myfiles.Add(Edit1.Text);
                            }
                            if (!ListBox1.Items.Contains(Edit1.Text))
                            {
                                ListBox1.Items.Add(Edit1.Text);
                            }
                            Memo1.Text = "";

                            found = true;
                        }

                        if (found)
                        {
                            // Reached for an existing file or an accepted new title. A title
                            // containing a slash or another invalid file-name character leaves
                            // found false, so the memo stays disabled.
                            this.Text = Edit1.Text + " - " + prog_name;

                            // select
                            Memo1.Enabled = true;
                            Memo1.Focus();
                            // Places the caret at the end of the loaded text so typing continues
                            // the note.
                            Memo1.SelectionStart = Memo1.Text.Length;
                            Memo1.SelectionLength = 0;
                        }
                    }
                    break;

                case Keys.Down:
                    // go down to focus on list of files
                    if (ListBox1.Items.Count > 0)
                    {
                        // Jumps to the first visible entry, which after filtering is the first
                        // title containing the search text.
                        ListBox1.SelectedIndex = 0;
                        ListBox1.Focus();
                    }
                    break;
            }

        }

        // text changed in the title/search box, show any files with matching txt names

        public void Edit1TextChanged(object sender, EventArgs e)
        {
            // Both the search text and the titles are lowercased with the current culture, so
            // matching ignores case.
            var search = Edit1.Text.Trim().ToLower();

            // remove all from list
            ListBox1.BeginUpdate();
            ListBox1.Items.Clear();

            if (search.Length == 0)
            {
                // search box is empty so show whole list again
                foreach (string f in myfiles)
                {
                    ListBox1.Items.Add(f);
                }

                Memo1.Text = "Enter a title or select a document to edit.";
                Memo1.Enabled = false;

            }
            else
            {
                var found = false;

                foreach (string f in myfiles)
                {
                    string s = f.ToLower();
                    // With titles Shop and Shopping, typing shop loads Shop.txt as an exact match
                    // and lists it, while Shopping is listed only because it contains the text.
                    // The list keeps the order of myfiles.
                    if (search == s)
                    {
                        // A title held only in memory has no file yet, so loadfile fails and the
                        // entry is left out of the filtered list.
                        if (loadfile(f))
                        {
                            found = true;
                            ListBox1.Items.Add(f);
                        }
                    }
                    else if (s.Contains(search))
                    {
                        ListBox1.Items.Add(f);
                    }
                }

                if (found == false)
                {
                    // Also overwrites the could-not-load message left by a failed exact match. The
                    // memo stays disabled until Enter or a list choice.
                    Memo1.Text = "Press Enter to create this document or select from one of the documents listed above.";
                    Memo1.Enabled = false;
                }
                else
                {
                    Memo1.Enabled = true;
                }
            }
            ListBox1.EndUpdate();
        }

        // text changed in the notes box

        public void Memo1KeyUp(object sender, KeyEventArgs e)
        {
            // Show changed status if unsaved changes
            
            if (tchanged == false) {
                // The label is written only on the first change after a save, so repeated keys do
                // not rewrite it; savenow blanks it again.
                statusLabel1.Text = "Changed!";
            }
            // Any released key counts, including arrows or modifiers that do not edit text, so a
            // save can follow mere navigation.
            tchanged = true;
        }


        // when we leave the text box, auto save

        public void Memo1Leave(object sender, EventArgs e)
        {
            savenow();
        }


        // when the app closes, save it too

        public void Form1Close(object sender, EventArgs e)
        {
            // Runs after the form has closed while the controls still hold the last title and
            // text.
            savenow();
        }
        

        // handle form resising

        public void Form1Resize(object sender, EventArgs e)
        {
            Edit1.Width = ClientSize.Width - (Edit1.Left * 2);
            Memo1.Width = ClientSize.Width - (Memo1.Left * 2);
            // With a client height of 480 and the memo's top at 210, the memo gets 265 pixels less
            // the status strip's height. The list box keeps its fixed 140-pixel height.
            Memo1.Height = ClientSize.Height - Memo1.Top - statusStrip1.Height - 5;
            ListBox1.Width = ClientSize.Width - (ListBox1.Left * 2);
        }

        // handle listbox

        public void ListBox1Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when the click lands below the last entry, so nothing loads
            // then.
            if (ListBox1.SelectedIndex >= 0)
            {
                string s = ListBox1.Items[ListBox1.SelectedIndex].ToString();

                if (s != null)
                {
                    // Setting the title raises Edit1TextChanged, which narrows the list to titles
                    // containing this one and may load it. loadfile then reads the file again.
                    Edit1.Text = s;
                    loadfile(s);
                    // Enables editing whether or not the load succeeded, so a title that was never
                    // saved can be typed into.
                    if (Memo1.Enabled == false)
                    {
                        Memo1.Enabled = true;
                    }
                }

            }
        }
        public void ListBox1KeyUp(object sender, KeyEventArgs e)
        {
            // Same flow as a click, but only for Enter, and it also moves focus into the memo for
            // typing.
            if (e.KeyCode == Keys.Enter)
            {
                if (ListBox1.SelectedIndex >= 0)
                {
                    string s = ListBox1.Items[ListBox1.SelectedIndex].ToString();

                    if (s != null)
                    {
                        Edit1.Text = s;
                        loadfile(s);
                        Memo1.Enabled = true;
                        Memo1.Focus();
                    }

                }
            }

        }

        // autosave timer event

        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Runs on the UI thread, through the timer's SynchronizingObject.
            savenow();
        }


        // save current if changed

        public void savenow()
        {
            if (tchanged)
            {
                // The note is written under whatever the title box holds at this moment. With an
                // empty title, savefile writes nothing, but the flag and status below are still
                // cleared.
                savefile(Edit1.Text);
                tchanged = false;
                statusLabel1.Text = "";
            }
            
        }

    }
}
