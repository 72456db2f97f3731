using System.Drawing;
using System.Globalization;

namespace CalleLioPresenter.UCB
{
    /// <summary>
    /// The header of a frame, sent in the frame request's query beside the session: the frame's
    /// number, the screen rectangle it shows and the milliseconds since the first frame.
    /// lastPacketFailed tells whether the last frame failed to reach the server.
    /// </summary>
    public class UCBPacketHeader
    {
        public static bool lastPacketFailed = false;

        private readonly int sequence;
        private readonly Rectangle bounds;
        private readonly double time;

        public UCBPacketHeader(int sequence, Rectangle bounds, double time)
        {
            this.sequence = sequence;
            this.bounds = bounds;
            this.time = time;
        }

        public string ToQueryString()
        {
            return string.Format(CultureInfo.InvariantCulture, "seq={0}&x={1}&y={2}&width={3}&height={4}&time={5:0}",
                sequence, bounds.X, bounds.Y, bounds.Width, bounds.Height, time);
        }
    }
}
