// Stand-in for System.Management (WMI), which these machines lack: it answers from the stand-in
// device's list of plugged USB devices (stubs/USBDevices.cs).
using MinotiaStubs;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Management
{
    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(properties.Select(p => new PropertyData(p.Key))); }
        }

        public object GetPropertyValue(string propertyName)
        {
            return properties[propertyName];
        }
    }

    public class PropertyData
    {
        internal PropertyData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class PropertyDataCollection : IEnumerable<PropertyData>
    {
        private readonly List<PropertyData> items;

        internal PropertyDataCollection(IEnumerable<PropertyData> items)
        {
            this.items = items.ToList();
        }

        public IEnumerator<PropertyData> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementBaseObject>, IDisposable
    {
        private readonly List<ManagementBaseObject> items;

        internal ManagementObjectCollection(List<ManagementBaseObject> items)
        {
            this.items = items;
        }

        public IEnumerator<ManagementBaseObject> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public void Dispose() { }
    }

    /// <summary>
    /// Answers "... WHERE DeviceID LIKE 'pattern'" over the plugged devices. In the pattern % is any
    /// run, _ any one character and \\ one backslash; the match ignores case, as WQL does.
    /// </summary>
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly Regex deviceId;

        public ManagementObjectSearcher(string queryString)
        {
            string like = Regex.Match(queryString, @"DeviceID\s+LIKE\s+'([^']*)'", RegexOptions.IgnoreCase).Groups[1].Value;
            string pattern = Regex.Escape(like.Replace(@"\\", @"\")).Replace("%", ".*").Replace("_", ".");
            deviceId = new Regex("^" + pattern + "$", RegexOptions.IgnoreCase);
        }

        public ManagementObjectCollection Get()
        {
            List<ManagementBaseObject> found = new List<ManagementBaseObject>();
            foreach (string id in USBDevices.Plugged().Where(d => deviceId.IsMatch(d)))
            {
                string kind = id.StartsWith("HID", StringComparison.OrdinalIgnoreCase) ? "USB Input Device" : "USB Device";
                found.Add(new ManagementBaseObject(new Dictionary<string, object> {
                    { "Caption", kind }, { "Manufacturer", "Minotia" }, { "Description", kind },
                    { "DeviceID", id }, { "PNPDeviceID", id } }));
            }
            return new ManagementObjectCollection(found);
        }

        public void Dispose() { }
    }

    public class WqlEventQuery
    {
        public WqlEventQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; private set; }
    }

    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs(ManagementBaseObject newEvent)
        {
            NewEvent = newEvent;
        }

        public ManagementBaseObject NewEvent { get; private set; }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    /// <summary>
    /// While started, raises EventArrived from a background thread each time the plugged list changes.
    /// </summary>
    public class ManagementEventWatcher
    {
        // The polling thread runs while it is the current one: Stop clears it, and a Start after a
        // Stop begins a new thread while the old one ends.
        private volatile Thread thread;

        public WqlEventQuery Query { get; set; }

        public event EventArrivedEventHandler EventArrived;

        public void Start()
        {
            if (thread != null)
                return;
            string[] seen = USBDevices.Plugged();
            Thread worker = null;
            worker = new Thread(() =>
            {
                while (thread == worker)
                {
                    Thread.Sleep(200);
                    string[] now = USBDevices.Plugged();
                    if (thread == worker && !now.SequenceEqual(seen))
                    {
                        seen = now;
                        EventArrivedEventHandler handler = EventArrived;
                        if (handler != null)
                            handler(this, new EventArrivedEventArgs(new ManagementBaseObject(
                                new Dictionary<string, object> { { "TIME_CREATED", (ulong)DateTime.Now.ToFileTime() } })));
                    }
                }
            });
            worker.IsBackground = true;
            thread = worker;
            worker.Start();
        }

        public void Stop()
        {
            thread = null;
        }
    }
}
