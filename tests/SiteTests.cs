/*
 * Runs each search source against the sites it queries and compares every result, flattened by Row
 * into one pipe-separated string of all nine fields. Baidu, SoundCloud, Xiami and Pan take a
 * search URL and return rows directly. Mrtzc needs its session first, then GetResCount with a page
 * URL carrying the search hash, before GetSongResults, GetListenUrl and SecondPorcList. The Mrtzc
 * tests change the static CommonData cookie, and any later test in the process sees that change.
 */
using System;
using System.Linq;
using System.Net;
using System.Web.Security;
using DortaRix;
using DortaRix.SHMusic;
using Xunit;

/// <summary>
/// The search sources against the stand-in sites (run under stubs/run).
/// </summary>
public class SiteTests{
    static string Row(SongResult s){
        // string.Join prints null as empty, which is why Xiami's row has empty 时长, 大小 and 比特率
        // between 曲名 and DownUrl.
        return string.Join("|", s.Id, s.艺术家, s.曲名, s.时长, s.大小, s.比特率, s.DownUrl, s.BitRateA, s.ListenUrl);
    }

    static string Baidu(string key, int start){
        // start is the result offset and each page asks for 20 rows, so start 20 is the second
        // page.
        return "http://music.baidu.com/search/song?key=" + key + "&start=" + start + "&size=20";
    }

    [Fact]
    public void BaiduFindsLosslessMp3AndFmlinkFiles(){
        // Three searches are joined before a single SecondProcResults call; each search numbers
        // its own rows, so every expected Id is 1.
        var rows = BaiduMusic.SecondProcResults(BaiduMusic.GetSongResults(Baidu("Queen", 0))
            .Concat(BaiduMusic.GetSongResults(Baidu("Beatles", 0))).Concat(BaiduMusic.GetSongResults(Baidu("十年", 0))).ToList());
        Assert.Equal(new[]{
            "1|Queen|Crazy Little Thing Called Love|02:43|17.49MB|900kbps|http://file.qianqian.com/900/1010.flac|flac|http://file.qianqian.com/320/1010.mp3",
            "1|The Beatles|All You Need Is Love|03:48|6.96MB|256kbps|http://file.qianqian.com/256/1006.mp3|mp3|http://file.qianqian.com/256/1006.mp3",
            "1|陈奕迅|十年|03:25|3.13MB|128kbps|http://file.qianqian.com/128/1004.mp3|mp3|http://file.qianqian.com/128/1004.mp3"
        }, rows.Select(Row));
    }

    [Fact]
    public void BaiduPagesByStartAndFindsNothingForNoMatchOrAFailedPage(){
        var second = BaiduMusic.GetSongResults(Baidu("love", 20));
        // The second page restarts Ids at 1 rather than going on from 21.
        Assert.Equal(new[]{"1|Tina Turner", "2|张学友", "3|Dido"}, second.Select(s => s.Id + "|" + s.艺术家));
        // A page that fails to load and a search with no hits both give an empty list, not an
        // exception.
        Assert.Empty(BaiduMusic.GetSongResults("http://music.baidu.com/search/missing"));
        Assert.Empty(BaiduMusic.GetSongResults(Baidu("nosuchsong", 0)));
    }

    [Fact]
    public void SoundCloudSkipsUsersAndKeepsStreamOnlyTracks(){
        var rows = SoundCloudMusic.GetSongResults("https://api.sndcdn.com/search?q=Celine Dion&facet=model&limit=20&offset=0&client_id=C");
        // DownUrl is empty because the track is not marked downloadable.
        Assert.Equal("1|Celine Dion|The Power of Love|05:42|57.53MB|128kbps||wav|https://api.soundcloud.com/tracks/1008/stream", Row(rows.Single()));
        rows = SoundCloudMusic.GetSongResults("https://api.sndcdn.com/search?q=Adele&facet=model&limit=20&offset=0&client_id=C");
        Assert.Equal("https://api.soundcloud.com/tracks/1005/download", rows.Single().DownUrl);
        // Without client_id the search yields no rows.
        Assert.Empty(SoundCloudMusic.GetSongResults("https://api.sndcdn.com/search?q=Adele&facet=model&limit=20&offset=0"));
    }

    [Fact]
    public void XiamiTakesLinksFromThePlaylist(){
        var rows = XiamiMusic.GetSongResults("http://www.xiami.com/search/song/page/1?spm=a&key=周杰伦+晴天");
        Assert.Equal("1|周杰伦|晴天||||http://m5.file.xiami.com/320/1001.mp3|1001|http://m5.file.xiami.com/320/1001.mp3", Row(rows.Single()));
        Assert.Equal(3, XiamiMusic.GetSongResults("http://www.xiami.com/search/song/page/2?spm=a&key=love").Count);
    }

    [Fact]
    public void PanSplitsTheFileName(){
        var rows = PanMusic.GetSongResults("http://www.haatoo.com/query/王菲/1");
        Assert.Equal("1|王菲|红豆||9.84MB||http://pan.baidu.com/s/1m1002|mp3|http://pan.baidu.com/s/1m1002", Row(rows.Single()));
        Assert.Empty(PanMusic.GetSongResults("http://www.haatoo.com/query/nosuchsong/1"));
    }

    static string MrtzcPage(string searchText, int page){
        // The hash pagechange.php expects is the lower-cased text with spaces joined by %20,
        // hashed with MD5, as lower-case hex; e.g. "Never Asked" is hashed as "never%20asked".
        var hash = FormsAuthentication.HashPasswordForStoringInConfigFile(string.Join("%20", searchText.ToLower().Split(' ')), "MD5");
        return "http://mrtzcmp3.net/pagechange.php?hash=" + hash.ToLower() + "&page=" + page;
    }

    [Fact]
    public void MrtzcSearchesListensAndMeasuresWithItsSession(){
        MrtzcMusic.SetSesionCode();
        Assert.Matches("^sessioncode=[0-9a-f]+$", CommonData.SessionId);
        // 23 is the total from #count; the page's rows are kept for the next call.
        Assert.Equal(23, MrtzcMusic.GetResCount(MrtzcPage("Love", 2), "Love"));
        var rows = MrtzcMusic.GetSongResults(2);
        // rows[2] has Id 3, numbered within the page; size and bit rate stay empty until
        // SecondPorcList runs.
        Assert.Equal("3|Dido|Thank You Love|03:38|||||http://mrtzcmp3.net/listen.php?id=1032", Row(rows[2]));
        Assert.Equal("http://mrtzcmp3.net/dl/128/1032_Get_a_a.mp3", MrtzcMusic.GetListenUrl(rows[2].ListenUrl));
        MrtzcMusic.SecondPorcList(rows);
        // SecondPorcList fills only 大小 and 比特率, so DownUrl stays empty.
        Assert.Equal("3|Dido|Thank You Love|03:38|3.33MB|128kbps|||http://mrtzcmp3.net/listen.php?id=1032", Row(rows[2]));
        Assert.Equal("320kbps", rows[1].比特率);
    }

    [Fact]
    public void MrtzcRefusesUnknownSessionsAndHashes(){
        MrtzcMusic.SetSesionCode();
        // The hash comes from text other than the one sent to search.php, so the page request
        // fails with a WebException.
        Assert.Throws<WebException>(() => MrtzcMusic.GetResCount(MrtzcPage("never asked", 1), "other words"));
        // A session code the site never issued is refused as well.
        CommonData.Cookie = CommonData.CookieHeader + "; sessioncode=0123; ";
        Assert.Throws<WebException>(() => MrtzcMusic.GetResCount(MrtzcPage("love", 1), "love"));
    }
}
