// Stand-in for the ID3 tag library (Tags.ID3), which no registry serves. Only the members MusicSpy
// calls; each Save() opens the file and writes its own tag through TagLibSharp, leaving the other tag.
using System;
using System.Collections.Generic;
using System.IO;
using Tags.ID3.ID3v2Frames.BinaryFrames;
using Tags.ID3.ID3v2Frames.TextFrames;

namespace Tags.ID3{
    [Flags]
    public enum FrameFlags{
        None = 0,
        FileAlterPreservation = 0x4000
    }

    public class ID3v1{
        readonly string _path;

        public ID3v1(string path, bool create){
            _path = path;
        }

        public bool HaveTag { get; set; }
        public byte TrackNumber { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string Comment { get; set; }
        public byte Genre { get; set; }
        public string Year { get; set; }

        public void Save(){
            using (var file = TagLib.File.Create(_path)){
                file.RemoveTags(TagLib.TagTypes.Id3v1);
                if (HaveTag){
                    var tag = file.GetTag(TagLib.TagTypes.Id3v1, true);
                    tag.Track = TrackNumber;
                    tag.Title = Title;
                    tag.Performers = new[]{Artist};
                    tag.Album = Album;
                    tag.Comment = Comment;
                    tag.Genres = new[]{TagLib.Genres.IndexToAudio(Genre)};
                    tag.Year = Convert.ToUInt32(Year);
                }
                file.Save();
            }
        }
    }

    public class ID3v2{
        readonly string _path;
        readonly Dictionary<string, string> _textFrames = new Dictionary<string, string>();
        bool _clear;

        public ID3v2(string path, bool create){
            _path = path;
            AttachedPictureFrames = new List<AttachedPictureFrame>();
        }

        public bool HaveTag { get; set; }
        public List<AttachedPictureFrame> AttachedPictureFrames { get; private set; }

        public void ClearAll(){
            _clear = true;
            _textFrames.Clear();
            AttachedPictureFrames.Clear();
        }

        public void SetTextFrame(string frameId, string text){
            _textFrames[frameId] = text;
        }

        public void Save(){
            using (var file = TagLib.File.Create(_path)){
                if (_clear || !HaveTag) file.RemoveTags(TagLib.TagTypes.Id3v2);
                if (HaveTag){
                    var tag = (TagLib.Id3v2.Tag) file.GetTag(TagLib.TagTypes.Id3v2, true);
                    foreach (var frame in _textFrames)
                        tag.SetTextFrame(TagLib.ByteVector.FromString(frame.Key, TagLib.StringType.Latin1), frame.Value);
                    var pictures = new List<TagLib.IPicture>(tag.Pictures);
                    foreach (var frame in AttachedPictureFrames)
                        pictures.Add(frame.ToPicture());
                    tag.Pictures = pictures.ToArray();
                }
                file.Save();
            }
        }
    }
}

namespace Tags.ID3.ID3v2Frames.TextFrames{
    public enum TextEncodings{
        Ascii = 0,
        UTF_16 = 1,
        UTF_16BE = 2,
        UTF8 = 3
    }
}

namespace Tags.ID3.ID3v2Frames.BinaryFrames{
    public class AttachedPictureFrame{
        public enum PictureTypes{
            Other = 0
        }

        readonly string _description;
        readonly string _mimeType;
        readonly PictureTypes _pictureType;
        readonly byte[] _data;

        public AttachedPictureFrame(FrameFlags flags, string description, TextEncodings textEncoding, string mimeType, PictureTypes pictureType, Stream data){
            _description = description;
            _mimeType = mimeType;
            _pictureType = pictureType;
            _data = new BinaryReader(data).ReadBytes((int) data.Length);
        }

        internal TagLib.IPicture ToPicture(){
            var picture = new TagLib.Picture(new TagLib.ByteVector(_data)){
                Description = _description,
                Type = (TagLib.PictureType) _pictureType
            };
            if (!string.IsNullOrEmpty(_mimeType)) picture.MimeType = _mimeType;
            return picture;
        }
    }
}
