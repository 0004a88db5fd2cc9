/*
 * Drives the note form by setting control text and calling its event handlers directly, then
 * checks the list, the note box and the files written under data. The helpers find the title box,
 * list and note box by control type and wrap the Enter, typing and click steps the tests repeat.
 * Each test builds its own form, so state carried between steps lives only in that form and on
 * disk. The timer and exit tests show the form first, and the timer test pumps window messages
 * itself.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Notek.Tests
{
    // All form tests stay in one class so that they run one after another, each in a new
    // working folder, since data/ is relative to it.
    public class FormTests : IDisposable
    {
        /// <summary>
        /// A random name under the temp folder, so two runs never share notes.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Kept so Dispose can put the process back where it was.
        /// </summary>
        readonly string olddir = Directory.GetCurrentDirectory();

        /// <summary>
        /// xUnit builds a new instance for every test, so every test gets its own empty data
        /// folder.
        /// </summary>
        public FormTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "data"));
            Directory.SetCurrentDirectory(dir);
        }

        public void Dispose()
        {
            // The working folder is restored before the delete, so the folder is no longer in use
            // when it is removed.
            Directory.SetCurrentDirectory(olddir);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The title box and the note box are told apart only by their order among the form's text
        /// boxes, First versus Last.
        /// </summary>
        static TextBox title(Form1 f) { return f.Controls.OfType<TextBox>().First(); }
        static ListBox list(Form1 f) { return f.Controls.OfType<ListBox>().Single(); }
        static TextBox memo(Form1 f) { return f.Controls.OfType<TextBox>().Last(); }
        static string[] titles(Form1 f) { return list(f).Items.Cast<string>().ToArray(); }

        static void enter(Form1 f, string text)
        {
            title(f).Text = text;
            // Setting Text alone does not create a note; the Enter key-up is what the tests treat
            // as committing the title.
            f.Edit1KeyUp(title(f), new KeyEventArgs(Keys.Enter));
        }

        static void type(Form1 f, string text)
        {
            memo(f).Text = text;
            // Any key other than Enter serves here; A just marks the note as changed.
            f.Memo1KeyUp(memo(f), new KeyEventArgs(Keys.A));
        }

        static void open(Form1 f, string name)
        {
            // IndexOf gives -1 for a name not in the list, which leaves nothing selected.
            list(f).SelectedIndex = list(f).Items.IndexOf(name);
            f.ListBox1Click(list(f), EventArgs.Empty);
        }

        [Fact]
        public void start_lists_notes_and_makes_data_folder()
        {
            // Removing data checks that the form makes the folder again on start.
            Directory.Delete("data");
            using (var f = new Form1())
            {
                Assert.True(Directory.Exists("data"));
                Assert.Empty(titles(f));
            }
            File.WriteAllText("data/shop.txt", "milk");
            File.WriteAllText("data/work.txt", "plan");
            // The .log file checks that only .txt files become titles.
            File.WriteAllText("data/other.log", "x");
            using (var f = new Form1())
            {
                // Sorted because the test does not rely on the list's own order.
                Assert.Equal(new[] { "shop", "work" }, titles(f).OrderBy(s => s));
                Assert.False(memo(f).Enabled);
            }
        }

        [Fact]
        public void create_adds_title_and_saves_on_leave()
        {
            using (var f = new Form1())
            {
                // An empty title must add nothing and leave the note box off.
                enter(f, "");
                Assert.Empty(titles(f));
                Assert.False(memo(f).Enabled);

                // A title that cannot be a file name is not taken.
                enter(f, "a/b");
                Assert.Empty(titles(f));
                Assert.False(memo(f).Enabled);

                enter(f, "shop");
                Assert.Equal(new[] { "shop" }, titles(f));
                Assert.True(memo(f).Enabled);
                Assert.Equal("", memo(f).Text);
                // Creating a title alone writes no file; the save comes with leaving the note box.
                Assert.False(File.Exists("data/shop.txt"));

                type(f, "milk");
                f.Memo1Leave(memo(f), EventArgs.Empty);
                Assert.Equal("milk", File.ReadAllText("data/shop.txt"));
            }
        }

        [Fact]
        public void open_loads_note_or_tells_it_is_missing()
        {
            File.WriteAllText("data/shop.txt", "milk\neggs\n");
            using (var f = new Form1())
            {
                open(f, "shop");
                // Line endings are folded to LF so the check does not depend on which ones the box
                // holds.
                Assert.Equal("milk\neggs\n", memo(f).Text.Replace("\r\n", "\n"));
                Assert.True(memo(f).Enabled);

                // loadfile is called directly with a name that has no file; it returns false and
                // shows the message in the note box.
                Assert.False(f.loadfile("gone"));
                Assert.Equal("Could not load gone.txt", memo(f).Text);
            }
        }

        [Fact]
        public void open_and_save_keeps_the_bytes()
        {
            File.WriteAllText("data/shop.txt", "milk\neggs\n");
            using (var f = new Form1())
            {
                // Two full open, change and leave rounds would show any text or line ending added
                // on each save.
                for (int i = 0; i < 2; i++)
                {
                    open(f, "shop");
                    f.Memo1KeyUp(memo(f), new KeyEventArgs(Keys.A));
                    f.Memo1Leave(memo(f), EventArgs.Empty);
                }
            }
            Assert.Equal("milk\neggs\n", File.ReadAllText("data/shop.txt").Replace("\r\n", "\n"));
        }

        [Fact]
        public void search_narrows_list_in_any_case()
        {
            File.WriteAllText("data/Shopping.txt", "milk");
            File.WriteAllText("data/work.txt", "plan");
            using (var f = new Form1())
            {
                // Typing in the title box without Enter filters the list, and SHOP still matches
                // Shopping.
                title(f).Text = "SHOP";
                Assert.Equal(new[] { "Shopping" }, titles(f));

                title(f).Text = "";
                Assert.Equal(2, titles(f).Length);
                Assert.False(memo(f).Enabled);
            }
        }

        [Fact]
        public void autosave_writes_pending_change_on_timer()
        {
            using (var f = new Form1())
            {
                f.Show();
                enter(f, "shop");
                type(f, "milk");
                // The timer is private, so reflection reaches it to shorten the wait.
                var timer = (System.Timers.Timer)typeof(Form1)
                    .GetField("aTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                timer.Interval = 100;
                // The save waits for the form's own thread, so nothing is written off it.
                Thread.Sleep(500);
                Assert.False(File.Exists("data/shop.txt"));
                // A ten-second limit keeps the loop from hanging if the save never comes.
                var end = DateTime.Now.AddSeconds(10);
                while (!File.Exists("data/shop.txt") && DateTime.Now < end)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Assert.Equal("milk", File.ReadAllText("data/shop.txt"));
            }
        }

        [Fact]
        public void exit_saves_pending_change_only()
        {
            using (var f = new Form1())
            {
                f.Show();
                enter(f, "idle");
                // A title with no typing is not a pending change, so exit writes nothing.
                f.exitToolStripMenuItem_Click(null, EventArgs.Empty);
            }
            Assert.False(File.Exists("data/idle.txt"));

            using (var f = new Form1())
            {
                f.Show();
                enter(f, "shop");
                type(f, "milk");
                f.exitToolStripMenuItem_Click(null, EventArgs.Empty);
            }
            Assert.Equal("milk", File.ReadAllText("data/shop.txt"));

            // The cut key in the note box is left to the box; it does not close the window.
            using (var f = new Form1())
            {
                f.Show();
                var args = new object[] { Message.Create(memo(f).Handle, 0x100, (IntPtr)Keys.X, IntPtr.Zero), Keys.Control | Keys.X };
                // ProcessCmdKey is protected on Control and called by reflection; false means the
                // Ctrl+X key was not taken as a command.
                Assert.False((bool)typeof(Control).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(memo(f), args));
                Assert.False(f.IsDisposed);
            }
        }

        [Fact]
        public void menu_bar_has_green_button()
        {
            using (var f = new Form1())
            {
                var menu = f.Controls.OfType<MenuStrip>().Single();
                var button = Assert.IsType<ToolStripButton>(menu.Items["Pound"]);
                Assert.NotNull(button.Image);
            }
        }

        [Fact]
        public void resize_follows_window()
        {
            using (var f = new Form1())
            {
                f.ClientSize = new System.Drawing.Size(600, 500);
                var strip = f.Controls.OfType<StatusStrip>().Single();
                // A 600-pixel-wide client area gives 590, ten pixels less, for each box.
                Assert.Equal(590, title(f).Width);
                Assert.Equal(590, list(f).Width);
                Assert.Equal(590, memo(f).Width);
                // The note box fills what is left below a 210-pixel top area, the status strip and
                // a 5-pixel gap: with a 22-pixel strip, 500 - 210 - 22 - 5 = 263.
                Assert.Equal(500 - 210 - strip.Height - 5, memo(f).Height);
            }
        }
    }
}
