// A stand-in for SharePoint's site, web, folder, file, list and custom-action objects (Microsoft.SharePoint), not the real thing.
// It keeps everything in memory: a site holds webs, a web holds folders with files (as bytes), lists and user custom actions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint
{
    public class SPSite
    {
        private readonly List<SPWeb> webs = new List<SPWeb>();

        public SPSite(string url)
        {
            Url = url;
            webs.Add(new SPWeb(this, "/", true));
        }

        public string Url { get; private set; }
        public SPWeb RootWeb { get { return webs[0]; } }
        public SPWebCollection AllWebs { get { return new SPWebCollection(webs); } }

        /// <summary>Host side: adds a sub web under the given server-relative url.</summary>
        public SPWeb AddWeb(string serverRelativeUrl)
        {
            var web = new SPWeb(this, serverRelativeUrl, false);
            webs.Add(web);
            return web;
        }
    }

    public class SPWebCollection : IEnumerable<SPWeb>
    {
        private readonly List<SPWeb> webs;
        internal SPWebCollection(List<SPWeb> webs) { this.webs = webs; }
        public IEnumerator<SPWeb> GetEnumerator() { return webs.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPWeb : IDisposable
    {
        internal SPWeb(SPSite site, string serverRelativeUrl, bool isRoot)
        {
            Site = site;
            ServerRelativeUrl = serverRelativeUrl;
            IsRootWeb = isRoot;
            Exists = true;
            Language = 1033;
            Folders = new SPFolderCollection(this);
            UserCustomActions = new SPUserCustomActionCollection();
            ListTemplates = new SPListTemplateCollection();
            Lists = new SPListCollection();
        }

        public SPSite Site { get; private set; }
        public string ServerRelativeUrl { get; private set; }
        public string Url { get { return Site.Url.TrimEnd('/') + ServerRelativeUrl; } }
        public bool IsRootWeb { get; private set; }
        public bool Exists { get; set; }
        public uint Language { get; set; }
        public SPFolderCollection Folders { get; private set; }
        public SPUserCustomActionCollection UserCustomActions { get; private set; }
        public SPListTemplateCollection ListTemplates { get; private set; }
        public SPListCollection Lists { get; private set; }
        /// <summary>Nothing to release: everything stays in memory.</summary>
        public void Dispose() { }
    }

    public class SPFolderCollection : IEnumerable<SPFolder>
    {
        private readonly SPWeb web;
        private readonly List<SPFolder> folders = new List<SPFolder>();
        internal SPFolderCollection(SPWeb web) { this.web = web; }

        /// <summary>A folder that is not there comes back with Exists false.</summary>
        public SPFolder this[string name]
        {
            get
            {
                var folder = folders.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
                return folder ?? new SPFolder(web, name, false);
            }
        }

        public SPFolder Add(string name)
        {
            var folder = this[name];
            if (!folder.Exists)
            {
                folder = new SPFolder(web, name, true);
                folders.Add(folder);
            }
            return folder;
        }

        public void Delete(string name)
        {
            var folder = this[name];
            if (!folder.Exists) throw new ArgumentException("Folder " + name + " does not exist.");
            folder.Exists = false;
            folders.Remove(folder);
        }

        public IEnumerator<SPFolder> GetEnumerator() { return folders.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPFolder
    {
        private readonly SPWeb web;
        internal SPFolder(SPWeb web, string name, bool exists)
        {
            this.web = web;
            Name = name;
            Exists = exists;
            Files = new SPFileCollection();
        }

        public string Name { get; private set; }
        /// <summary>Web-relative url, as the folder's name.</summary>
        public string Url { get { return Name; } }
        public string ServerRelativeUrl { get { return web.ServerRelativeUrl.TrimEnd('/') + "/" + Name; } }
        public bool Exists { get; internal set; }
        public SPFileCollection Files { get; private set; }
    }

    public class SPFileCollection : IEnumerable<SPFile>
    {
        private readonly List<SPFile> files = new List<SPFile>();

        public SPFile Add(string urlOfFile, byte[] file, bool overwrite)
        {
            var name = urlOfFile.Substring(urlOfFile.LastIndexOf('/') + 1);
            var existing = files.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
            {
                if (!overwrite) throw new InvalidOperationException("A file named " + name + " already exists.");
                files.Remove(existing);
            }
            var added = new SPFile(name, file);
            files.Add(added);
            return added;
        }

        public IEnumerator<SPFile> GetEnumerator() { return files.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPFile
    {
        private readonly byte[] content;
        internal SPFile(string name, byte[] content)
        {
            Name = name;
            this.content = (byte[])content.Clone();
        }

        public string Name { get; private set; }
        public long Length { get { return content.Length; } }
    }
}
