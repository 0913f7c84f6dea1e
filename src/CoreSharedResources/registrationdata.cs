/*
 * Two interfaces: a reader that builds file metadata from a file or from raw text, and the
 * metadata object it returns.
 */
using System;
using Microsoft.Win32;

namespace CoreSharedResources
{
	public interface IFileMetaDataReader
	{
        IFileMetadata CreateMetadataFromFile(String fileName);
        IFileMetadata ParseMetadata(string rawData);
        int ColumnCount();
        string MetadataFileName();
	}
	
	public interface IFileMetadata
	{
        string FileName
        {
        	get;
        }
        string GetMetadataString();
    }
}
