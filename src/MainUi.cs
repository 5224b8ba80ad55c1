/*
 * A Windows Forms window that searches one of several online music sources, lists the results in a
 * grid, and lets the user play, download, copy or search again from a selected row. A search
 * builds a URL for the checked source and passes it to that source's parser on a pool thread. The
 * parser's list is kept twice: `_oldsrList` holds it in source order and `_srList` is bound to the
 * grid, so header clicks can re-sort `_srList` and later restore it. Every row action maps the
 * clicked grid row to `_srList`, takes that entry's Id, and reads the snapshot at Id - 1.
 * Downloads share one progress handler and one completion handler, and the completion handler
 * writes ID3 tags for one source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Windows.Forms;
using Ivony.Html;
using DortaRix.SHMusic;
using Tags.ID3;
using Tags.ID3.ID3v2Frames.BinaryFrames;
using Tags.ID3.ID3v2Frames.TextFrames;

namespace DortaRix
{
	public class MainUi : Form
	{
		/// <summary>
		/// Stores a cookie for a URL in the WinINet cookie store. `listenMenuItem_Click` uses it to
		/// attach the session code to a resolved URL before the player opens it.
		/// </summary>
		[DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

		/// <summary>
		/// Parameterless delegate that `ThreadFunction` uses to marshal a call to itself onto the
		/// UI thread through `Invoke`.
		/// </summary>
		private delegate void FlushClient();

		/// <summary>
		/// Set by the page buttons just before they call `btnSearch_Click`, so that the search
		/// reads its offset from `btnSearch.Tag` instead of resetting it to 0. The search clears it
		/// again.
		/// </summary>
		private bool _isNextbtnClick;

		/// <summary>
		/// This flag and the five below belong to grid columns 0 to 5 in order. Each one is true
		/// while its column's sort is applied, so the next click on that header restores the
		/// snapshot order.
		/// </summary>
		private bool _isClickId;

		private bool _isClickArtist;

		private bool _isClickName;

		private bool _isClickTime;

		private bool _isClickSize;

		private bool _isClickBitRate;

		private Label labSearchTip;

		private TextBox txtSearch;

		private Button btnSearch;

		private DataGridView dataGridView1;

		private Button btnClear;

		private Label labResult;

		private ContextMenuStrip dgvMenu;

		private ToolStripMenuItem listenMenuItem;

		private ToolStripMenuItem downMenuItem;

		private Label labDownAddress;

		private TextBox txtDownAdd;

		private Button btnSetDownAdd;

		private FolderBrowserDialog downFolderBrowserDialog;

		private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer1;

		private Label labTime;

		private System.Windows.Forms.Timer songTimer;

		private ToolStripMenuItem copyFullNameMenuItem;

		private Panel labPlayPannel;

		private Label labPlay;

		private RadioButton bdMusicRadbtn;

		private RadioButton xiamiRadbtn;

		private RadioButton bdPanRadbtn;

		private RadioButton mrtzmp3Radbtn;

		private Button btnNextPage;

		private Button benPrebtn;

		private Button btnDownFull;

		private System.Windows.Forms.Timer playTimer;

		private ToolStripMenuItem copyDownLinkMenuItem;

		private RadioButton sdRadbtn;

		/// <summary>
		/// The list bound to the grid, in display order. Its indexes match grid row indexes, and
		/// the row handlers index it directly with a grid row index.
		/// </summary>
		private List<SongResult> _srList = new List<SongResult>();

		/// <summary>
		/// Replaced after each search. Header clicks copy from it to undo a sort, and the row
		/// handlers read entries from it by Id - 1.
		/// </summary>
		private List<SongResult> _oldsrList = new List<SongResult>();

		private IContainer components;

		public MainUi()
		{
			InitializeComponent();
			// Turns off the check that throws when a control is touched from another thread. The
			// search and startup workers set label text and `Enabled` directly and depend on this.
			CheckForIllegalCrossThreadCalls = false;
		}

		/// <summary>
		/// Locks the query box, the grid and every source button while a search runs, so neither
		/// the text nor the source can change mid-search. The page buttons and the lossless button
		/// are left as they are.
		/// </summary>
		private void DisableControls()
		{
			btnClear.Enabled = false;
			txtSearch.Enabled = false;
			btnSearch.Enabled = false;
			dataGridView1.Enabled = false;
			bdMusicRadbtn.Enabled = false;
			bdPanRadbtn.Enabled = false;
			xiamiRadbtn.Enabled = false;
			mrtzmp3Radbtn.Enabled = false;
			sdRadbtn.Enabled = false;
		}

		private void EnableControls()
		{
			txtSearch.Enabled = true;
			btnSearch.Enabled = true;
			btnClear.Enabled = true;
			dataGridView1.Enabled = true;
			bdMusicRadbtn.Enabled = true;
			bdPanRadbtn.Enabled = true;
			xiamiRadbtn.Enabled = true;
			mrtzmp3Radbtn.Enabled = true;
			sdRadbtn.Enabled = true;
		}

		/// <summary>
		/// `btnSearch.Tag` holds the paging position. For the Baidu and SoundCloud branches it is
		/// an item offset in steps of 20; the other branches treat it as a zero-based page and send
		/// start + 1. For example, two Next clicks give Tag 40 and `start=40` on Baidu, but Tag 2
		/// and page 3 on Xiami.
		/// </summary>
		private void btnSearch_Click(object sender, EventArgs e)
		{
			int start;
			if (_isNextbtnClick)
			{
				start = Convert.ToInt32(btnSearch.Tag);
				_isNextbtnClick = false;
			}
			else
			{
				btnSearch.Tag = 0;
				start = 0;
			}
			// Reached when Previous is pressed on the first page. Tag keeps its negative value, so
			// the next Next click brings it back to 0.
			if (start < 0)
			{
				labResult.Text = "已经是第一页了！";
				return;
			}
			DisableControls();
			// The fetch runs on a pool thread so the form stays responsive. Controls are
			// disabled until the first result list is bound; a failed search enables them again.
			ThreadPool.QueueUserWorkItem(delegate
			{
				try
				{
					Thread.CurrentThread.IsBackground = true;
					string searchText = txtSearch.Text.Trim();
					string[] words;
					string keyword;
					string cUrl;
					int resCount;
					if (bdMusicRadbtn.Checked)
					{
						labResult.Text = "正在搜索百度音乐....";
						labResult.Visible = true;
						// Spaces split the words, and empty entries drop repeated spaces. Each
						// word is URL-escaped and the words are joined with '+', so "a  b" becomes
						// "a+b".
						words = searchText.Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries);
						keyword = string.Join("+", Array.ConvertAll(words, Uri.EscapeDataString));
						cUrl = "http://music.baidu.com/search/song?key=" + keyword + "&start=" + start + "&size=20";
						labResult.Text = "正在解析，请稍候…";
						_srList = BaiduMusic.GetSongResults(cUrl);
						labResult.Text = "解析完毕，共搜到" + _srList.Count + "条结果！";
					}
					else if (sdRadbtn.Checked)
					{
						labResult.Text = "正在搜索SoundCloud....";
						labResult.Visible = true;
						// Unlike the other branches, the whole trimmed text is escaped as one
						// string. The offset and the limit of 20 match the Next/Previous step.
						cUrl = "https://api.sndcdn.com/search?q=" + Uri.EscapeDataString(txtSearch.Text.Trim()) + "&facet=model&limit=20&offset=" + start + "&linked_partitioning=1&client_id=YOUR_SOUNDCLOUD_CLIENT_ID&app_version=6cc5caa5";
						labResult.Text = "正在解析，请稍候…";
						_srList = SoundCloudMusic.GetSongResults(cUrl);
						labResult.Text = "解析完毕，共搜到" + _srList.Count + "条结果！";
					}
					else if (xiamiRadbtn.Checked)
					{
						labResult.Text = "正在搜索虾米音乐....";
						labResult.Visible = true;
						words = searchText.Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries);
						keyword = string.Join("+", Array.ConvertAll(words, Uri.EscapeDataString));
						cUrl = "http://www.xiami.com/search/song/page/" + (start + 1) + "?spm=a1z1s.3521869.0.0.S0c1wl&key=" + keyword;
						labResult.Text = "正在解析，请稍候…";
						_srList = XiamiMusic.GetSongResults(cUrl);
						labResult.Text = "解析完毕，共搜到" + _srList.Count + "条结果！";
					}
					else if (bdPanRadbtn.Checked)
					{
						words = searchText.Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries);
						keyword = string.Join("+", Array.ConvertAll(words, Uri.EscapeDataString));
						labResult.Text = "正在搜索百度云盘....";
						labResult.Visible = true;
						cUrl = "http://www.haatoo.com/query/" + keyword + "/" + (start + 1);
						labResult.Text = "正在解析，请稍候…";
						_srList = PanMusic.GetSongResults(cUrl);
						labResult.Text = "解析完毕，共搜到" + _srList.Count + "条结果！";
					}
					else
					{
						// Normalises the query before hashing: it drops '&', replaces bracketed
						// parts (ASCII or full-width) with a space, lowercases, and joins the
						// words with "%20". For example, "Song (Live) Name" becomes "song%20name".
						if (searchText.Contains("&"))
						{
							searchText = searchText.Replace("&", "");
						}
						if (searchText.Contains("(") && searchText.Contains(")") || searchText.Contains("（") && searchText.Contains("）"))
						{
							searchText = Regex.Replace(searchText, "[\\(\\（][\\S\\s]+?[\\)\\）]", " ");
						}
						labResult.Text = "正在搜索Mrtzcmp3....";
						labResult.Visible = true;
						words = searchText.ToLower().Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries);
						keyword = string.Join("%20", words);
						// The MD5 hex digest of the normalised query is lowercased and sent as the
						// hash parameter.
						string hash = FormsAuthentication.HashPasswordForStoringInConfigFile(keyword, "MD5");
						if (hash == null)
						{
							return;
						}
						cUrl = "http://mrtzcmp3.net/pagechange.php?hash=" + hash.ToLower() + "&page=" + (start + 1);
						// The count request is made first, and the result list is then fetched by
						// page number alone. The status shows this count rather than the size of
						// the list.
						resCount = MrtzcMusic.GetResCount(cUrl, searchText);
						labResult.Text = "正在解析，请稍候…";
						_srList = MrtzcMusic.GetSongResults(start + 1);
						labResult.Text = "解析完毕，共搜到" + resCount + "条结果！";
					}
					// A snapshot in the order the source returned. Each row's Id is its 1-based
					// position in this list, so the menu handlers look up Id - 1 here even after
					// _srList has been re-sorted.
					_oldsrList = new List<SongResult>(_srList.ToArray());
					// The first list is shown before the slower bitrate pass below. That pass then
					// fills in the same rows and rebinds the grid a second time, keeping a sort or a
					// newer search that the user started meanwhile.
					ThreadFunction();
					EnableControls();
					// Only these two sources get a second pass. The other sources' lists are
					// complete after the first bind.
					if (mrtzmp3Radbtn.Checked)
					{
						labResult.Text = "正在解析比特率...";
						MrtzcMusic.SecondPorcList(_srList);
						labResult.Text = "解析完毕!";
						ThreadFunction();
					}
					else if (bdMusicRadbtn.Checked)
					{
						labResult.Text = "正在解析比特率...";
						BaiduMusic.SecondProcResults(_srList);
						labResult.Text = "解析完毕!";
						ThreadFunction();
					}
				}
				catch
				{
					labResult.Text = "搜索失败，请重新尝试。";
					EnableControls();
				}
			});
			_isNextbtnClick = false;
		}

		/// <summary>
		/// When called from a worker thread, it re-enters itself through `Invoke`, which blocks the
		/// worker until the grid is bound. Each call wraps the current `_srList` in a new
		/// `BindingSource`, so a list that was replaced by a sort is picked up.
		/// </summary>
		private void ThreadFunction()
		{
			if (dataGridView1.InvokeRequired)
			{
				FlushClient d = ThreadFunction;
				Invoke(d);
				return;
			}
			dataGridView1.DataSource = new BindingSource
			{
				DataSource = _srList
			};
			InitDataGrid();
			dataGridView1.Refresh();
		}

		/// <summary>
		/// The column indexes follow the property order of `SongResult`. Columns 0–5 are the
		/// visible Id, artist, name, time, size and bitrate; columns 6–8 are hidden but still read
		/// by the copy-link and download handlers. The columns are generated again on each bind, so
		/// this runs after every bind.
		/// </summary>
		private void InitDataGrid()
		{
			dataGridView1.Refresh();
			dataGridView1.Columns[6].Visible = false;
			dataGridView1.Columns[7].Visible = false;
			dataGridView1.Columns[8].Visible = false;
			dataGridView1.Columns[0].Width = 25;
			dataGridView1.Columns[1].Width = 150;
			dataGridView1.Columns[2].Width = 295;
			dataGridView1.Columns[3].Width = 60;
			dataGridView1.Columns[4].Width = 60;
			dataGridView1.Columns[5].Width = 75;
			dataGridView1.Columns[0].MinimumWidth = 25;
			dataGridView1.Columns[1].MinimumWidth = 150;
			dataGridView1.Columns[2].MinimumWidth = 300;
		}

		private void MainUi_Load(object sender, EventArgs e)
		{
			// Player volume on its 0–100 scale.
			axWindowsMediaPlayer1.settings.volume = 90;
			// The hidden result label gets its handle here on the UI thread; the worker threads
			// below show it, and a handle they created would never be painted.
			IntPtr labResultHandle = labResult.Handle;
			// Checking this fires the shared `CheckedChanged` handler, but the query box is still
			// empty, so no search starts.
			bdMusicRadbtn.Checked = true;
			// Stays disabled until `InitStart` succeeds in getting a session code.
			mrtzmp3Radbtn.Enabled = false;
			InitStart();
		}

		/// <summary>
		/// Three probes run in order on one pool thread: the SoundCloud announcement request, the
		/// session code request and the version check. A failed probe hides its source button or
		/// reports that the update check failed.
		/// </summary>
		private void InitStart()
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				// This file holds the download folder saved by btnSetDownAdd_Click, including its
				// trailing backslash. The text box is filled on the UI thread, which is laying it out
				// as the window shows.
				string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\musicspy.text";
				if (File.Exists(path))
				{
					txtDownAdd.Invoke((MethodInvoker)delegate
					{
						txtDownAdd.Text = File.ReadAllText(path);
					});
				}
				try
				{
					CommonClass.GetHtmlContent("https://api.sndcdn.com/announcements?client_id=YOUR_SOUNDCLOUD_CLIENT_ID&app_version=23362eae");
				}
				catch (Exception)
				{
					sdRadbtn.Enabled = false;
					sdRadbtn.Visible = false;
				}
				try
				{
					MrtzcMusic.SetSesionCode();
					mrtzmp3Radbtn.Enabled = true;
				}
				catch (Exception)
				{
					mrtzmp3Radbtn.Enabled = false;
					mrtzmp3Radbtn.Visible = false;
				}
				try
				{
					string html = CommonClass.GetHtmlContent("http://updates.example/version");
					Match match = Regex.Match(html, "<meta content=.文件名:([\\S\\s]+?)文件大小");
					string version = match.Groups[1].ToString().Trim().Substring(1, 3);
					if (Convert.ToDouble(version) > Convert.ToDouble(Application.ProductVersion.Substring(0, 3)))
					{
						if (MessageBox.Show("发现新的版本，是否更新？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
						{
							Process.Start(CommonClass.GetDefaultWebBrowserFilePath(), "http://updates.example/download");
						}
						// The application exits whether the user answered Yes or No.
						Application.Exit();
					}
				}
				catch (Exception)
				{
					labResult.Text = "自动检查更新失败！";
					labResult.Visible = true;
				}
			});
		}

		private void txtSearch_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter in the query box starts a fresh search from offset 0.
			if (e.KeyChar == '\r')
			{
				e.Handled = false;
				btnSearch_Click(btnSearch, null);
			}
		}

		/// <summary>
		/// The context menu has four fixed items. A fifth "search" item is built for each
		/// right-click from the clicked row, and any previous fifth item is removed first, so the
		/// menu never grows past five.
		/// </summary>
		private void dataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
			{
				// The right-clicked row becomes the selected one, which the menu items act on.
				dataGridView1.CurrentCell = dataGridView1.Rows[e.RowIndex].Cells[1];
				if (dgvMenu.Items.Count > 4)
				{
					dgvMenu.Items.Remove(dgvMenu.Items[4]);
				}
				ToolStripItem toolStripItem = dgvMenu.Items.Add("搜索:" + _srList[e.RowIndex].艺术家 + " - " + _srList[e.RowIndex].曲名);
				toolStripItem.Click += item_Click;
				dgvMenu.Show(MousePosition.X, MousePosition.Y);
			}
		}

		/// <summary>
		/// The dynamic item removes itself, then searches for "artist - name" of the selected row
		/// from the first page.
		/// </summary>
		private void item_Click(object sender, EventArgs e)
		{
			ToolStripItem item = (ToolStripItem)sender;
			dgvMenu.Items.Remove(item);
			int rowIndex = dataGridView1.SelectedCells[0].RowIndex;
			txtSearch.Text = _srList[rowIndex].艺术家 + " - " + _srList[rowIndex].曲名;
			btnSearch_Click(btnSearch, null);
		}

		/// <summary>
		/// Maps the grid row to the snapshot through the Id. After a size sort, for example, row 0
		/// may hold Id 7, and `_oldsrList[6]` is then read. `songTimer` is stopped while the URL is
		/// resolved and started again once the new track is playing.
		/// </summary>
		private void listenMenuItem_Click(object sender, EventArgs e)
		{
			songTimer.Stop();
			int id = Convert.ToInt32(_srList[dataGridView1.SelectedCells[0].RowIndex].Id);
			string url;
			if (mrtzmp3Radbtn.Checked)
			{
				url = MrtzcMusic.GetListenUrl(_oldsrList[id - 1].ListenUrl);
				// The resolved URL is only opened with the session cookie set, so the cookie is
				// stored before the player receives the URL.
				InternetSetCookie(url, "sessioncode", CommonData.SessionId.Replace("sessioncode=", ""));
			}
			else if (bdPanRadbtn.Checked)
			{
				url = _oldsrList[id - 1].ListenUrl;
				Process.Start(CommonClass.GetDefaultWebBrowserFilePath(), url);
				return;
			}
			else if (sdRadbtn.Checked)
			{
				url = _oldsrList[id - 1].ListenUrl + "?client_id=YOUR_SOUNDCLOUD_CLIENT_ID&app_version=6cc5caa5";
			}
			else
			{
				url = _oldsrList[id - 1].ListenUrl;
			}
			axWindowsMediaPlayer1.URL = url;
			axWindowsMediaPlayer1.Ctlcontrols.play();
			songTimer.Start();
		}

		/// <summary>
		/// The file name is built from the visible artist and name cells and written into the saved
		/// folder. `CommonData.FileName` and `CommonData.SongId` hold the most recent download
		/// only; the completion handler reads them for tagging.
		/// </summary>
		private void downMenuItem_Click(object sender, EventArgs e)
		{
			int id = Convert.ToInt32(_srList[dataGridView1.SelectedCells[0].RowIndex].Id);
			string url;
			if (mrtzmp3Radbtn.Checked)
			{
				url = MrtzcMusic.GetListenUrl(_oldsrList[id - 1].ListenUrl);
			}
			else if (bdPanRadbtn.Checked)
			{
				Process.Start(CommonClass.GetDefaultWebBrowserFilePath(), _oldsrList[id - 1].ListenUrl);
				return;
			}
			else if (sdRadbtn.Checked)
			{
				url = _oldsrList[id - 1].DownUrl;
				if (string.IsNullOrEmpty(url))
				{
					url = _oldsrList[id - 1].ListenUrl;
				}
				url += "?client_id=YOUR_SOUNDCLOUD_CLIENT_ID&app_version=6cc5caa5";
			}
			else
			{
				url = _oldsrList[id - 1].ListenUrl;
				// Kept for the completion handler, which looks up the track by this value when the
				// Xiami source is checked.
				CommonData.SongId = _oldsrList[id - 1].BitRateA;
			}
			labResult.Text = "正在下载……";
			string fileName = txtDownAdd.Text + ToFileName(dataGridView1.SelectedCells[0].OwningRow.Cells[1].Value + " - " + dataGridView1.SelectedCells[0].OwningRow.Cells[2].Value + ".mp3");
			// A SoundCloud track without a `DownUrl` is fetched from its listen URL and takes its
			// extension from hidden column 7 instead of ".mp3".
			if (sdRadbtn.Checked && string.IsNullOrEmpty(_oldsrList[id - 1].DownUrl))
			{
				fileName = txtDownAdd.Text + ToFileName(dataGridView1.SelectedCells[0].OwningRow.Cells[1].Value + " - " + dataGridView1.SelectedCells[0].OwningRow.Cells[2].Value + "." + dataGridView1.SelectedCells[0].OwningRow.Cells[7].Value);
			}
			WebClient webClient = new WebClient();
			webClient.DownloadFileAsync(new Uri(url), fileName);
			CommonData.FileName = fileName;
			webClient.DownloadProgressChanged += wc_DownloadProgressChanged;
			webClient.DownloadFileCompleted += wc_DownloadFileCompleted;
		}

		/// <summary>
		/// Shared by both download buttons. Only the Xiami source goes on to tagging: it fetches
		/// the playlist entry for `CommonData.SongId`, downloads the cover next to the executable,
		/// writes ID3v1 and ID3v2 tags to `CommonData.FileName`, and deletes the cover.
		/// </summary>
		private void wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				labResult.Text = "下载失败，请复制下载链接。";
				return;
			}
			labResult.Text = "下载完毕！";
			if (!xiamiRadbtn.Checked)
			{
				return;
			}
			labResult.Text = "正在修改ID3信息，请稍后...";
			Application.DoEvents();
			string htmlContent = CommonClass.GetHtmlContent("http://www.xiami.com/song/playlist/id/" + CommonData.SongId);
			if (!htmlContent.Contains("<pic>"))
			{
				return;
			}
			// Reads the CDATA sections of the playlist response; the first three are taken as
			// title, album and artist, in that order.
			MatchCollection matchCollection = Regex.Matches(htmlContent, "(?<=!\\[CDATA\\[)([\\s\\S]+?)(?=\\])");
			string title = "";
			string album = "";
			string artist = "";
			if (matchCollection.Count > 2)
			{
				title = matchCollection[0].Value;
				album = matchCollection[1].Value;
				artist = matchCollection[2].Value;
			}
			else
			{
				// Fallback when fewer than three sections exist. The text after the last backslash
				// of the file name is split at '-': the first part becomes the title and the
				// album, and the second part becomes the artist.
				string fileName = CommonData.FileName;
				string name = fileName.Substring(fileName.LastIndexOf("\\", StringComparison.Ordinal));
				if (name.Contains("-"))
				{
					title = name.Split('-')[0];
					artist = name.Split('-')[1];
					album = name.Split('-')[0];
				}
			}
			Match match = Regex.Match(htmlContent, "(?<=pic>)([\\s\\S]+?)(?=</pic>)");
			if (match.Groups.Count < 1)
			{
				return;
			}
			string picUrl = match.Groups[1].Value;
			if (picUrl.Contains("_1."))
			{
				picUrl = picUrl.Replace("_1.", "_5.");
			}
			string coverName = ToFileName(CommonData.SongId + ".jpg");
			new WebClient().DownloadFile(picUrl, Path.Combine(Application.StartupPath, coverName));
			Thread.Sleep(1000);
			// Both tag objects are opened with `create` set, so a file without tags gets new ones.
			ID3v1 iD3v = new ID3v1(CommonData.FileName, create: true);
			ID3v2 iD3v2 = new ID3v2(CommonData.FileName, create: true);
			iD3v.HaveTag = true;
			iD3v.TrackNumber = 1;
			// ID3v1 text fields are fixed 30-byte slots, so each value passes through the length
			// cap.
			iD3v.Title = CheckIsMoreThanLength(title);
			iD3v.Artist = CheckIsMoreThanLength(artist);
			iD3v.Album = CheckIsMoreThanLength(album);
			iD3v.Comment = "MusicSpy";
			iD3v.Genre = 1;
			iD3v.Year = DateTime.Now.Year.ToString(CultureInfo.InvariantCulture);
			iD3v.Save();
			labResult.Text = "ID3V1 Saved Succeed!";
			Application.DoEvents();
			string path = Path.Combine(Application.StartupPath, coverName);
			// Removes every existing ID3v2 frame before the new text frames and the cover are
			// added.
			iD3v2.ClearAll();
			iD3v2.HaveTag = true;
			iD3v2.SetTextFrame("TIT2", CheckIsMoreThanLength(title));
			iD3v2.SetTextFrame("TPE1", CheckIsMoreThanLength(artist));
			iD3v2.SetTextFrame("TALB", CheckIsMoreThanLength(album));
			iD3v2.SetTextFrame("TRCK", "1");
			iD3v2.SetTextFrame("TYER", DateTime.Now.Year.ToString(CultureInfo.InvariantCulture));
			iD3v2.SetTextFrame("TCON", "Alon");
			AttachedPictureFrame attachedPictureFrame = new AttachedPictureFrame(FrameFlags.FileAlterPreservation, "cover.jpg", TextEncodings.UTF_16, "", AttachedPictureFrame.PictureTypes.Other, new MemoryStream(File.ReadAllBytes(path)));
			iD3v2.AttachedPictureFrames.Add(attachedPictureFrame);
			iD3v2.Save();
			labResult.Text = "ID3V2 Saved Succeed!";
			Application.DoEvents();
			File.Delete(path);
		}

		/// <summary>
		/// Replaces each character that Windows forbids in a file name with '_', for example "AC/DC
		/// - Song.mp3" becomes "AC_DC - Song.mp3". The folder is added outside this call, so its
		/// backslashes are kept.
		/// </summary>
		private static string ToFileName(string name)
		{
			foreach (char c in Path.GetInvalidFileNameChars())
			{
				name = name.Replace(c, '_');
			}
			return name;
		}

		/// <summary>
		/// A string longer than 30 characters is cut to its first 29. A 35-character title gives 29
		/// characters, while one of exactly 30 is kept whole.
		/// </summary>
		private string CheckIsMoreThanLength(string str)
		{
			if (str.Length > 30)
			{
				return str.Substring(0, 29);
			}
			return str;
		}

		private void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			labResult.Text = "已完成：" + e.ProgressPercentage + "%";
		}

		/// <summary>
		/// Mrtzcmp3 links are resolved through the session first. SoundCloud copies hidden column 6
		/// with the client parameters added, and the other sources copy column 6 as it is. An empty
		/// selection, a null cell or a busy clipboard shows the retry message.
		/// </summary>
		private void copyDownLinkMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				int id = Convert.ToInt32(_srList[dataGridView1.SelectedCells[0].RowIndex].Id);
				if (mrtzmp3Radbtn.Checked)
				{
					Clipboard.SetText(MrtzcMusic.GetListenUrl(_oldsrList[id - 1].ListenUrl), TextDataFormat.Text);
				}
				else if (sdRadbtn.Checked)
				{
					Clipboard.SetText(dataGridView1.SelectedCells[0].OwningRow.Cells[6].Value + "?client_id=YOUR_SOUNDCLOUD_CLIENT_ID&app_version=6cc5caa5", TextDataFormat.Text);
				}
				else
				{
					Clipboard.SetText(dataGridView1.SelectedCells[0].OwningRow.Cells[6].Value.ToString(), TextDataFormat.Text);
				}
				labResult.Text = "下载链接已复制！";
			}
			catch
			{
				labResult.Text = "复制失败，请重试！";
			}
		}

		private void copyFullNameMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				Clipboard.SetText(dataGridView1.SelectedCells[0].OwningRow.Cells[1].Value + " - " + dataGridView1.SelectedCells[0].OwningRow.Cells[2].Value, TextDataFormat.Text);
				labResult.Text = "复制成功！";
			}
			catch
			{
				labResult.Text = "复制失败，请重试！";
			}
		}

		/// <summary>
		/// The dialog opens at the current folder. The chosen folder is saved with a trailing
		/// backslash, because the download handlers append file names to it directly. The settings
		/// file is overwritten if it exists and created otherwise.
		/// </summary>
		private void btnSetDownAdd_Click(object sender, EventArgs e)
		{
			downFolderBrowserDialog.SelectedPath = txtDownAdd.Text;
			if (downFolderBrowserDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\musicspy.text";
			string folder = downFolderBrowserDialog.SelectedPath + "\\";
			if (File.Exists(path))
			{
				File.WriteAllText(path, folder);
				txtDownAdd.Text = folder;
				return;
			}
			FileStream fileStream = File.Create(path);
			byte[] bytes = Encoding.UTF8.GetBytes(folder);
			fileStream.Write(bytes, 0, bytes.Length);
			fileStream.Close();
			txtDownAdd.Text = folder;
		}

		private void btnClear_Click(object sender, EventArgs e)
		{
			txtSearch.Clear();
		}

		/// <summary>
		/// Buffering shows a waiting label, and a transition starts the one-shot `playTimer` that
		/// calls play again after one second. While playing, the label shows artist and title from
		/// the media metadata, with dashes and the site suffix removed. For the other sources, or
		/// when the name contains "Get_a_a", it uses the grid row instead.
		/// </summary>
		private void axWindowsMediaPlayer1_PlayStateChange(object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
		{
			if (axWindowsMediaPlayer1.playState == WMPLib.WMPPlayState.wmppsBuffering)
			{
				labPlay.Text = "正在缓冲请稍候...";
				labPlay.Visible = true;
			}
			if (axWindowsMediaPlayer1.playState == WMPLib.WMPPlayState.wmppsTransitioning)
			{
				playTimer.Start();
			}
			// When a track ends, the next row in the grid's order is selected and played, and the
			// last row wraps to row 0.
			if (axWindowsMediaPlayer1.playState == WMPLib.WMPPlayState.wmppsMediaEnded)
			{
				dataGridView1.CurrentCell = ((dataGridView1.SelectedCells[0].RowIndex + 1 == dataGridView1.Rows.Count) ? dataGridView1.Rows[0].Cells[1] : dataGridView1.Rows[dataGridView1.SelectedCells[0].RowIndex + 1].Cells[2]);
				listenMenuItem_Click(listenMenuItem, null);
			}
			if (axWindowsMediaPlayer1.playState == WMPLib.WMPPlayState.wmppsPlaying)
			{
				string title = axWindowsMediaPlayer1.currentMedia.getItemInfo("Title").Trim();
				if (title.Contains("-"))
				{
					title = title.Replace("-", "").Trim();
				}
				string author = axWindowsMediaPlayer1.currentMedia.getItemInfo("Author").Trim();
				if (author.Contains("-"))
				{
					author = author.Replace("-", "").Trim();
				}
				string playName = author + " - " + title;
				if (playName.Contains(".mrtzcmp3.net"))
				{
					playName = playName.Replace(".mrtzcmp3.net", "");
				}
				if (playName.Contains("Get_a_a") || !mrtzmp3Radbtn.Checked)
				{
					playName = dataGridView1.SelectedCells[0].OwningRow.Cells[1].Value + " - " + dataGridView1.SelectedCells[0].OwningRow.Cells[2].Value;
				}
				labPlay.Text = playName.Trim();
				labPlay.Visible = true;
			}
		}

		/// <summary>
		/// Ticks every 1000 ms while a track is loaded and shows position/duration.
		/// </summary>
		private void songTimer_Tick(object sender, EventArgs e)
		{
			labTime.Text = axWindowsMediaPlayer1.Ctlcontrols.currentPositionString + "/" + axWindowsMediaPlayer1.currentMedia.durationString;
		}

		/// <summary>
		/// Sorts numerically in descending order, after removing the "kbps" suffix; a row that has no
		/// bitrate or size yet counts as 0. SortById and SortBySize also sort descending, while the
		/// text comparers sort ascending and ordinal.
		/// </summary>
		private static int SortByBitRate(SongResult s1, SongResult s2)
		{
			int x = Convert.ToInt32(s1.比特率?.Replace("kbps", ""));
			return Convert.ToInt32(s2.比特率?.Replace("kbps", "")).CompareTo(x);
		}

		private static int SortById(SongResult s1, SongResult s2)
		{
			int x = Convert.ToInt32(s1.Id);
			return Convert.ToInt32(s2.Id).CompareTo(x);
		}

		private static int SortByArtistName(SongResult s1, SongResult s2)
		{
			string x = s1.艺术家;
			string y = s2.艺术家;
			return string.Compare(x, y, StringComparison.Ordinal);
		}

		private static int SortBySongName(SongResult s1, SongResult s2)
		{
			string x = s1.曲名;
			string y = s2.曲名;
			return string.Compare(x, y, StringComparison.Ordinal);
		}

		private static int SortBySize(SongResult s1, SongResult s2)
		{
			double x = Convert.ToDouble(s1.大小?.Replace("MB", ""));
			return Convert.ToDouble(s2.大小?.Replace("MB", "")).CompareTo(x);
		}

		/// <summary>
		/// Compares the duration text as ordinal strings, not as times. For example, "10:00" sorts
		/// before "3:05" because '1' is less than '3'.
		/// </summary>
		private static int SortBySongTime(SongResult s1, SongResult s2)
		{
			string x = s1.时长;
			string y = s2.时长;
			return string.Compare(x, y, StringComparison.Ordinal);
		}

		/// <summary>
		/// Each header alternates between applying its sort and restoring the snapshot, using its
		/// own flag. The flags are independent, so a sort applies to whatever order the list is in
		/// at that moment. The grid is rebound afterwards because a restore replaces `_srList` with
		/// a new list.
		/// </summary>
		private void dataGridView1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			switch (e.ColumnIndex)
			{
			case 0:
				if (_isClickId)
				{
					_srList = new List<SongResult>(_oldsrList.ToArray());
					_isClickId = false;
				}
				else
				{
					_srList.Sort(SortById);
					_isClickId = true;
				}
				break;
			case 1:
				if (_isClickArtist)
				{
					_srList = new List<SongResult>(_oldsrList.ToArray());
					_isClickArtist = false;
				}
				else
				{
					_srList.Sort(SortByArtistName);
					_isClickArtist = true;
				}
				break;
			case 2:
				if (_isClickName)
				{
					_srList = new List<SongResult>(_oldsrList.ToArray());
					_isClickName = false;
				}
				else
				{
					_srList.Sort(SortBySongName);
					_isClickName = true;
				}
				break;
			case 3:
				if (_isClickTime)
				{
					_srList = new List<SongResult>(_oldsrList.ToArray());
					_isClickTime = false;
				}
				else
				{
					_srList.Sort(SortBySongTime);
					_isClickTime = true;
				}
				break;
			case 4:
				if (_isClickSize)
				{
					_srList = new List<SongResult>(_oldsrList.ToArray());
					_isClickSize = false;
				}
				else
				{
					_srList.Sort(SortBySize);
					_isClickSize = true;
				}
				break;
			case 5:
				if (_isClickBitRate)
				{
					_srList = new List<SongResult>(_oldsrList.ToArray());
					_isClickBitRate = false;
				}
				else
				{
					_srList.Sort(SortByBitRate);
					_isClickBitRate = true;
				}
				break;
			case 6:
				_srList.Sort(SortById);
				break;
			}
			dataGridView1.DataSource = new BindingSource
			{
				DataSource = _srList
			};
			InitDataGrid();
			dataGridView1.Refresh();
		}

		/// <summary>
		/// Shared by every source radio button. Switching source re-runs the current query from the
		/// first page, once, for the button that became checked.
		/// </summary>
		private void bdMusicRadbtn_CheckedChanged(object sender, EventArgs e)
		{
			if (((RadioButton)sender).Checked && !string.IsNullOrEmpty(txtSearch.Text))
			{
				btnSearch_Click(btnSearch, null);
			}
		}

		/// <summary>
		/// Advances 20 items for the offset-based sources and one page for the others. For example,
		/// on Baidu Tag 20 becomes 40.
		/// </summary>
		private void btnNextPage_Click(object sender, EventArgs e)
		{
			_isNextbtnClick = true;
			if (bdMusicRadbtn.Checked || sdRadbtn.Checked)
			{
				btnSearch.Tag = Convert.ToInt32(btnSearch.Tag) + 20;
				btnSearch_Click(btnSearch, null);
			}
			else
			{
				btnSearch.Tag = Convert.ToInt32(btnSearch.Tag) + 1;
				btnSearch_Click(btnSearch, null);
			}
		}

		/// <summary>
		/// Can make Tag negative on the first page, and `btnSearch_Click` then stops with a
		/// message.
		/// </summary>
		private void benPrebtn_Click(object sender, EventArgs e)
		{
			_isNextbtnClick = true;
			if (bdMusicRadbtn.Checked || sdRadbtn.Checked)
			{
				btnSearch.Tag = Convert.ToInt32(btnSearch.Tag) - 20;
				btnSearch_Click(btnSearch, null);
			}
			else
			{
				btnSearch.Tag = Convert.ToInt32(btnSearch.Tag) - 1;
				btnSearch_Click(btnSearch, null);
			}
		}

		/// <summary>
		/// Only the Baidu source is handled. Rows whose `BitRateA` is "mp3" are refused; the others
		/// download `DownUrl` as a .flac file. `CommonData.FileName` is not set, and the completion
		/// handler does not tag files for this source.
		/// </summary>
		private void btnDownFull_Click(object sender, EventArgs e)
		{
			if (!bdMusicRadbtn.Checked)
			{
				labResult.Text = "该项暂不支持无损下载！";
				return;
			}
			// Runs on the UI thread, so that the download reports its progress there as the normal
			// download does, rather than on several pool threads at once.
			Invoke((MethodInvoker)delegate
			{
				int id = Convert.ToInt32(_srList[dataGridView1.SelectedCells[0].RowIndex].Id);
				if (_oldsrList[id - 1].BitRateA == "mp3")
				{
					labResult.Text = "该项暂无无损资源！";
				}
				else
				{
					string url = _oldsrList[id - 1].DownUrl;
					string fileName = txtDownAdd.Text + ToFileName(dataGridView1.SelectedCells[0].OwningRow.Cells[1].Value + " - " + dataGridView1.SelectedCells[0].OwningRow.Cells[2].Value + ".flac");
					WebClient webClient = new WebClient();
					webClient.DownloadFileAsync(new Uri(url), fileName);
					webClient.DownloadProgressChanged += wc_DownloadProgressChanged;
					webClient.DownloadFileCompleted += wc_DownloadFileCompleted;
				}
			});
		}

		/// <summary>
		/// One-shot: the timer stops itself before restarting playback.
		/// </summary>
		private void playTimer_Tick(object sender, EventArgs e)
		{
			playTimer.Stop();
			axWindowsMediaPlayer1.Ctlcontrols.play();
		}

		/// <summary>
		/// Plays the row under the double-click, since the click has already made it the selected
		/// row.
		/// </summary>
		private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			listenMenuItem_Click(listenMenuItem, null);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and places the controls and wires their events. Every source radio button shares
		/// `bdMusicRadbtn_CheckedChanged`, `btnSearch.Tag` starts at "0", and the equal minimum and
		/// maximum sizes keep the window from being resized.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(DortaRix.MainUi));
			this.labSearchTip = new System.Windows.Forms.Label();
			this.txtSearch = new System.Windows.Forms.TextBox();
			this.btnSearch = new System.Windows.Forms.Button();
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.btnClear = new System.Windows.Forms.Button();
			this.labResult = new System.Windows.Forms.Label();
			this.dgvMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.listenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.downMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.copyFullNameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.copyDownLinkMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.labDownAddress = new System.Windows.Forms.Label();
			this.txtDownAdd = new System.Windows.Forms.TextBox();
			this.btnSetDownAdd = new System.Windows.Forms.Button();
			this.downFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.labTime = new System.Windows.Forms.Label();
			this.songTimer = new System.Windows.Forms.Timer(this.components);
			this.labPlayPannel = new System.Windows.Forms.Panel();
			this.labPlay = new System.Windows.Forms.Label();
			this.bdMusicRadbtn = new System.Windows.Forms.RadioButton();
			this.xiamiRadbtn = new System.Windows.Forms.RadioButton();
			this.bdPanRadbtn = new System.Windows.Forms.RadioButton();
			this.mrtzmp3Radbtn = new System.Windows.Forms.RadioButton();
			this.btnNextPage = new System.Windows.Forms.Button();
			this.benPrebtn = new System.Windows.Forms.Button();
			this.btnDownFull = new System.Windows.Forms.Button();
			this.playTimer = new System.Windows.Forms.Timer(this.components);
			this.axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();
			this.sdRadbtn = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.dgvMenu.SuspendLayout();
			this.labPlayPannel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).BeginInit();
			this.SuspendLayout();
			// 
			// labSearchTip
			// 
			this.labSearchTip.AutoSize = true;
			this.labSearchTip.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labSearchTip.Location = new System.Drawing.Point(2, 6);
			this.labSearchTip.Name = "labSearchTip";
			this.labSearchTip.Size = new System.Drawing.Size(93, 20);
			this.labSearchTip.TabIndex = 0;
			this.labSearchTip.Text = "歌名或歌手：";
			// 
			// txtSearch
			// 
			this.txtSearch.BackColor = System.Drawing.Color.White;
			this.txtSearch.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.txtSearch.Location = new System.Drawing.Point(91, 4);
			this.txtSearch.Name = "txtSearch";
			this.txtSearch.Size = new System.Drawing.Size(325, 26);
			this.txtSearch.TabIndex = 1;
			this.txtSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSearch_KeyPress);
			// 
			// btnSearch
			// 
			this.btnSearch.Location = new System.Drawing.Point(420, 4);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(75, 26);
			this.btnSearch.TabIndex = 2;
			this.btnSearch.Tag = "0";
			this.btnSearch.Text = "搜索";
			this.btnSearch.UseVisualStyleBackColor = true;
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowDrop = true;
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToResizeRows = false;
			dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle.BackColor = System.Drawing.Color.White;
			this.dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle;
			this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
			this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridView1.ColumnHeadersHeight = 20;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridView1.EnableHeadersVisualStyles = false;
			this.dataGridView1.GridColor = System.Drawing.Color.White;
			this.dataGridView1.Location = new System.Drawing.Point(6, 35);
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.ReadOnly = true;
			this.dataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle4.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.Black;
			dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.RowHeadersWidth = 20;
			this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.Black;
			this.dataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle5;
			this.dataGridView1.RowTemplate.Height = 23;
			this.dataGridView1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView1.ShowCellErrors = false;
			this.dataGridView1.ShowEditingIcon = false;
			this.dataGridView1.ShowRowErrors = false;
			this.dataGridView1.Size = new System.Drawing.Size(675, 340);
			this.dataGridView1.TabIndex = 4;
			this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
			this.dataGridView1.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseDown);
			this.dataGridView1.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_ColumnHeaderMouseClick);
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(501, 4);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(75, 26);
			this.btnClear.TabIndex = 4;
			this.btnClear.Text = "重置";
			this.btnClear.UseVisualStyleBackColor = true;
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// labResult
			// 
			this.labResult.AutoSize = true;
			this.labResult.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labResult.ForeColor = System.Drawing.Color.Red;
			this.labResult.Location = new System.Drawing.Point(582, 7);
			this.labResult.Name = "labResult";
			this.labResult.Size = new System.Drawing.Size(71, 20);
			this.labResult.TabIndex = 5;
			this.labResult.Text = "labResult";
			this.labResult.Visible = false;
			// 
			// dgvMenu
			// 
			this.dgvMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.listenMenuItem,
            this.downMenuItem,
            this.copyFullNameMenuItem,
            this.copyDownLinkMenuItem});
			this.dgvMenu.MaximumSize = new System.Drawing.Size(300, 175);
			this.dgvMenu.Name = "dgvMenu";
			this.dgvMenu.Size = new System.Drawing.Size(149, 92);
			// 
			// listenMenuItem
			// 
			this.listenMenuItem.Name = "listenMenuItem";
			this.listenMenuItem.Size = new System.Drawing.Size(148, 22);
			this.listenMenuItem.Text = "试听";
			this.listenMenuItem.Click += new System.EventHandler(this.listenMenuItem_Click);
			// 
			// downMenuItem
			// 
			this.downMenuItem.Name = "downMenuItem";
			this.downMenuItem.Size = new System.Drawing.Size(148, 22);
			this.downMenuItem.Text = "下载";
			this.downMenuItem.Click += new System.EventHandler(this.downMenuItem_Click);
			// 
			// copyFullNameMenuItem
			// 
			this.copyFullNameMenuItem.Name = "copyFullNameMenuItem";
			this.copyFullNameMenuItem.Size = new System.Drawing.Size(148, 22);
			this.copyFullNameMenuItem.Text = "复制全名";
			this.copyFullNameMenuItem.Click += new System.EventHandler(this.copyFullNameMenuItem_Click);
			// 
			// copyDownLinkMenuItem
			// 
			this.copyDownLinkMenuItem.Name = "copyDownLinkMenuItem";
			this.copyDownLinkMenuItem.Size = new System.Drawing.Size(148, 22);
			this.copyDownLinkMenuItem.Text = "复制下载链接";
			this.copyDownLinkMenuItem.Click += new System.EventHandler(this.copyDownLinkMenuItem_Click);
			// 
			// labDownAddress
			// 
			this.labDownAddress.AutoSize = true;
			this.labDownAddress.Location = new System.Drawing.Point(6, 384);
			this.labDownAddress.Name = "labDownAddress";
			this.labDownAddress.Size = new System.Drawing.Size(65, 12);
			this.labDownAddress.TabIndex = 6;
			this.labDownAddress.Text = "下载目录：";
			// 
			// txtDownAdd
			// 
			this.txtDownAdd.Location = new System.Drawing.Point(65, 379);
			this.txtDownAdd.Name = "txtDownAdd";
			this.txtDownAdd.ReadOnly = true;
			this.txtDownAdd.Size = new System.Drawing.Size(190, 21);
			this.txtDownAdd.TabIndex = 7;
			this.txtDownAdd.TabStop = false;
			this.txtDownAdd.Text = "D:\\";
			// 
			// btnSetDownAdd
			// 
			this.btnSetDownAdd.Location = new System.Drawing.Point(258, 378);
			this.btnSetDownAdd.Name = "btnSetDownAdd";
			this.btnSetDownAdd.Size = new System.Drawing.Size(75, 23);
			this.btnSetDownAdd.TabIndex = 8;
			this.btnSetDownAdd.Text = "设置";
			this.btnSetDownAdd.UseVisualStyleBackColor = true;
			this.btnSetDownAdd.Click += new System.EventHandler(this.btnSetDownAdd_Click);
			// 
			// labTime
			// 
			this.labTime.AutoSize = true;
			this.labTime.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labTime.ForeColor = System.Drawing.SystemColors.Highlight;
			this.labTime.Location = new System.Drawing.Point(339, 384);
			this.labTime.Name = "labTime";
			this.labTime.Size = new System.Drawing.Size(84, 14);
			this.labTime.TabIndex = 11;
			this.labTime.Text = "00:00/00:00";
			// 
			// songTimer
			// 
			this.songTimer.Interval = 1000;
			this.songTimer.Tick += new System.EventHandler(this.songTimer_Tick);
			// 
			// labPlayPannel
			// 
			this.labPlayPannel.Controls.Add(this.labPlay);
			this.labPlayPannel.Location = new System.Drawing.Point(429, 378);
			this.labPlayPannel.Name = "labPlayPannel";
			this.labPlayPannel.Size = new System.Drawing.Size(354, 25);
			this.labPlayPannel.TabIndex = 12;
			// 
			// labPlay
			// 
			this.labPlay.AutoSize = true;
			this.labPlay.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labPlay.ForeColor = System.Drawing.Color.Red;
			this.labPlay.Location = new System.Drawing.Point(0, 3);
			this.labPlay.Name = "labPlay";
			this.labPlay.Size = new System.Drawing.Size(58, 20);
			this.labPlay.TabIndex = 0;
			this.labPlay.Text = "labPlay";
			this.labPlay.Visible = false;
			// 
			// bdMusicRadbtn
			// 
			this.bdMusicRadbtn.AutoSize = true;
			this.bdMusicRadbtn.ForeColor = System.Drawing.Color.Green;
			this.bdMusicRadbtn.Location = new System.Drawing.Point(688, 35);
			this.bdMusicRadbtn.Name = "bdMusicRadbtn";
			this.bdMusicRadbtn.Size = new System.Drawing.Size(71, 16);
			this.bdMusicRadbtn.TabIndex = 13;
			this.bdMusicRadbtn.TabStop = true;
			this.bdMusicRadbtn.Text = "百度音乐";
			this.bdMusicRadbtn.UseVisualStyleBackColor = true;
			this.bdMusicRadbtn.CheckedChanged += new System.EventHandler(this.bdMusicRadbtn_CheckedChanged);
			// 
			// xiamiRadbtn
			// 
			this.xiamiRadbtn.AutoSize = true;
			this.xiamiRadbtn.ForeColor = System.Drawing.Color.Purple;
			this.xiamiRadbtn.Location = new System.Drawing.Point(688, 119);
			this.xiamiRadbtn.Name = "xiamiRadbtn";
			this.xiamiRadbtn.Size = new System.Drawing.Size(71, 16);
			this.xiamiRadbtn.TabIndex = 14;
			this.xiamiRadbtn.TabStop = true;
			this.xiamiRadbtn.Text = "虾米音乐";
			this.xiamiRadbtn.UseVisualStyleBackColor = true;
			this.xiamiRadbtn.CheckedChanged += new System.EventHandler(this.bdMusicRadbtn_CheckedChanged);
			// 
			// bdPanRadbtn
			// 
			this.bdPanRadbtn.AutoSize = true;
			this.bdPanRadbtn.ForeColor = System.Drawing.Color.Olive;
			this.bdPanRadbtn.Location = new System.Drawing.Point(688, 165);
			this.bdPanRadbtn.Name = "bdPanRadbtn";
			this.bdPanRadbtn.Size = new System.Drawing.Size(71, 16);
			this.bdPanRadbtn.TabIndex = 15;
			this.bdPanRadbtn.TabStop = true;
			this.bdPanRadbtn.Text = "网盘搜索";
			this.bdPanRadbtn.UseVisualStyleBackColor = true;
			this.bdPanRadbtn.CheckedChanged += new System.EventHandler(this.bdMusicRadbtn_CheckedChanged);
			// 
			// mrtzmp3Radbtn
			// 
			this.mrtzmp3Radbtn.AutoSize = true;
			this.mrtzmp3Radbtn.ForeColor = System.Drawing.Color.Navy;
			this.mrtzmp3Radbtn.Location = new System.Drawing.Point(688, 210);
			this.mrtzmp3Radbtn.Name = "mrtzmp3Radbtn";
			this.mrtzmp3Radbtn.Size = new System.Drawing.Size(71, 16);
			this.mrtzmp3Radbtn.TabIndex = 16;
			this.mrtzmp3Radbtn.TabStop = true;
			this.mrtzmp3Radbtn.Text = "Mrtzcmp3";
			this.mrtzmp3Radbtn.UseVisualStyleBackColor = true;
			this.mrtzmp3Radbtn.CheckedChanged += new System.EventHandler(this.bdMusicRadbtn_CheckedChanged);
			// 
			// btnNextPage
			// 
			this.btnNextPage.ForeColor = System.Drawing.Color.Green;
			this.btnNextPage.Location = new System.Drawing.Point(688, 306);
			this.btnNextPage.Name = "btnNextPage";
			this.btnNextPage.Size = new System.Drawing.Size(75, 23);
			this.btnNextPage.TabIndex = 17;
			this.btnNextPage.Text = "下一页";
			this.btnNextPage.UseVisualStyleBackColor = true;
			this.btnNextPage.Click += new System.EventHandler(this.btnNextPage_Click);
			// 
			// benPrebtn
			// 
			this.benPrebtn.ForeColor = System.Drawing.Color.Green;
			this.benPrebtn.Location = new System.Drawing.Point(688, 255);
			this.benPrebtn.Name = "benPrebtn";
			this.benPrebtn.Size = new System.Drawing.Size(75, 23);
			this.benPrebtn.TabIndex = 18;
			this.benPrebtn.Text = "上一页";
			this.benPrebtn.UseVisualStyleBackColor = true;
			this.benPrebtn.Click += new System.EventHandler(this.benPrebtn_Click);
			// 
			// btnDownFull
			// 
			this.btnDownFull.ForeColor = System.Drawing.Color.Red;
			this.btnDownFull.Location = new System.Drawing.Point(688, 352);
			this.btnDownFull.Name = "btnDownFull";
			this.btnDownFull.Size = new System.Drawing.Size(75, 23);
			this.btnDownFull.TabIndex = 19;
			this.btnDownFull.Text = "无损下载";
			this.btnDownFull.UseVisualStyleBackColor = true;
			this.btnDownFull.Click += new System.EventHandler(this.btnDownFull_Click);
			// 
			// playTimer
			// 
			this.playTimer.Interval = 1000;
			this.playTimer.Tick += new System.EventHandler(this.playTimer_Tick);
			// 
			// axWindowsMediaPlayer1
			// 
			this.axWindowsMediaPlayer1.AllowDrop = true;
			this.axWindowsMediaPlayer1.Enabled = true;
			this.axWindowsMediaPlayer1.Location = new System.Drawing.Point(-2, 406);
			this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
			this.axWindowsMediaPlayer1.OcxState = ((System.Windows.Forms.AxHost.State)(componentResourceManager.GetObject("axWindowsMediaPlayer1.OcxState")));
			this.axWindowsMediaPlayer1.Size = new System.Drawing.Size(785, 45);
			this.axWindowsMediaPlayer1.TabIndex = 9;
			this.axWindowsMediaPlayer1.TabStop = false;
			this.axWindowsMediaPlayer1.PlayStateChange += new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(this.axWindowsMediaPlayer1_PlayStateChange);
			// 
			// sdRadbtn
			// 
			this.sdRadbtn.AutoSize = true;
			this.sdRadbtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
			this.sdRadbtn.Location = new System.Drawing.Point(688, 79);
			this.sdRadbtn.Name = "sdRadbtn";
			this.sdRadbtn.Size = new System.Drawing.Size(83, 16);
			this.sdRadbtn.TabIndex = 20;
			this.sdRadbtn.TabStop = true;
			this.sdRadbtn.Text = "SoundCloud";
			this.sdRadbtn.UseVisualStyleBackColor = true;
			this.sdRadbtn.CheckedChanged += new System.EventHandler(this.bdMusicRadbtn_CheckedChanged);
			// 
			// MainUi
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.ClientSize = new System.Drawing.Size(781, 451);
			this.Controls.Add(this.sdRadbtn);
			this.Controls.Add(this.btnDownFull);
			this.Controls.Add(this.benPrebtn);
			this.Controls.Add(this.btnNextPage);
			this.Controls.Add(this.mrtzmp3Radbtn);
			this.Controls.Add(this.bdPanRadbtn);
			this.Controls.Add(this.xiamiRadbtn);
			this.Controls.Add(this.bdMusicRadbtn);
			this.Controls.Add(this.labPlayPannel);
			this.Controls.Add(this.labTime);
			this.Controls.Add(this.axWindowsMediaPlayer1);
			this.Controls.Add(this.btnSetDownAdd);
			this.Controls.Add(this.txtDownAdd);
			this.Controls.Add(this.labDownAddress);
			this.Controls.Add(this.labResult);
			this.Controls.Add(this.btnClear);
			this.Controls.Add(this.dataGridView1);
			this.Controls.Add(this.btnSearch);
			this.Controls.Add(this.txtSearch);
			this.Controls.Add(this.labSearchTip);
			this.Icon = ((System.Drawing.Icon)(componentResourceManager.GetObject("$this.Icon")));
			this.MaximumSize = new System.Drawing.Size(797, 490);
			this.MinimumSize = new System.Drawing.Size(797, 490);
			this.Name = "MainUi";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Music  Spy";
			this.TransparencyKey = System.Drawing.Color.Teal;
			this.Load += new System.EventHandler(this.MainUi_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.dgvMenu.ResumeLayout(false);
			this.labPlayPannel.ResumeLayout(false);
			this.labPlayPannel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
