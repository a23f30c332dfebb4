// Stand-in for StoreSoftwareManagerLibrary's StoreSoftwareInfo (a software store entry: its name, version, store page and download); called members only.
using System;

namespace StoreSoftwareManagerLibrary
{
    public class StoreSoftwareInfo
    {
        public StoreSoftwareInfo(string name, Version version, string itemUrl, Uri contentDownloadUri)
        {
            Name = name;
            Version = version;
            ItemUrl = itemUrl;
            ContentDownloadUri = contentDownloadUri;
        }

        public string Name { get; }

        public Version Version { get; }

        public Uri ContentDownloadUri { get; }

        public string ItemUrl { get; }
    }
}
