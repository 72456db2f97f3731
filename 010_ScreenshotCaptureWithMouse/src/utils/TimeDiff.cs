/*
 * Measures the milliseconds since a start moment. The first reading after construction or Reset
 * starts the clock and returns 0.
 */
using System;

namespace ScreenshotCaptureWithMouse.utils
{
    public class TimeDiff
    {
        private DateTime _initialTime = new DateTime();
        public void Reset()
        {
            _initialTime = new DateTime();
        }

        public void SetInitialTimeToNow()
        {
            _initialTime = DateTime.Now;
        }

        public double GetDiffTimeNowInMilliseconds()
        {
            // new DateTime() equals DateTime.MinValue, which marks an unset start. For example,
            // starting at 10:00:00.000 and reading at 10:00:01.250 gives 1250.
            if (_initialTime.Equals(DateTime.MinValue))
            {
                SetInitialTimeToNow();
                return 0;
            }
            TimeSpan ts = DateTime.Now - _initialTime;
            return ts.TotalMilliseconds;

        }
        
    }
}
