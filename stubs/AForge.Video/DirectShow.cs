// Stand-in for AForge.Video.DirectShow (DirectShow cameras). There is no camera here: the collection lists one
// stand-in device, which sends a generated picture (a light item on a black cloth) as its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public FilterInfo(string name, string monikerString)
        {
            Name = name;
            MonikerString = monikerString;
        }

        public string Name { get; private set; }

        public string MonikerString { get; private set; }
    }

    public class FilterInfoCollection : IEnumerable<FilterInfo>
    {
        private readonly List<FilterInfo> filters = new List<FilterInfo>();

        public FilterInfoCollection(Guid category)
        {
            if (category == FilterCategory.VideoInputDevice)
            {
                filters.Add(new FilterInfo("Camera stand-in", "stand-in:camera:0"));
            }
        }

        public int Count
        {
            get { return filters.Count; }
        }

        public FilterInfo this[int index]
        {
            get { return filters[index]; }
        }

        public IEnumerator<FilterInfo> GetEnumerator()
        {
            return filters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class VideoCapabilities
    {
        public VideoCapabilities(Size frameSize)
        {
            FrameSize = frameSize;
        }

        public Size FrameSize { get; private set; }
    }

    public class VideoCaptureDevice
    {
        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
        private Thread thread;

        public VideoCaptureDevice(string deviceMoniker)
        {
            // These four sizes are fixed in this stub, whereas AForge reads the capabilities from
            // the device.
            VideoCapabilities = new[] { new Size(640, 480), new Size(1280, 720), new Size(1600, 1200), new Size(1920, 1080) }
                .Select(size => new VideoCapabilities(size)).ToArray();
            // AForge leaves VideoResolution null by default and lets the device choose; this stub
            // starts at 640x480.
            VideoResolution = VideoCapabilities[0];
        }

        public event NewFrameEventHandler NewFrame;

        public VideoCapabilities[] VideoCapabilities { get; private set; }

        public VideoCapabilities VideoResolution { get; set; }

        /// <summary>
        /// This stub ignores the moniker and starts a new thread even while one is running, whereas
        /// AForge's Start does nothing while running.
        /// </summary>
        public void Start()
        {
            stopEvent.Reset();
            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        public void SignalToStop()
        {
            stopEvent.Set();
        }

        public void WaitForStop()
        {
            if (thread != null)
            {
                thread.Join();
                thread = null;
            }
        }

        public void Stop()
        {
            SignalToStop();
            WaitForStop();
        }

        private void Run()
        {
            Size size = VideoResolution.FrameSize;
            while (!stopEvent.WaitOne(40))
            {
                using (Bitmap frame = new Bitmap(size.Width, size.Height))
                {
                    using (Graphics g = Graphics.FromImage(frame))
                    {
                        g.Clear(Color.Black);
                        g.FillRectangle(Brushes.WhiteSmoke, size.Width / 4, size.Height / 4, size.Width / 2, size.Height / 2);
                    }
                    NewFrameEventHandler handler = NewFrame;
                    if (handler != null)
                    {
                        handler(this, new NewFrameEventArgs(frame));
                    }
                }
            }
        }
    }
}
