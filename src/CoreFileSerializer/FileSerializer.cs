/*
 * Stores lists of strings as Deflate-compressed text files and reads them back into nested lists.
 * On save, Write flattens the list into one line per string in a hidden temporary file, then
 * CompressFile deflates it into the target, and SerializeHelper can additionally encrypt the
 * result through FileUtilities. On load, the file is copied beside itself with a "tmp" suffix,
 * Decompress inflates it, and Load rebuilds the nesting from the block marker lines. Temporary
 * files live in a folder per process from GetTemporaryFileDirectory and are deleted after each
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using CoreUtilities;
using System.IO.Compression;

namespace CoreFileSerializer
{
    public static class FileSerializer
    {
        /// <summary>
        /// Marker strings and converters between values and their one-line text forms.
        /// </summary>
        public class Constants
        {
            public const string SIGN_NULL = "<!^^null^^!>";
            public const string SIGN_NEWLINE = "^*n*^";
            public const string SIGN_START_BLOCK = "~<~";
            public const string SIGN_END_BLOCK = "~>~";
            public const string ZIP_PASSWORD = "ZIP_PASSWORD_PLACEHOLDER";

            /// <summary>
            /// Only "1" is true; any other text, including null, is false.
            /// </summary>
            public static bool StringToBool(string x)
            {
                return x == "1" ? true : false;
            }

            /// <summary>
            /// Text that does not parse gives 0, because TryParse leaves y at 0.
            /// </summary>
            public static int StringToInt(string x)
            {
                int y = 0;
                int.TryParse(x, out y);
                return y;
            }

            public static string BoolToString(bool x)
            {
                return x ? "1" : "0";
            }

            /// <summary>
            /// Null and zero both give "0", so the two cannot be told apart when read back.
            /// </summary>
            public static string NullableIntToString(int? x)
            {
                return x == null ? "0" : x.ToString();
            }

            /// <summary>
            /// Three-state code: false is "0", true is "1", null is "2". StringToNullableBool below
            /// reverses it.
            /// </summary>
            public static string NullableBoolToString(bool? x)
            {
                if(x == false)
                {
                    return "0";
                }
                else if (x == true)
                {
                    return "1";
                }
                else if (x == null)
                {
                    return "2";
                }
                throw new NotSupportedException();
            }
            public static bool? StringToNullableBool(string x)
            {
                if (x == "0")
                {
                    return false;
                }
                else if (x == "1")
                {
                    return true;
                }
                else if(x == "2")
                {
                    return null;
                }
                // Any text other than "0", "1" or "2" throws.
                throw new NotSupportedException();
            }
            /// <summary>
            /// Works both ways: text holding a real newline is encoded, otherwise SIGN_NEWLINE is
            /// decoded, so "a\nb" becomes "a" + SIGN_NEWLINE + "b" and back again.
            /// </summary>
            public static string FixNewlineSigns(string x)
            {
                if(x.Contains("\n"))
                {
                    return x.Replace("\n", SIGN_NEWLINE);
                }
                else
                {
                    return x.Replace(SIGN_NEWLINE, "\n");
                }
            }
        }

        /// <summary>
        /// Compresses an existing file in place, then optionally encrypts it. A copy is compressed
        /// rather than the original because the compressed output may be written over fileName
        /// itself.
        /// </summary>
        public static void SerializeHelper(string fileName, bool useEncrypt)
        {
            var temp = GetTemporaryFileDirectory();
            if (!Directory.Exists(temp))
            { Directory.CreateDirectory(temp); }
            var path = temp + "\\saveInfo_" + Guid.NewGuid().ToString().Replace("-", "") + Path.GetExtension(fileName);
            File.Copy(fileName, path + ".tmp", true);
            var fileToCompress = new FileInfo(path + ".tmp");
            if(useEncrypt)
            {
                // With encryption the compressed bytes go to a second temporary file, which
                // EncryptFile then writes to fileName.
                CompressFile(fileToCompress, path + ".tmp2");
            }
            else
            {
                CompressFile(fileToCompress, fileName);
            }
            
            if(File.Exists(path + ".tmp"))
            {
                FileUtilities.DeleteFile(path + ".tmp");
            }

            if(useEncrypt)
            {
                FileUtilities.EncryptFile(path + ".tmp2", fileName);
                if (File.Exists(path + ".tmp2"))
                {
                    FileUtilities.DeleteFile(path + ".tmp2");
                }
            }
        }

        /// <summary>
        /// Writes every string in the list as one line, deflates the text into fileName and deletes
        /// the temporary text file.
        /// </summary>
        public static void Serialize(string fileName, List<object> objectToSerialize)
        {
            var temp = GetTemporaryFileDirectory();
            var path = temp + "\\saveInfo_" + Guid.NewGuid().ToString().Replace("-", "") + Path.GetExtension(fileName);

            if (File.Exists(path + ".tmp"))
            {
                FileUtilities.DeleteFile(path + ".tmp");
            }
            if (!Directory.Exists(temp))
            { Directory.CreateDirectory(temp); }

            StreamWriter writer = new StreamWriter(path + ".tmp");
            // The plain-text temporary file is marked hidden while it exists.
            File.SetAttributes(path + ".tmp", File.GetAttributes(path + ".tmp") | FileAttributes.Hidden);
            Write(writer, objectToSerialize);
            // The writer must be closed before compressing so that all buffered lines reach the
            // file.
            writer.Close();
            var fileToCompress = new FileInfo(path + ".tmp");
            CompressFile(fileToCompress, fileName);
            if (File.Exists(path + ".tmp"))
            {
                FileUtilities.DeleteFile(path + ".tmp");
            }
            objectToSerialize = null;
        }

        /// <summary>
        /// The folder sits under the user's Personal folder and ends in the current process id, so
        /// processes running at the same time do not share temporary files.
        /// </summary>
        public static string GetTemporaryFileDirectory()
        {
            return Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create) + "\\BL\\Temp\\Tmp" + Process.GetCurrentProcess().Id.ToString();
        }

        /// <summary>
        /// Recursively flattens nested lists into one line per string, in order. Only an exact
        /// List&lt;object&gt; or string is accepted; any other type throws NotSupportedException,
        /// and a null element fails at GetType.
        /// </summary>
        public static void Write(TextWriter writer, object obj)
        {
            Type t = obj.GetType();
            if (t == typeof(List<object>))
            {
                var x = obj as List<object>;
                for (int i = 0; i < x.Count; i++)
                {     
                    Write(writer, x[i]);
                }
            }
            else if (t == typeof(string))
            {            
                    writer.WriteLine((string)obj);
            }
            else
            {
                throw new NotSupportedException();
            }
        }



        /// <summary>
        /// Decrypts if asked, then inflates the file and returns the path of the inflated file, not
        /// its contents. For "C:\d\a.sav" the copy is "C:\d\a.savtmp" and the result is "C:\d\a".
        /// The caller owns that file.
        /// </summary>
        public static string DeserializeHelper(string fileName, bool useDecrypt)
        {          
            string decompressedFile = "";
            Stream stream = null;
            if (useDecrypt)
            {
                stream = FileUtilities.DecryptFile(fileName);
            }
            else
            {
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            }
            SaveFileStream(fileName + "tmp", stream);
            stream.Dispose();
            if (File.Exists(fileName + "tmp"))
            {
                decompressedFile = Decompress(new FileInfo(fileName + "tmp"));
                FileUtilities.DeleteFile(fileName + "tmp");
            }

            if (decompressedFile == "")
            {
                return "";
            }

            return decompressedFile;
        }

        /// <summary>
        /// Copies the remaining bytes of stream into a new file, replacing any existing one. The
        /// caller still disposes stream.
        /// </summary>
        private static void SaveFileStream(string path, Stream stream)
        {
            FileStream outStream = new FileStream(path, FileMode.Create, FileAccess.Write);
            stream.CopyTo(outStream);
            outStream.Dispose();
        }


        /// <summary>
        /// Reads a file written by Serialize into a list. A nested block becomes a child list.
        /// onlyBasInfo stops after the first item at the root. Returns null if no inflated file was
        /// produced.
        /// </summary>
        public static List<object> Deserialize(string fileName, bool tellProgress = true, bool onlyBasInfo = false)
        {

            Stream stream = null;
            string decompressedFile = "";
            stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);

            SaveFileStream(fileName + "tmp", stream);
            stream.Dispose();

            if (File.Exists(fileName + "tmp"))
            {
                decompressedFile = Decompress(new FileInfo(fileName + "tmp"));
                FileUtilities.DeleteFile(fileName + "tmp");
            }

            if (decompressedFile == "")
            {
                return null;
            }


            File.SetAttributes(decompressedFile, File.GetAttributes(decompressedFile) | FileAttributes.Hidden);
            StreamReader reader =  new StreamReader(decompressedFile);

            if(reader == null)
            {
                return null;
            }

            List<object> theList = new List<object>();

            // The same list is passed as parent and root so that Load knows it is at the top level
            // and keeps reading.
            Load(reader, theList, theList, onlyBasInfo);
            reader.Close();
            reader.Dispose();
            if (File.Exists(decompressedFile))
            {
                FileUtilities.DeleteFile(decompressedFile);
            }
            return theList;

        }

        /// <summary>
        /// Reads one item into parent and returns 0 at end of stream, 2 on an end-block line, or 1
        /// after adding a string or a whole block. For the lines "a", SIGN_START_BLOCK, "b",
        /// SIGN_END_BLOCK, "c" the root becomes ["a", ["b"], "c"].
        /// </summary>
        public static int Load(StreamReader reader, List<object> parent, List<object> root, bool onlyBasInfo = false)
        { 
           
            if(reader.EndOfStream)
            {
                return 0;
            }
            string value = reader.ReadLine();


            if (value == Constants.SIGN_END_BLOCK)
            {
                return 2;
            }
            else if (value == Constants.SIGN_START_BLOCK)
            {
                List<object> child = new List<object>();
                // Child items are read until a call returns 2 (the block's end marker) or 0 (end
                // of stream). An unclosed block therefore still ends at the end of the file.
                while(Load(reader, child, root, onlyBasInfo) == 1)
                {
                    
                }
                parent.Add(child);
            }
            else
            {
                parent.Add(value);
            }

            // Only the root level continues reading, in a loop. Nested levels are driven by the
            // while loop above, so each block stops at its own end marker.
            if(parent == root && !onlyBasInfo)
            {
                // Root is passed as null so the calls made here never enter this loop again. A
                // stray end-block line at the top level ends the reading.
                while(!reader.EndOfStream && Load(reader, parent, null, onlyBasInfo) != 2)
                {
                }
            }

            return 1;
            
        }

        /// <summary>
        /// Writes raw Deflate data with no header. File.Create replaces any existing target.
        /// </summary>
        public static void CompressFile(FileInfo file, string tofileName)
        {

            using (FileStream originalFileStream = file.OpenRead())
            {

                using (FileStream compressedFileStream = File.Create(tofileName))
                {
                    using (DeflateStream compressionStream = new DeflateStream(compressedFileStream, CompressionMode.Compress))
                    {
                        originalFileStream.CopyTo(compressionStream);

                    }
                }

            }
        }

        /// <summary>
        /// Puts each file in a new zip archive under its bare file name, so folder paths are
        /// dropped.
        /// </summary>
        public static void CompressFiles(string toFileName, List<string> fileNames, string optional = "")
        {
            using (var zipFile = ZipFile.Open(toFileName, ZipArchiveMode.Create))
            {
                for(int i = 0; i < fileNames.Count; i++)
                {
                    zipFile.CreateEntryFromFile(fileNames[i], Path.GetFileName(fileNames[i]));
                }
            }
        }

        /// <summary>
        /// The output path is the input path with its extension removed, for example "x.savtmp"
        /// becomes "x", and any existing file there is replaced. Returns that path.
        /// </summary>
        public static string Decompress(FileInfo fileToDecompress)
        {
           var dir = Path.GetDirectoryName(fileToDecompress.FullName);

           var decompressedFilePath = "";
            using (FileStream originalFileStream = fileToDecompress.OpenRead())
            {
                var currentFileName = fileToDecompress.FullName;
                decompressedFilePath = currentFileName.Remove(currentFileName.Length - fileToDecompress.Extension.Length);

                using (FileStream decompressedFileStream = File.Create(decompressedFilePath))
                {
                    using (DeflateStream decompressionStream = new DeflateStream(originalFileStream, CompressionMode.Decompress))
                    {
                        decompressionStream.CopyTo(decompressedFileStream);

                    }
                }
            }
            return decompressedFilePath;

        }
    }
}
