using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared
{
	/// <summary>
	/// Plain file picker for platforms without a native gallery: lists the folders and the image
	/// files of the current folder, goes into a folder or up one on click, and stores the path of
	/// the file clicked. SelectedFilePath stays null until a file is picked.
	/// </summary>
	public class testFileBrowser : MonoBehaviour
	{
		private const string ParentFolderEntry = "..";

		[SerializeField] private RectTransform _content;
		[SerializeField] private Button _entryPrefab;
		[SerializeField] private TextMeshProUGUI _currentFolderLabel;
		[SerializeField] private string[] _extensions = { ".png", ".jpg", ".jpeg" };

		private readonly List<Button> _entries = new List<Button>();
		private string _currentFolder;

		public string SelectedFilePath { get; private set; }

		public string CurrentFolder
		{
			get { return _currentFolder; }
		}

		/// <summary>
		/// Forgets the picked file and lists the start folder again.
		/// </summary>
		public void Reset()
		{
			SelectedFilePath = null;
			OpenFolder(_currentFolder ?? GetStartFolder());
		}

		public void OpenFolder(string folder)
		{
			if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
				folder = GetStartFolder();

			_currentFolder = folder;
			if (_currentFolderLabel != null)
				_currentFolderLabel.text = folder;

			ClearEntries();

			if (Directory.GetParent(folder) != null)
				AddEntry(ParentFolderEntry, () => OpenFolder(Directory.GetParent(folder).FullName));

			foreach (var directory in SafeList(() => Directory.GetDirectories(folder)).OrderBy(path => path, StringComparer.OrdinalIgnoreCase))
			{
				var path = directory;
				AddEntry(Path.GetFileName(path) + "/", () => OpenFolder(path));
			}

			foreach (var file in SafeList(() => Directory.GetFiles(folder)).Where(IsImage).OrderBy(path => path, StringComparer.OrdinalIgnoreCase))
			{
				var path = file;
				AddEntry(Path.GetFileName(path), () => SelectedFilePath = path);
			}
		}

		private bool IsImage(string path)
		{
			var extension = Path.GetExtension(path);
			return _extensions.Any(item => string.Equals(item, extension, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// A folder that cannot be read lists as empty.
		/// </summary>
		private static string[] SafeList(Func<string[]> list)
		{
			try
			{
				return list();
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				return new string[0];
			}
		}

		private static string GetStartFolder()
		{
			var pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
			return !string.IsNullOrEmpty(pictures) && Directory.Exists(pictures) ? pictures : Application.persistentDataPath;
		}

		private void AddEntry(string label, Action onClick)
		{
			if (_entryPrefab == null || _content == null)
				return;

			var entry = Instantiate(_entryPrefab, _content);
			entry.gameObject.SetActive(true);
			var text = entry.GetComponentInChildren<TextMeshProUGUI>();
			if (text != null)
				text.text = label;
			entry.onClick.AddListener(() => onClick());
			_entries.Add(entry);
		}

		private void ClearEntries()
		{
			foreach (var entry in _entries)
			{
				if (entry != null)
					Destroy(entry.gameObject);
			}
			_entries.Clear();
		}
	}
}
