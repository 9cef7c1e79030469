// Stand-in for the native POle library that the OLE site (131, ZaltaVan) links: the C++ OLE host
// that creates embedded and linked objects, runs their servers, keeps their storage and draws them.
// There is no OLE here, so a site holds what it was created from; its object is the .NET class that
// the ProgID names (Type.GetTypeFromProgID, or a loaded class marked [ProgId]); it is drawn by no
// one (no bitmap). Sites are addressed by handle as the native calls address them by pointer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace POleNative
{
    /// <summary>The events the native wrapper reports, numbered as ZaltaVan's POleWrapperEvent.</summary>
    public enum SiteEvent
    {
        Save = 0,
        Show = 1,
        Hide = 2,
        ViewChanged = 8,
        Released = 18,
        DataChange = 19
    }

    public static class Sites
    {
        private sealed class Site
        {
            public string ProgId;
            public string FilePath;
            public bool Link;
            public string ContainerPath;
            public Type ServerType;
            public object Object;
            public int Width, Height;
            public string AppName, DocName;
            public Action<int> EventSink;
        }

        private const int E_FAIL = unchecked((int)0x80004005);
        private const int STG_E_FILENOTFOUND = unchecked((int)0x80030002);

        private static readonly Dictionary<IntPtr, Site> _sites = new Dictionary<IntPtr, Site>();

        private static IntPtr Add(Site site)
        {
            IntPtr handle = Marshal.AllocHGlobal(8);
            _sites[handle] = site;
            return handle;
        }

        private static Site Get(IntPtr handle) => handle != IntPtr.Zero && _sites.TryGetValue(handle, out Site site) ? site : null;

        /// <summary>The .NET class registered for a ProgID, or null when no server is registered.</summary>
        private static Type FindServer(string progId)
        {
            if (string.IsNullOrEmpty(progId))
                return null;
            Type type = null;
            try { type = Type.GetTypeFromProgID(progId); } catch (Exception) { }
            if (type != null)
                return type;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); } catch (Exception) { continue; }
                type = types.FirstOrDefault(t => t.GetCustomAttributes(typeof(ProgIdAttribute), false)
                    .Cast<ProgIdAttribute>().Any(a => string.Equals(a.Value, progId, StringComparison.OrdinalIgnoreCase)));
                if (type != null)
                    return type;
            }
            return null;
        }

        /// <summary>A site for the object in a file, embedded (a copy) or linked; none when the file is missing.</summary>
        public static IntPtr CreateFromFile(string filePath, bool link, int flags, string containerPath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                return IntPtr.Zero;
            return Add(new Site { FilePath = filePath, Link = link, ContainerPath = containerPath });
        }

        /// <summary>A site for a new object of the class a ProgID names; none when no server is registered.</summary>
        public static IntPtr CreateFromProgId(string progId, int flags, string containerPath)
        {
            Type server = FindServer(progId);
            if (server == null)
                return IntPtr.Zero;
            return Add(new Site { ProgId = progId, ServerType = server, ContainerPath = containerPath });
        }

        public static void SetEventSink(IntPtr handle, Action<int> sink)
        {
            Site site = Get(handle);
            if (site != null)
                site.EventSink = sink;
        }

        private static void Raise(Site site, SiteEvent e) => site.EventSink?.Invoke((int)e);

        public static bool IsRunning(IntPtr handle) => Get(handle)?.Object != null;

        /// <summary>Starts the object's server: creates the object of the site's class.</summary>
        public static int Run(IntPtr handle)
        {
            Site site = Get(handle);
            if (site == null || site.ServerType == null)
                return E_FAIL;
            if (site.Object == null)
                site.Object = Activator.CreateInstance(site.ServerType);
            return 0;
        }

        public static object GetObject(IntPtr handle, bool forceRun)
        {
            Site site = Get(handle);
            if (site == null)
                return null;
            if (forceRun)
                Run(handle);
            return site.Object;
        }

        public static Guid GetClassId(IntPtr handle) => Get(handle)?.ServerType?.GUID ?? Guid.Empty;

        /// <summary>Writes the site's description (ProgID, file, link) to its storage file.</summary>
        public static int Save(IntPtr handle, string storageFileName)
        {
            Site site = Get(handle);
            if (site == null)
                return E_FAIL;
            File.WriteAllLines(storageFileName, new[] { site.ProgId ?? "", site.FilePath ?? "", site.Link ? "link" : "embed" });
            Raise(site, SiteEvent.Save);
            return 0;
        }

        /// <summary>A site read back from a storage file that <see cref="Save"/> wrote.</summary>
        public static IntPtr Load(string storageFileName, string containerPath)
        {
            if (!File.Exists(storageFileName))
                return IntPtr.Zero;
            string[] lines = File.ReadAllLines(storageFileName);
            if (lines.Length < 3)
                return IntPtr.Zero;
            return Add(new Site
            {
                ProgId = lines[0].Length > 0 ? lines[0] : null,
                ServerType = FindServer(lines[0]),
                FilePath = lines[1].Length > 0 ? lines[1] : null,
                Link = lines[2] == "link",
                ContainerPath = containerPath
            });
        }

        /// <summary>Reads a linked object's file again: fails when the file is gone.</summary>
        public static int UpdateLink(IntPtr handle)
        {
            Site site = Get(handle);
            if (site == null || !site.Link)
                return E_FAIL;
            if (!File.Exists(site.FilePath))
                return STG_E_FILENOTFOUND;
            Raise(site, SiteEvent.DataChange);
            return 0;
        }

        public static void SetHostNames(IntPtr handle, string appName, string docName)
        {
            Site site = Get(handle);
            if (site == null)
                return;
            site.AppName = appName;
            site.DocName = docName;
        }

        public static void SetExtent(IntPtr handle, int width, int height)
        {
            Site site = Get(handle);
            if (site == null)
                return;
            site.Width = width;
            site.Height = height;
            Raise(site, SiteEvent.ViewChanged);
        }

        public static bool GetExtent(IntPtr handle, out int width, out int height)
        {
            Site site = Get(handle);
            width = site?.Width ?? 0;
            height = site?.Height ?? 0;
            return site != null;
        }

        /// <summary>Out-of-place activation: runs the server and reports the object shown (or hidden).</summary>
        public static void ActivateOutOfPlace(IntPtr handle, bool show)
        {
            Site site = Get(handle);
            if (site == null || Run(handle) != 0)
                return;
            Raise(site, show ? SiteEvent.Show : SiteEvent.Hide);
        }

        public static void Deactivate(IntPtr handle)
        {
            Site site = Get(handle);
            if (site != null)
                Raise(site, SiteEvent.Hide);
        }

        /// <summary>No renderer: a site draws into no bitmap.</summary>
        public static IntPtr CreateBitmap(IntPtr hdc, IntPtr handle, uint width, uint height) => IntPtr.Zero;

        /// <summary>Closes the object and frees the site.</summary>
        public static void Release(IntPtr handle)
        {
            Site site = Get(handle);
            if (site == null)
                return;
            _sites.Remove(handle);
            Raise(site, SiteEvent.Released);
            (site.Object as IDisposable)?.Dispose();
            Marshal.FreeHGlobal(handle);
        }
    }
}
