/*
 * Reads the search API's JSON as text and, without a JSON parser, cuts it into pieces that each
 * begin at an object opening with "kind":", keeping only track pieces. JsonValue reads each field
 * from a piece by regex, so the first occurrence of a name in the piece wins and a missing field
 * reads as an empty string. Duration arrives in milliseconds and size in bytes; bit rate is always
 * 128kbps.
 */
#region 使用命名空间

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

#endregion

namespace DortaRix.SHMusic{
    /// <summary>
    /// SoundCloud搜索
    /// </summary>
    public class SoundCloudMusic{
        /// <summary>
        ///     获取歌曲结果（只取"kind":"track"的条目）
        /// </summary>
        /// <param name="url">搜索API地址</param>
        /// <returns>歌曲结果</returns>
        public static List<SongResult> GetSongResults(string url){
            var json = CommonClass.GetHtmlContent(url) ?? string.Empty;
            var srSongResults = new List<SongResult>();
            var index = 0;
            // 每个条目以 {"kind": 开头，用户条目跳过
            foreach (var item in Regex.Split(json, "(?=\\{\"kind\":\")")){
                // The text before the first kind and every non-track entry are skipped before
                // index counts, so Ids run 1, 2, 3 over tracks only.
                if (!item.StartsWith("{\"kind\":\"track\"", StringComparison.Ordinal)) continue;
                index++;
                var size = Convert.ToDouble(JsonValue(item, "original_content_size"));
                // E.g. a duration of 342000 ms becomes 342 s and then "05:42"; DownUrl is set only
                // when downloadable is the bare word true.
                srSongResults.Add(new SongResult{
                    Id = index.ToString(CultureInfo.InvariantCulture),
                    艺术家 = JsonValue(item, "username"),
                    曲名 = JsonValue(item, "title"),
                    时长 = BaiduMusic.NumToTime(Convert.ToInt32(JsonValue(item, "duration")) / 1000),
                    大小 = Math.Round(size / 1024 / 1024, 2) + "MB",
                    比特率 = "128kbps",
                    DownUrl = JsonValue(item, "downloadable") == "true" ? JsonValue(item, "download_url") : "",
                    BitRateA = JsonValue(item, "original_format"),
                    ListenUrl = JsonValue(item, "stream_url")
                });
            }
            return srSongResults;
        }

        /// <summary>
        ///     取JSON字段的值（字符串去引号并转换\u编码）
        /// </summary>
        private static string JsonValue(string json, string name){
            // Group 1 takes a quoted value, stepping over backslash escapes; group 2 takes a bare
            // value up to the next comma, } or ]. E.g. "duration": 342000, gives 342000, and a
            // JSON null gives the text null.
            var match = Regex.Match(json, "\"" + name + "\":\\s*(?:\"((?:[^\"\\\\]|\\\\.)*)\"|([^,}\\]]+))");
            if (!match.Success) return "";
            return match.Groups[1].Success ? BaiduMusic.UnicodeToString(match.Groups[1].Value).Replace("\\", "") : match.Groups[2].Value.Trim();
        }
    }
}
