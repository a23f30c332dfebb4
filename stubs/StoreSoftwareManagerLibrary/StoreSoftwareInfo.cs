// Stand-in for StoreSoftwareManagerLibrary's StoreSoftwareInfo (a software store entry: its name and store page); called members only.
using System;

namespace StoreSoftwareManagerLibrary
{
    public class StoreSoftwareInfo
    {
        public StoreSoftwareInfo(string name, Version version, string itemUrl, Uri contentDownloadUri)
        {
            Name = name;
            ItemUrl = itemUrl;
        }

        public string Name { get; }

        public string ItemUrl { get; }
    }
}
