// Stand-in for the Windows Media Player control (AxWMPLib, WMPLib), a device that is not rebuilt here.
// It plays no sound: it reports the states the real control would and writes each URL it plays to
// standard output.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace WMPLib{
    public enum WMPPlayState{
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3,
        wmppsScanForward = 4,
        wmppsScanReverse = 5,
        wmppsBuffering = 6,
        wmppsWaiting = 7,
        wmppsMediaEnded = 8,
        wmppsTransitioning = 9,
        wmppsReady = 10,
        wmppsReconnecting = 11
    }
}

namespace AxWMPLib{
    public class _WMPOCXEvents_PlayStateChangeEvent{
        public int newState;

        public _WMPOCXEvents_PlayStateChangeEvent(int newState){
            this.newState = newState;
        }
    }

    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);

    public class AxWindowsMediaPlayer : Control, ISupportInitialize{
        public class Settings{
            /// <summary>
            /// Setting volume changes nothing here, whereas in the real control it sets the
            /// playback loudness.
            /// </summary>
            public int volume;
        }

        public class Controls{
            readonly AxWindowsMediaPlayer _player;

            public Controls(AxWindowsMediaPlayer player){
                _player = player;
            }

            public string currentPositionString{
                // Gives a fixed "00:00" while playing and "" otherwise; the real control reports
                // the elapsed position of the current media.
                get { return _player.playState == WMPLib.WMPPlayState.wmppsPlaying ? "00:00" : ""; }
            }

            public void play(){
                if (string.IsNullOrEmpty(_player.URL)) return;
                _player.SetState(WMPLib.WMPPlayState.wmppsBuffering);
                Console.WriteLine("play " + _player.URL);
                _player.SetState(WMPLib.WMPPlayState.wmppsPlaying);
            }
        }

        public class Media{
            readonly string _url;

            public Media(string url){
                _url = url;
            }

            public string durationString{
                // Always "00:00", where the real control gives the length of the loaded media.
                get { return "00:00"; }
            }

            /// <summary>
            /// Untagged media, as the real control reports it: the title is the file name.
            /// </summary>
            public string getItemInfo(string name){
                return name == "Title" ? Path.GetFileNameWithoutExtension(new Uri(_url).AbsolutePath) : "";
            }
        }

        string _url;

        public AxWindowsMediaPlayer(){
            settings = new Settings();
            Ctlcontrols = new Controls(this);
        }

        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;

        public AxHost.State OcxState { get; set; }
        public Settings settings { get; private set; }
        public Controls Ctlcontrols { get; private set; }
        public Media currentMedia { get; private set; }
        public WMPLib.WMPPlayState playState { get; private set; }

        public string URL{
            get { return _url; }
            set{
                _url = value;
                currentMedia = new Media(value);
                SetState(WMPLib.WMPPlayState.wmppsTransitioning);
            }
        }

        void SetState(WMPLib.WMPPlayState state){
            playState = state;
            if (PlayStateChange != null) PlayStateChange(this, new _WMPOCXEvents_PlayStateChangeEvent((int) state));
        }

        public void BeginInit(){
        }

        public void EndInit(){
        }
    }
}
