/*
 * Keeps a cache of per-file metadata for the files of one type in a directory, stored one line per
 * file in a metadata file whose name comes from the reader. The constructor deletes that file when
 * its first line's column count does not match the reader. If the file is missing, it rebuilds it
 * by scanning the directory, then loads every line into a Hashtable keyed by file name. Lookups
 * and updates go through the table, and Save rewrites the whole file from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CoreSharedResources
{
	public class FileMetadataStore
	{
		string _directory;
		string _metaDataFileName;
		string _filetype;

		IFileMetaDataReader _fileMetaDataReader;
		/// <summary>
		/// Keys are file names. Each key holds one entry at most.
		/// </summary>
		Hashtable FileInfoList = new Hashtable();

		public FileMetadataStore (string directory,
								  string filetype,
								  IFileMetaDataReader fileMetaDataReader,
								  bool silent = false)
		{
			// ".txt" becomes "txt", so the search pattern becomes "*txt".
			_filetype = filetype.Replace(".", "");
			_directory = directory;
			_metaDataFileName = directory + "\\" + fileMetaDataReader.MetadataFileName();
			_fileMetaDataReader = fileMetaDataReader;
			CheckColumnCount();
			if ( !File.Exists(_metaDataFileName) ) CreateNewMetaDataFile(silent);
			LoadToHashTable();
		}

		private void CheckColumnCount()
		{
			if (File.Exists(_metaDataFileName))
			{
				try
				{
					string[] allLines = File.ReadAllLines(_metaDataFileName);
					// Only the first line is checked. For example, if the reader expects 5 columns
					// and the line splits on '¤' into 4 parts, the file is deleted and later
					// rebuilt. An empty file is kept.
					if (allLines.Length > 0 && allLines[0].Split(new char[]{ '¤' }).Length != _fileMetaDataReader.ColumnCount())
						File.Delete(_metaDataFileName);
				}
				catch (IOException)
				{ }
			}
		}

		private void CreateNewMetaDataFile(bool silent = false)
		{
			// Nothing is written when the directory or file type is empty or the directory does
			// not exist, and the table then stays empty.
			if (_directory.Length > 0 && _filetype.Length > 0 && Directory.Exists(_directory) )
			{
				try
				{
					string[] files = Directory.GetFiles(_directory, "*" + _filetype);
					if (files.Length > 0)
					{
						using (StreamWriter file = File.CreateText(_metaDataFileName))
						{
							int count = 0;
							if (!silent)
								Dialogs.LoadingDlg.Open(files.Length, false, "Lista för kommande snabbinläsning skapas.");
							foreach (var fileName in files)
							{
								count++;
								IFileMetadata fileInfo = FileInfoFromFile(fileName);
								file.WriteLine(fileInfo.GetMetadataString());
								if (!silent && Dialogs.LoadingDlg.IsOpen())
								{
									// Substring drops the first 50 characters. A path of 30
									// characters gives an empty tail, so only "..." is shown.
									Dialogs.LoadingDlg.SetText("..." + fileName.Substring(Math.Min(fileName.Length, 50)));
									Dialogs.LoadingDlg.SetCurrentElement(count);
								}
							}
							if (!silent)
								Dialogs.LoadingDlg.ForceClose();
							file.Close();
						}
					}
				}
				catch (IOException)
				{ }
			}
		}

		private void LoadToHashTable()
		{
			// A second attempt in case the constructor's attempt produced no file. This call uses
			// the default non-silent mode.
			if (!File.Exists(_metaDataFileName))
				CreateNewMetaDataFile();
			if (File.Exists(_metaDataFileName))
			{
				try
				{
					foreach (var line in File.ReadAllLines(_metaDataFileName))
						AddUpdateFileInfo(_fileMetaDataReader.ParseMetadata(line), false);
				}
				catch (IOException)
				{ }
			}
		}

		private IFileMetadata FileInfoFromFile (string fileName)
		{
			return _fileMetaDataReader.CreateMetadataFromFile(fileName);
		}

		/// <summary>
		/// On a miss the metadata is read from the file and stored under the given name. A null
		/// result is not cached, so the file is read again on every call.
		/// </summary>
		public IFileMetadata GetFileInfo (String filename, bool save = true)
		{
			IFileMetadata fileMetaData = (IFileMetadata)FileInfoList[filename];
			if (fileMetaData == null)
			{
				fileMetaData = FileInfoFromFile(filename);
				if (fileMetaData != null)
				{
					FileInfoList.Add(filename, fileMetaData);
					if ( save ) Save();
				}
			}
			return fileMetaData;
		}

		public void AddUpdateFileInfo (IFileMetadata newFileInfo, bool save = true)
		{
			if (newFileInfo != null)
			{
				// Hashtable.Add throws when the key already exists, so any old entry is removed
				// first. Removing a key that is absent does nothing.
				FileInfoList.Remove(newFileInfo.FileName);
				FileInfoList.Add(newFileInfo.FileName, newFileInfo);
				if (save) Save();
			}
		}

		/// <summary>
		/// Keys are collected first because a Hashtable cannot be changed while it is being
		/// enumerated. Nothing is saved here.
		/// </summary>
		public void CleanupList (List<string> presentFiles)
		{
			List<string> forRemove = new List<string>();
			foreach (DictionaryEntry currentFileMetaData in FileInfoList)
			{
				if (presentFiles.IndexOf(((IFileMetadata)currentFileMetaData.Value).FileName) == -1)
					forRemove.Add(((IFileMetadata)currentFileMetaData.Value).FileName);
			}
			foreach (var file in forRemove)
				FileInfoList.Remove(file);
		}

		public void Save ()
		{
			// The file is recreated from scratch, with lines in the Hashtable's enumeration order.
			if (File.Exists(_metaDataFileName)) File.Delete(_metaDataFileName);
			using (StreamWriter file = File.CreateText(_metaDataFileName))
			{
				try
				{
					foreach (DictionaryEntry currentFileMetaData in FileInfoList)
					{
						file.WriteLine(((IFileMetadata)currentFileMetaData.Value).GetMetadataString());
					}
					file.Close();
				}
				catch (IOException)
				{ }
			}
		}
	}
}
