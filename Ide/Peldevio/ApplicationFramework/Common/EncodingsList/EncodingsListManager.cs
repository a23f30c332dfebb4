/*
 * Keeps a list of encodings, each a display name paired with a code page, with the most recently
 * chosen one first, and persists it as a dictionary through a serializer. The constructor loads
 * the file if it exists. Otherwise it builds the list from the runtime's encodings, limited to a
 * fixed set of code pages, and moves the default code page to the front. Choosing another encoding
 * moves it to index zero, keeps the rest in order and rewrites the file.
 */
namespace Peldevio.ApplicationFramework.Common.EncodingsList
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Constants;
    using Interfaces;
    using Serialization;
    using Utilities;

    public class EncodingsListManager
    {
        private readonly DictionarySerializer<string, int> serializer;
        private readonly IFileSettingsServiceIde _fileSettingsService;
        private readonly string filePath;

        public EncodingsListManager()
            : this(Core.Api.Service.ServiceContainerCF.GetService<IFileSettingsServiceIde>())
        {
        }

        /// <summary>
        /// A null or empty filePath falls back to the encodings list file name in the common
        /// application data folder.
        /// </summary>
        public EncodingsListManager(IFileSettingsServiceIde fileSettingsService, string filePath = null)
        {
            this.serializer = new DictionarySerializer<string, int>();
            this._fileSettingsService = fileSettingsService;

            this.filePath =
                !filePath.IsNullOrEmpty() ? filePath : this._fileSettingsService.FileNameInCommonApplicationDataFolder(EncodingConstants.EncodingsListFileName);

            if (!this.EncodingsListFileExists())
            {
                this.CreateEncodingListFile();
                return;
            }

            this.EncodingsList = this.LoadEncodingsListFromFile();
        }

        public List<KeyValuePair<string, int>> EncodingsList { get; set; }

        public void UpdateEncodingsListIfNewEncodingIsChosen(int encodingCodePage)
        {
            // On an empty list, FirstOrDefault gives a pair whose Value is 0, so passing code page
            // 0 returns without change.
            var selectedEncodingAsKeyValuePair = this.EncodingsList.FirstOrDefault();

            if (selectedEncodingAsKeyValuePair.Value == encodingCodePage)
            {
                return;
            }

            this.MoveChosenEncodingInFirstPosition(encodingCodePage);
        }

        private bool EncodingsListFileExists()
        {
            return new FileHelper().Exists(this.filePath);
        }

        private void CreateEncodingListFile()
        {
            this.EncodingsList = this.CreateEncondingList();
            // Only the move writes the file, so no file is created when the default code page is
            // absent or already first.
            this.MoveChosenEncodingInFirstPosition(EncodingConstants.DefaultEncodingCodePage);
        }

        private List<KeyValuePair<string, int>> LoadEncodingsListFromFile()
        {
            return this.serializer.Deserialize(this.filePath).ToList();
        }

        private List<KeyValuePair<string, int>> CreateEncondingList()
        {
            var encodings = Encoding.GetEncodings()
                .Select(encodingInfo => new KeyValuePair<string, int>(encodingInfo.DisplayName, encodingInfo.CodePage))
                .Where(encoding => this.GetSupportedCodePages().Contains(encoding.Value))
                .OrderBy(encoding => encoding.Key).ToList();

            // Removes entries sharing a display name until every name is unique, which
            // ToDictionary in UpdateEncodingsListFile needs. For example, with two entries named
            // X, one pass removes the first of that group and the loop stops.
            while (this.GetKeyThatHasMoreThanOne(encodings).Any())
            {
                encodings.Remove(this.GetKeyThatHasMoreThanOne(encodings).First().First());
            }

            return encodings;
        }

        private IEnumerable<IGrouping<string, KeyValuePair<string, int>>> GetKeyThatHasMoreThanOne(List<KeyValuePair<string, int>> list)
        {
            return list
                .GroupBy(encoding => encoding.Key)
                .Where(encoding => encoding.Count() > 1);
        }

        private void UpdateEncodingsListFile()
        {
            this.serializer.Serialize(this.filePath, this.EncodingsList.ToDictionary(s => s.Key, s => s.Value));
        }

        private void MoveChosenEncodingInFirstPosition(int selectedEncoding)
        {
            // FindIndex gives -1 for a missing code page and 0 for one already first; both cases
            // return without writing.
            int indexOf = this.EncodingsList.FindIndex(kv => kv.Value == selectedEncoding);

            if (indexOf <= 0)
            {
                return;
            }

            KeyValuePair<string, int> selectedLanguageAsKeyPair = this.EncodingsList[indexOf];

            // Shifts the earlier entries one place right. For example, with [A,B,C,D] and C
            // chosen, index 2 gets B, index 1 gets A, and then C lands at index 0, giving
            // [C,A,B,D].
            for (var i = indexOf; i > 0; i--)
            {
                this.EncodingsList[i] = this.EncodingsList[i - 1];
            }

            this.EncodingsList[0] = selectedLanguageAsKeyPair;

            this.UpdateEncodingsListFile();
        }

        private List<int> GetSupportedCodePages()
        {
            return new List<int>
            {
                20127, // US-ASCII
                65000, // UTF-7
                65001 // UTF-8
            };
        }
    }
}
