/*
 * Scrapes a search results page with the Jumony parser, turns each song row into a SongResult,
 * then adds bitrate, size, duration and URLs from a per-song link query. GetResCount loads the
 * page and keeps the matched rows in the static _spans field. GetSongResults calls it first and
 * reads those rows, so each call replaces the rows from the one before. SecondProcResults takes
 * that list and reads the song id from BitRateA. It asks one link service first and falls back to
 * a second when the first gives no match.
 */
#region 使用命名空间

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Ivony.Html;
using Ivony.Html.Parser;
using System.Text.RegularExpressions;
using Tags;

#endregion

namespace DortaRix.SHMusic{
    public class BaiduMusic{
        // 使用百度获取歌曲数量
        private static IEnumerable<IHtmlElement> _spans;

        /// <summary>
        ///     获取歌曲结果数量
        /// </summary>
        /// <returns>返回歌曲数量</returns>
        public static int GetResCount(string url){
            // Any load or parse failure yields 0 and clears _spans, so no earlier search's rows remain.
            try{
                JumonyParser parser = new JumonyParser();
                IHtmlDocument document = parser.LoadDocument(url, Encoding.UTF8, true);
                // Each li under the song list container is one result row.
                _spans = document.Find(".search-song-list.song-list.song-list-hook ul li");
                return _spans == null ? 0 : _spans.Count();
            }
            catch (Exception){
                // A failed load clears _spans, so rows from an earlier search are not reused.
                _spans = null;
                return 0;
            }
        }


        /// <summary>
        ///     获取歌曲基本信息结果
        /// </summary>
        /// <returns></returns>
        public static List<SongResult> GetSongResults(string url){
            // Called for its side effect of filling _spans; the count it returns is ignored.
            GetResCount(url);
            if (_spans == null) return new List<SongResult>(0);
            var srSongResults = new List<SongResult>();
            var index = 0;
            foreach (IHtmlElement ihe in _spans){
                try{
                    // index goes up before parsing and back down on failure, so Ids stay
                    // consecutive: if rows 1 and 3 parse but row 2 throws, row 3 gets Id "2".
                    index++;
                    var sQuName = ihe.FindFirst(".song-title a").Attribute("title").Value();
                    string href = ihe.FindFirst(".song-title a").Attribute("href").Value();
                    // For "/song/123#x", index2 is 9 and Substring(6, 3) skips the six characters
                    // of "/song/", giving "123".
                    if (href.Contains("#")){
                        var index2 = href.IndexOf("#", StringComparison.Ordinal);
                        href = href.Substring(6, index2 - 6);
                    }else 
                        href = href.Replace("/song/", "");
                    string sArtist = ihe.FindFirst(".author_list").Attribute("title").Value();
                    // BitRateA holds the song id here; SecondProcResults later overwrites it with
                    // the format name.
                    var sr = new SongResult{
                        Id = index.ToString(CultureInfo.InvariantCulture),
                        艺术家 = sArtist,
                        曲名 = sQuName,
                        BitRateA = href
                    };
                    srSongResults.Add(sr);
                }
                catch (Exception){
                    index--;
                }
            }
            return srSongResults;
        }

