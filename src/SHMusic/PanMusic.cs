/*
 * Loads a search page of file-share results and makes a SongResult from each div.result, reading
 * the file name from its a.title link. Artist and title come from the name without its extension,
 * split at the first " - ". The extension becomes BitRateA, and the link serves as both the listen
 * and the download URL. A page that fails to load gives an empty list; a result missing a field is
 * skipped without using up an Id.
 */
#region 使用命名空间

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Ivony.Html;
using Ivony.Html.Parser;

#endregion

namespace DortaRix.SHMusic{
    /// <summary>
    /// 网盘搜索
    /// </summary>
    public class PanMusic{
        /// <summary>
        ///     获取歌曲结果，艺术家与曲名取自文件名"艺术家 - 曲名.扩展名"
        /// </summary>
        /// <param name="url">搜索页地址</param>
        /// <returns>歌曲结果</returns>
        public static List<SongResult> GetSongResults(string url){
            var srSongResults = new List<SongResult>();
            IEnumerable<IHtmlElement> results;
            try{
                results = new JumonyParser().LoadDocument(url, Encoding.UTF8, true).Find("div.result");
            }
            catch (Exception){
                return srSongResults;
            }
            var index = 0;
            foreach (IHtmlElement ihe in results){
                try{
                    var link = ihe.FindFirst("a.title");
                    var fileName = link.Attribute("title").Value();
                    var name = Path.GetFileNameWithoutExtension(fileName);
                    // An ordinal search for the first " - ": "王菲 - 红豆.mp3" gives split 2, artist
                    // "王菲", title "红豆" and BitRateA "mp3". "A - B - C" gives artist "A" and title
                    // "B - C". With no separator the artist is empty and the whole name is the
                    // title.
                    var split = name.IndexOf(" - ", StringComparison.Ordinal);
                    var href = link.Attribute("href").Value();
                    srSongResults.Add(new SongResult{
                        Id = (index + 1).ToString(CultureInfo.InvariantCulture),
                        艺术家 = split < 0 ? "" : name.Substring(0, split),
                        曲名 = split < 0 ? name : name.Substring(split + 3),
                        大小 = ihe.FindFirst(".size").InnerText().Trim(),
                        BitRateA = Path.GetExtension(fileName).TrimStart('.'),
                        ListenUrl = href,
                        DownUrl = href
                    });
                    index++;
                }
                catch (Exception){
                    // 无法解析的结果跳过，序号保持连续
                }
            }
            return srSongResults;
        }
    }
}
