// Stand-in for AxMediaPlayerCELib._IMediaPlayerControlEvents_MediaStateChangedEvent: the media player's state-change event, carrying the new state number.
namespace AxMediaPlayerCELib
{
    public class _IMediaPlayerControlEvents_MediaStateChangedEvent
    {
        public int newMediaState;

        public _IMediaPlayerControlEvents_MediaStateChangedEvent(int newMediaState)
        {
            this.newMediaState = newMediaState;
        }
    }
}