        /// <summary>
        ///     二次获取歌曲结果
        /// </summary>
        /// <param name="srSongResults">方法GetSongResults(url)处理后的结果.</param>
        /// <returns>返回基本信息+二次解析总结果</returns>
        public static List<SongResult> SecondProcResults(List<SongResult> srSongResults){
            using (var webClient = new System.Net.WebClient()){
                foreach (SongResult sr in srSongResults){
                    string htmlInfo;
                    try{
                        // Rows without a song id are left without link data.
                        if (string.IsNullOrEmpty(sr.BitRateA)) continue;
                        htmlInfo =
                            webClient.DownloadString("http://musicmini.baidu.com/app/link/getLinks.php?linkType=1&isLogin=1&clientVer=8.1.0.8&isHq=1&songAppend=&isCloud=0&hasMV=1&songId=" +
                                                     sr.BitRateA);
                    }
                    catch (Exception){
                        // Empty text matches nothing, so a failed download goes on to the fallback
                        // service.
                        htmlInfo = string.Empty;
                    }

                    // Groups: 1 stream URL, 2 format, 3 size in bytes, 4 kbps, 5 duration in
                    // seconds.
                    var matches = Regex.Matches(htmlInfo, @"(?<=file_id[\s\S]+?url"":\s*"")([\s\S]+?)(?:""?"",""display_url""[\s\S]+?format"":\s*"")([^""]+)(?:"",[\s\S]+?""size"":\s*)(\d+)(?:,\s*""kbps"":\s*)(\d+)(?:,\s*""duration"":\s*)(\d+)(?=,)");
                    if (matches.Count <= 0){
                        //解析道[百度官网]的MP3
                        try{
                            htmlInfo = CommonClass.GetHtmlContent("http://music.baidu.com/data/music/fmlink?songIds=" + sr.BitRateA + "&type=mp3&rate=320");
                        }
                        catch (Exception){
                            continue;
                        }

                        // Groups: 1 time in seconds, 2 songLink, 3 size in bytes.
                        matches = Regex.Matches(htmlInfo, "(?<=\"time\":)(\\d+)(?:[\\s\\S]+?songLink\":\")([^\"]+?)(?:\",[\\s\\S]+?size\":)(\\d+)(?=,\")");
                        if (matches.Count <= 0) continue;
                        // The bitrate label is fixed here rather than read from the response.
                        sr.比特率 = "128kbps";
                        // Bytes become megabytes with two decimals: 5242880 gives "5MB".
                        sr.大小 = Math.Round(Convert.ToDouble(matches[0].Groups[3].Value) / 1024 / 1024, 2) + "MB";
                        sr.时长 = NumToTime(Convert.ToInt32(matches[0].Groups[1].Value));
                        sr.BitRateA = "mp3";
                        sr.ListenUrl = sr.DownUrl = UnicodeToString(matches[0].Groups[2].Value).Replace("\\", "");
                    }
                    else{
                        //百度MP3
                        sr.比特率 = matches[0].Groups[4].Value + "kbps";
                        sr.大小 = Math.Round(Convert.ToDouble(matches[0].Groups[3].Value) / 1024 / 1024, 2) + "MB";
                        sr.时长 = NumToTime(Convert.ToInt32(matches[0].Groups[5].Value));
                        sr.BitRateA = matches[0].Groups[2].Value;
                        sr.DownUrl = matches[0].Groups[1].Value.Replace("\\", "");
                        sr.ListenUrl = matches[0].Groups[1].Value.Replace("\\", "");
                    }
                    // With a second match and a flac first result, listening uses the second
                    // entry's URL instead.
                    if (matches.Count <= 1) continue;
                    if (sr.BitRateA == "flac")
                        sr.ListenUrl = matches[1].Groups[1].Value.Replace("\\", "");
                }
            }
            return srSongResults;
        }


        /// <summary>
        ///     将int型转换为00:00格式
        /// </summary>
        public static string NumToTime(int num){
            // Minutes are never folded into hours: 185 gives "03:05", 3725 gives "62:05".
            int min = num/60; //分钟
            int tsec = num%60; //剩余秒数
            var tMin = min.ToString(CultureInfo.InvariantCulture).Length == 1 ? "0" + min : min.ToString(CultureInfo.InvariantCulture);
            tMin += ":";
            tMin += tsec.ToString(CultureInfo.InvariantCulture).Length == 1 ? "0" + tsec : tsec.ToString(CultureInfo.InvariantCulture);
            return tMin;
        }

        /// <summary>
        ///     将Unicode转换为字符串
        /// </summary>
        public static string UnicodeToString(string input){
            //用正则表达式匹配字符串中的 \u****
            var Ms = Regex.Matches(input, "\\\\u([0-9a-f]{4})");
            foreach (Match m in Ms){
                //将 \u**** 的值转为 0x**** 的16进制表示，再转为10进制
                var c = (char) int.Parse(m.Groups[1].Value, NumberStyles.HexNumber);
                //进行替换
                input = input.Replace(m.Value, c.ToString(CultureInfo.InvariantCulture));
            }
            return input;
        }
    }
}
