/*
 * Tests the worker thread of form_thread_base and two form helpers: winformCheck validates
 * controls against rules in their Tag, and winformSave writes control values to JSON and fills a
 * form back from such a file. The form's fields and the Settings properties share names, and the
 * checks rely on those names lining up.
 */
using System.IO;
using System.Threading;
using System.Windows.Forms;
using dranovex;
using dranovex.form;
using Xunit;

public class FormTests
{
    /// <summary>
    /// thread_fun runs on the started thread and loops until cannel_thread_fun sets Stop.
    /// </summary>
    class WorkerForm : form_thread_base
    {
        public int Runs;
        public bool Stop;
        public bool Ended;

        public override void thread_fun()
        {
            Runs++;
            // Volatile read and write make the flag set on the test thread visible to the worker's
            // loop.
            while (!Volatile.Read(ref Stop))
            {
                Thread.Sleep(5);
            }
            Ended = true;
        }

        public override void cannel_thread_fun()
        {
            Volatile.Write(ref Stop, true);
        }
    }

    [Fact]
    public void FormThreadRunsUntilStopped()
    {
        using (WorkerForm form = new WorkerForm())
        {
            Assert.True(form.start_thread());
            Thread.Sleep(150);
            // Runs is 1, so thread_fun ran once and is still inside its loop.
            Assert.Equal(1, form.Runs);
            Assert.False(form.Ended);
            form.stop_thread();
            // Ended is already true when stop_thread returns, so stop_thread has to both ask the
            // thread to stop and wait for it to finish.
            Assert.True(form.Ended);
        }
    }

    public class SettingsForm : Form
    {
        /// <summary>
        /// The Tag holds rules split by ";": the text may not be empty and must be an IP address.
        /// </summary>
        public TextBox host = new TextBox { Tag = "notnull;ip" };
        public CheckBox enable = new CheckBox();
        public NumericUpDown count = new NumericUpDown();
        public TextBox note = new TextBox { Tag = "notnull" };
        public int plain = 3;
    }

    public class Settings
    {
        public string host { get; set; }
        public bool enable { get; set; }
        public int count { get; set; }
    }

    static SettingsForm Filled()
    {
        SettingsForm form = new SettingsForm();
        form.host.Text = "10.0.0.1";
        form.enable.Checked = true;
        form.count.Value = 7;
        // Quotes, a comma and braces check that the saved JSON keeps the text unchanged.
        form.note.Text = "say \"hi\", {ok}";
        return form;
    }

    [Fact]
    public void CheckParameFollowsTags()
    {
        winformCheck check = new winformCheck();
        using (SettingsForm form = Filled())
        {
            Assert.True(check.checkParame<Settings>(form, false));
            // 300 is out of range for an IPv4 part, and a lone space counts as empty.
            form.host.Text = "300.0.0.1";
            Assert.False(check.checkParame<Settings>(form, false));
            form.host.Text = " ";
            Assert.False(check.checkParame<Settings>(form, false));
            // note is not a property of Settings, so its tag is not checked.
            form.host.Text = "10.0.0.1";
            form.note.Text = "";
            Assert.True(check.checkParame<Settings>(form, false));
        }
    }

    [Fact]
    public void SavedFormsAreRestored()
    {
        using (TempFolder tmp = new TempFolder())
        using (SettingsForm saved = Filled())
        {
            winformSave save = new winformSave();
            // AllparseJsonSave stores every control, while parseJsonSave<Settings> stores only
            // those named like a Settings property, so note comes back empty from parse.json.
            save.AllparseJsonSave(saved, tmp.Path + "/all.json");
            save.parseJsonSave<Settings>(saved, tmp.Path + "/parse.json");

            using (SettingsForm all = new SettingsForm())
            {
                save.readAndAlltoControl(all, tmp.Path + "/all.json");
                Assert.Equal("10.0.0.1", all.host.Text);
                Assert.True(all.enable.Checked);
                Assert.Equal(7, all.count.Value);
                Assert.Equal("say \"hi\", {ok}", all.note.Text);
            }

            using (SettingsForm parsed = new SettingsForm())
            {
                save.readAndAlltoControl(parsed, tmp.Path + "/parse.json");
                Assert.Equal("10.0.0.1", parsed.host.Text);
                Assert.True(parsed.enable.Checked);
                Assert.Equal(7, parsed.count.Value);
                Assert.Equal("", parsed.note.Text);
            }

            // saveConfig writes a Settings object that toControl then maps onto the controls of
            // the same names.
            Assert.True(tools.saveConfig(tmp.Path + "/settings.json", new Settings { host = "192.168.0.9", enable = true, count = 250 }));
            using (SettingsForm fromSettings = new SettingsForm())
            {
                save.toControl<Settings>(fromSettings, tmp.Path + "/settings.json");
                Assert.Equal("192.168.0.9", fromSettings.host.Text);
                Assert.True(fromSettings.enable.Checked);
                // The value is held inside the control's range of 0 to 100.
                Assert.Equal(100, fromSettings.count.Value);
            }
        }
    }
}
