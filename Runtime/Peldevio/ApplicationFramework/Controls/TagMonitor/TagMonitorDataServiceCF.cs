/*
 * Keeps each tag monitor's tag list in memory, loaded once through the file helper in the
 * constructor. After every add or remove, the whole map is written back through the helper.
 * ReadTags returns a new empty list for an unknown monitor without storing it, while GetTags and
 * the changing methods first create an empty entry.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.TagMonitor;

namespace Peldevio.ApplicationFramework.Controls.TagMonitor
{
	public class TagMonitorDataServiceCF : ITagMonitorDataServiceCF
	{
		private readonly IDictionary<string, IList<string>> _tagMonitorTags;
		private readonly ITagMonitorDataFileHelper _tagMonitorDataFileHelper;
		public TagMonitorDataServiceCF(ITagMonitorDataFileHelper tagMonitorDataFileHelper)
		{
			_tagMonitorDataFileHelper = tagMonitorDataFileHelper;
			_tagMonitorTags = _tagMonitorDataFileHelper.ReadTagMonitorTagsFromFile();
		}

		private void CreateTagMonitorEntryIfNotExist(string tagMonitorId)
		{
			if (_tagMonitorTags.ContainsKey(tagMonitorId)) return;

			_tagMonitorTags[tagMonitorId] = new List<string>();
		}

		private void UpdateStoredTagMonitorTags()
		{
			_tagMonitorDataFileHelper.WriteTagMonitorTagsToFile(_tagMonitorTags);
		}

		public IList<string> ReadTags(string tagMonitorId)
		{
			if (!_tagMonitorTags.ContainsKey(tagMonitorId)) return new List<string>();

			// This is the stored list itself, so changes a caller makes to it alter memory but are
			// not saved until the next write.
			return _tagMonitorTags[tagMonitorId];
		}

		public void AddTag(string tagMonitorId, string tagName)
		{
			CreateTagMonitorEntryIfNotExist(tagMonitorId);

			// Duplicates are skipped, so each tag appears at most once per monitor.
			if(!_tagMonitorTags[tagMonitorId].Contains(tagName))
			{
				_tagMonitorTags[tagMonitorId].Add(tagName);
			}

			UpdateStoredTagMonitorTags();
		}

		public void RemoveTag(string tagMonitorId, string tagName)
		{
			CreateTagMonitorEntryIfNotExist(tagMonitorId);

			// Removing a tag that is not there changes nothing, yet the file is still rewritten.
			_tagMonitorTags[tagMonitorId].Remove(tagName);
			
			UpdateStoredTagMonitorTags();
		}

		public void RemoveTags(string tagMonitorId)
		{
			CreateTagMonitorEntryIfNotExist(tagMonitorId);

			_tagMonitorTags[tagMonitorId].Clear();

			UpdateStoredTagMonitorTags();
		}

		public IList<string> GetTags(string tagMonitorId)
		{
			CreateTagMonitorEntryIfNotExist(tagMonitorId);
			return _tagMonitorTags[tagMonitorId];
		}
	}
}
