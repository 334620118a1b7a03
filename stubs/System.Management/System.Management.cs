// Stand-in for System.Management (WMI), which Mono does not implement. Loaded through MONO_PATH
// in place of Mono's assembly, it keeps the shape of the members that gsr2 calls and answers the
// one query gsr2 makes, "SELECT * From Win32_LogicalDisk", from this machine's DriveInfo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Management
{
    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(Dictionary<string, object> properties) : base(properties)
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(objects);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private readonly List<ManagementObject> objects;
            private int index = -1;

            internal ManagementObjectEnumerator(List<ManagementObject> objects)
            {
                this.objects = objects;
            }

            public ManagementBaseObject Current
            {
                get { return objects[index]; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                return ++index < objects.Count;
            }

            public void Reset()
            {
                index = -1;
            }

            public void Dispose()
            {
            }
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        /// <summary>
        /// Answers Win32_LogicalDisk with one object per drive: DriveType is the DriveInfo's type
        /// number (the same numbers as WMI's), and Name is the mount point without its trailing
        /// slash, "/." for the root, so that Name + "\" is a usable path under MONO_IOMAP.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            string[] words = queryString.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length != 4 || !String.Equals(words[3], "Win32_LogicalDisk", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("Only SELECT * FROM Win32_LogicalDisk is answered: " + queryString);

            List<ManagementObject> disks = new List<ManagementObject>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                string name = drive.Name.TrimEnd('/');
                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties["Name"] = name == "" ? "/." : name;
                properties["DriveType"] = (uint)drive.DriveType;
                disks.Add(new ManagementObject(properties));
            }
            return new ManagementObjectCollection(disks);
        }
    }
}
