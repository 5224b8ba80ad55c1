/*
 * Checks the time and text helpers and the private MainUi comparers, which it reaches by
 * reflection. The assembly attribute makes xUnit run tests one at a time, so tests that set the
 * static CommonData cookie or use the shared window thread never overlap.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DortaRix;
using DortaRix.SHMusic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UnitTests{
    [Fact]
    public void NumToTimeWritesMinutesAndSeconds(){
        // 245 s gives 04:05; minutes are not capped at 59, so 6000 s gives 100:00.
        Assert.Equal("04:05", BaiduMusic.NumToTime(245));
        Assert.Equal("00:00", BaiduMusic.NumToTime(0));
        Assert.Equal("100:00", BaiduMusic.NumToTime(6000));
    }

    [Fact]
    public void UnicodeEscapesBecomeText(){
        Assert.Equal("晴天 ok", BaiduMusic.UnicodeToString("\\u6674\\u5929 ok"));
        Assert.Equal("晴天 RB", CommonClass.UnicodeToString("&#26228;&#22825; R&amp;B"));
    }

    static Comparison<SongResult> Comparer(string name){
        // Finds a private static MainUi comparer by name; a wrong name makes GetMethod return null
        // and CreateDelegate throw.
        var method = typeof(MainUi).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static);
        return (Comparison<SongResult>) Delegate.CreateDelegate(typeof(Comparison<SongResult>), method);
    }

    static string Sorted(string comparer, Func<SongResult, string> key, params SongResult[] songs){
        var list = new List<SongResult>(songs);
        list.Sort(Comparer(comparer));
        return string.Join(",", list.ConvertAll(s => key(s)));
    }

    [Fact]
    public void NumbersSortDescendingAndTextAscending(){
        SongResult a = new SongResult{Id = "2", 艺术家 = "b", 曲名 = "Z", 时长 = "10:00", 大小 = "9.5MB", 比特率 = "96kbps"},
                   b = new SongResult{Id = "10", 艺术家 = "a", 曲名 = "y", 时长 = "02:00", 大小 = "10.25MB", 比特率 = "320kbps"},
                   c = new SongResult{Id = "1", 艺术家 = "C", 曲名 = "晴天", 时长 = "03:30", 大小 = "1MB", 比特率 = "128kbps"};
        Assert.Equal("320kbps,128kbps,96kbps", Sorted("SortByBitRate", s => s.比特率, a, b, c));
        // Ids compare as numbers and descend: as strings, "2" would sort before "10".
        Assert.Equal("10,2,1", Sorted("SortById", s => s.Id, a, b, c));
        Assert.Equal("10.25MB,9.5MB,1MB", Sorted("SortBySize", s => s.大小, a, b, c));
        // Text ascends by character code: upper-case C comes before a and b, and 晴天 after Latin
        // letters.
        Assert.Equal("C,a,b", Sorted("SortByArtistName", s => s.艺术家, a, b, c));
        Assert.Equal("Z,y,晴天", Sorted("SortBySongName", s => s.曲名, a, b, c));
        Assert.Equal("02:00,03:30,10:00", Sorted("SortBySongTime", s => s.时长, a, b, c));
        // An entry whose bit rate or size is null sorts after one that has a value.
        Assert.Equal("128kbps,", Sorted("SortByBitRate", s => s.比特率, new SongResult(), c));
        Assert.Equal("1MB,", Sorted("SortBySize", s => s.大小, new SongResult(), c));
    }
}
