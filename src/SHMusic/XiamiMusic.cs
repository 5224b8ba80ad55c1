/*
 * Loads a search page and builds a SongResult from each row of table.track_list that holds a
 * recommendids input, whose value is the song id kept in BitRateA. For each such row it then
 * fetches that song's playlist and takes the text of the first location element as both the listen
 * and the download URL, so a page costs one extra request per row. A page that fails to load gives
 * an empty list; a row that throws anywhere, the playlist request included, is skipped without
 * using up an Id.
 */
#region 使用命名空间

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Ivony.Html;
using Ivony.Html.Parser;

#endregion

namespace DortaRix.SHMusic{
    /// <summary>
    /// 虾米音乐搜索
    /// </summary>
    public class XiamiMusic{
        /// <summary>
        ///     获取歌曲结果，试听与下载地址取自每首歌的playlist
        /// </summary>
        /// <param name="url">搜索页地址</param>
        /// <returns>歌曲结果</returns>
        public static List<SongResult> GetSongResults(string url){
            var srSongResults = new List<SongResult>();
            IEnumerable<IHtmlElement> rows;
            try{
                rows = new JumonyParser().LoadDocument(url, Encoding.UTF8, true).Find("table.track_list tr");
            }
            catch (Exception){
                return srSongResults;
            }
            var index = 0;
            foreach (IHtmlElement ihe in rows){
                try{
                    var songId = ihe.FindFirst("input[name=recommendids]").Attribute("value").Value();
                    var sr = new SongResult{
                        Id = (index + 1).ToString(CultureInfo.InvariantCulture),
                        艺术家 = ihe.FindFirst(".song_artist a").Attribute("title").Value(),
                        曲名 = ihe.FindFirst(".song_name a").Attribute("title").Value(),
                        BitRateA = songId
                    };
                    var playlist = CommonClass.GetHtmlContent("http://www.xiami.com/song/playlist/id/" + songId);
                    // A lazy match up to the first closing tag; with no location element, Value is
                    // "" and the row is still added with empty URLs.
                    sr.ListenUrl = sr.DownUrl = Regex.Match(playlist, "(?<=<location>)([\\s\\S]+?)(?=</location>)").Value.Trim();
                    srSongResults.Add(sr);
                    index++;
                }
                catch (Exception){
                    // 无法解析的行跳过，序号保持连续
                }
            }
            return srSongResults;
        }
    }
}
