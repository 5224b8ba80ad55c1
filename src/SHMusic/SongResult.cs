namespace DortaRix.SHMusic{
    /// <summary>
    /// 歌曲结果（属性顺序即表格列顺序）
    /// </summary>
    public class SongResult{
        /// <summary>
        /// 序号（在来源结果中的位置，从1开始）
        /// </summary>
        public string Id { get; set; }

        public string 艺术家 { get; set; }

        public string 曲名 { get; set; }

        /// <summary>
        /// 时长（mm:ss）
        /// </summary>
        public string 时长 { get; set; }

        /// <summary>
        /// 大小（MB）
        /// </summary>
        public string 大小 { get; set; }

        /// <summary>
        /// 比特率（NNNkbps）
        /// </summary>
        public string 比特率 { get; set; }

        /// <summary>
        /// 下载链接
        /// </summary>
        public string DownUrl { get; set; }

        /// <summary>
        /// 格式或歌曲Id，视来源而定
        /// </summary>
        public string BitRateA { get; set; }

        /// <summary>
        /// 试听链接
        /// </summary>
        public string ListenUrl { get; set; }
    }
}
