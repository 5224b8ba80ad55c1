/*
 * Drives the MainUi window through searches, downloads, tagging and settings, reaching its private
 * controls and handlers by reflection. Each test body is queued to one long-lived STA thread,
 * which opens a fresh window, waits until startup enables the Mrtzc radio button, runs the body
 * and disposes the window. The test thread blocks until that work ends and rethrows any failure.
 * Pump does all waiting by turning the message loop until a condition holds or 30 seconds pass.
 * Each test instance gets its own temporary download folder, removed in Dispose.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DortaRix;
using Xunit;

/// <summary>
/// Jobs run through the window against the stand-in sites (run under stubs/run, with a display).
/// </summary>
public class WindowTests : IDisposable{
    /// <summary>
    /// A new random folder per instance; xUnit builds one instance per test, so no test finds
    /// another test's downloads.
    /// </summary>
    readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    MainUi _form;

    public WindowTests(){
        Directory.CreateDirectory(_folder);
        // Relative paths used by the window then resolve against the program folder, which the
        // Xiami test checks for a leftover cover file.
        Environment.CurrentDirectory = Application.StartupPath;
    }

    // Mono's WinForms keeps one marshaling control for the whole process, on the thread that made
    // it first, so every window of the tests lives on this one thread, as in the program.
    static readonly BlockingCollection<Action> WindowThreadWork = new BlockingCollection<Action>();

    /// <summary>
    /// Starts the window thread once per process. It installs a WinForms synchronization context so
    /// that posts and awaits made on it return to it, and as a background thread it does not keep
    /// the process alive after the tests.
    /// </summary>
    static WindowTests(){
        var thread = new Thread(() => {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            foreach (var work in WindowThreadWork.GetConsumingEnumerable()) work();
        }){IsBackground = true};
        // WinForms windows and common dialogs need a single-threaded apartment, which Main's
        // STAThread gives the program.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
    }

    /// <summary>
    /// Opens the window on the window thread, which pumps its messages while the test runs.
    /// </summary>
    void OnWindowThread(Action test){
        // error is written on the window thread and read here only after done.Wait, which orders
        // the two accesses.
        Exception error = null;
        var done = new ManualResetEventSlim();
        WindowThreadWork.Add(() => {
            try{
                using (_form = new MainUi()){
                    _form.Show();
                    Pump(() => Field<RadioButton>("mrtzmp3Radbtn").Enabled);
                    test();
                }
            }
            catch (Exception e){
                error = e;
            }
            done.Set();
        });
        done.Wait();
        if (error != null) throw new Exception("window thread failed", error);
    }

    public void Dispose(){
        Directory.Delete(_folder, true);
    }

    T Field<T>(string name){
        return (T) typeof(MainUi).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_form);
    }

    void Click(string handler){
        typeof(MainUi).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, new object[]{null, EventArgs.Empty});
    }

    string Label{
        get { return Field<Label>("labResult").Text; }
    }

    void Pump(Func<bool> done){
        // Each round handles pending window messages and sleeps 20 ms; after 30 seconds the assert
        // fails, and its message carries the label text, showing how far the window got.
        var end = DateTime.Now.AddSeconds(30);
        while (!done()){
            Assert.True(DateTime.Now < end, "timed out at: " + Label);
            Application.DoEvents();
            Thread.Sleep(20);
        }
    }

    void SearchAndSelect(string source, string text, string finished){
        Field<RadioButton>(source).Checked = true;
        Field<TextBox>("txtSearch").Text = text;
        Click("btnSearch_Click");
        var grid = Field<DataGridView>("dataGridView1");
        // Waits until the label starts with the expected finished text and the grid is enabled
        // with rows, then pumps half a second more before selecting the first row's second cell.
        Pump(() => Label.StartsWith(finished) && grid.Enabled && grid.Rows.Count > 0);
        var end = DateTime.Now.AddSeconds(0.5);
        Pump(() => DateTime.Now > end);
        grid.CurrentCell = grid.Rows[0].Cells[1];
        Field<TextBox>("txtDownAdd").Text = _folder + "\\";
    }

    [Fact]
    public void FailedSearchSaysSoAndEnablesTheControls(){
        OnWindowThread(() => {
            // A session code the site never issued makes the Mrtzc search fail; the window must
            // show the failure text and enable the search button again. The cookie stays set for
            // later tests, since CommonData is static.
            CommonData.Cookie = CommonData.CookieHeader + "; sessioncode=0123; ";
            Field<RadioButton>("mrtzmp3Radbtn").Checked = true;
            Field<TextBox>("txtSearch").Text = "love";
            Click("btnSearch_Click");
            Pump(() => Label == "搜索失败，请重新尝试。" && Field<Button>("btnSearch").Enabled);
        });
    }

    void RightClick(int row){
        // Row -1 is the column header in DataGridView mouse events; this is a single right-button
        // click in column 1.
        var args = new DataGridViewCellMouseEventArgs(1, row, 0, 0, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
        typeof(MainUi).GetMethod("dataGridView1_CellMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, new object[]{null, args});
    }

    [Fact]
    public void RightClickOffersToSearchTheRowButNotTheHeader(){
        OnWindowThread(() => {
            SearchAndSelect("bdMusicRadbtn", "Adele", "解析完毕!");
            var menu = Field<ContextMenuStrip>("dgvMenu");
            RightClick(-1);
            // On the header only the four fixed items remain; a right-click on a row adds a fifth
            // that searches for that row's artist and title.
            Assert.Equal(4, menu.Items.Count);
            RightClick(0);
            Assert.Equal("搜索:Adele - Someone Like You", menu.Items[4].Text);
            menu.Close();
        });
    }

    [Fact]
    public void XiamiDownloadGetsTagsAndCover(){
        OnWindowThread(() => {
            SearchAndSelect("xiamiRadbtn", "晴天", "解析完毕，共搜到1条");
            Click("downMenuItem_Click");
            Pump(() => Label == "ID3V2 Saved Succeed!");
            using (var file = TagLib.File.Create(Path.Combine(_folder, "周杰伦 - 晴天.mp3"))){
                var v1 = file.GetTag(TagLib.TagTypes.Id3v1);
                var v2 = file.GetTag(TagLib.TagTypes.Id3v2);
                // The ID3v1 tag must carry comment MusicSpy, track 1 and the current year.
                Assert.Equal(new object[]{"MusicSpy", 1u, (uint) DateTime.Now.Year}, new object[]{v1.Comment, v1.Track, v1.Year});
                Assert.Equal(new[]{"晴天", "周杰伦", "周杰伦 Album", "Alon"}, new[]{v2.Title, v2.FirstPerformer, v2.Album, v2.FirstGenre});
                Assert.Equal("image/jpeg", v2.Pictures[0].MimeType);
            }
            // The cover, named after song id 1001, must not be left in the program folder after
            // tagging.
            Assert.False(File.Exists(Path.Combine(Application.StartupPath, "1001.jpg")));
        });
    }

    [Fact]
    public void LosslessDownloadSavesFlacOrSaysThereIsNone(){
        OnWindowThread(() => {
            SearchAndSelect("bdMusicRadbtn", "Queen", "解析完毕!");
            Click("btnDownFull_Click");
            Pump(() => Label == "下载完毕！");
            var flac = File.ReadAllBytes(Path.Combine(_folder, "Queen - Crazy Little Thing Called Love.flac"));
            // 02:43 is 163 s; at 900 kbps, with 125 bytes per kilobit, that gives 163*900*125 =
            // 18,337,500 bytes.
            Assert.Equal(163 * 900 * 125, flac.Length);
            Assert.Equal("fLaC", System.Text.Encoding.ASCII.GetString(flac, 0, 4));
            SearchAndSelect("bdMusicRadbtn", "Beatles", "解析完毕!");
            Click("btnDownFull_Click");
            Pump(() => Label == "该项暂无无损资源！");
            SearchAndSelect("xiamiRadbtn", "Beatles", "解析完毕，共搜到1条");
            Click("btnDownFull_Click");
            // There is no Pump here: the refusal text must already be set when the click handler
            // returns.
            Assert.Equal("该项暂不支持无损下载！", Label);
        });
    }

    [Fact]
    public void StartupChecksPassAndDownloadFolderIsKept(){
        OnWindowThread(() => {
            Assert.True(Field<RadioButton>("sdRadbtn").Visible);
            var end = DateTime.Now.AddSeconds(1);
            Pump(() => DateTime.Now > end);
            Assert.NotEqual("自动检查更新失败！", Label);
            Assert.True(_form.Visible);

            // The chosen folder is kept in musicspy.text under the user's Personal folder; the old
            // content is saved here and restored or deleted in finally, so the user's own setting
            // survives.
            var kept = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "musicspy.text");
            var before = File.Exists(kept) ? File.ReadAllText(kept) : null;
            try{
                Field<TextBox>("txtDownAdd").Text = _folder;
                // Any dialog the handler shows is closed by this timer, which every 500 ms clicks
                // the accept button of the newest open form other than the main window.
                var timer = new System.Windows.Forms.Timer{Interval = 500};
                timer.Tick += delegate{
                    var open = Application.OpenForms[Application.OpenForms.Count - 1];
                    if (open != _form && open.AcceptButton != null) open.AcceptButton.PerformClick();
                };
                timer.Start();
                Click("btnSetDownAdd_Click");
                timer.Stop();
                Assert.Equal(_folder + "\\", File.ReadAllText(kept));
                // A second window must read the saved folder back at startup.
                using (_form = new MainUi()){
                    _form.Show();
                    Pump(() => Field<TextBox>("txtDownAdd").Text == _folder + "\\");
                }
            }
            finally{
                if (before == null) File.Delete(kept);
                else File.WriteAllText(kept, before);
            }
        });
    }
}
