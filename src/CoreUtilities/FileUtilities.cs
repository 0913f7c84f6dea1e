/*
 * Static file helpers: a newline counter for readers, delete and move calls that return their
 * failure instead of throwing, DES encryption of a whole file with a matching decrypting read
 * stream, and reading or changing the read-only attribute, which the class treats as a file lock.
 * EncryptFile and DecryptFile must use the same key and IV literal for files to round-trip.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CoreUtilities
{
    public static class FileUtilities
    {
        /// <summary>
        /// Reads in blocks of 32K characters and counts '\n' characters plus one. An empty reader
        /// gives 1, "a\nb" gives 2, and "a\n" also gives 2, because the empty text after the last
        /// newline counts as a line. A lone '\r' is not counted.
        /// </summary>
        public static int CountLines(TextReader reader)
        {
            var buffer = new char[32 * 1024];
            int lines = 1; // 1 rader för den sista pågående raden.
            int read;

            while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < read; i++)
                {
                    if (buffer[i] == '\n')
                        lines++;
                }
            }

            return lines;
        }
        /// <summary>
        /// Returns null on success or when fileName is empty, otherwise the exception that
        /// File.Delete threw, so callers must check the result instead of catching.
        /// </summary>
        public static Exception DeleteFile(String fileName)
        {
            try
            {
                if (fileName != "")
                {
                    File.Delete(fileName);
                }
                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }
        /// <summary>
        /// Same contract as DeleteFile: an empty source or destination skips the move and returns
        /// null.
        /// </summary>
        public static Exception MoveFile(String sourceFileName, String destFileName)
        {
            try
            {
                if ((sourceFileName != "") && (destFileName != ""))
                {
                    File.Move(sourceFileName, destFileName);
                }
                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }
        /// <summary>
        /// Returns a stream that decrypts the file as it is read; the caller must dispose it to
        /// release the underlying file handle.
        /// </summary>
        public static Stream DecryptFile(string path)
        {
            DESCryptoServiceProvider cryproProvider = new DESCryptoServiceProvider();
            // Key and IV come from the same literal as in EncryptFile; changing one side without
            // the other makes existing files unreadable.
            cryproProvider.Key = Encoding.ASCII.GetBytes("²ÚUkþ·1?");
            cryproProvider.IV = Encoding.ASCII.GetBytes("²ÚUkþ·1?");
            FileStream fileStreamInput = new FileStream(path, FileMode.Open, FileAccess.Read);
            ICryptoTransform decryptor = cryproProvider.CreateDecryptor();
            CryptoStream cryptStream = new CryptoStream(fileStreamInput, decryptor, CryptoStreamMode.Read);
            return cryptStream;
        }
        public static bool EncryptFile(string sInputFilename, string sOutputFilename)
        {
            string sKey = "²ÚUkþ·1?";
           
            if (File.Exists(sInputFilename))
            {
                FileStream fsInput = new FileStream(sInputFilename, FileMode.Open, FileAccess.Read);
                FileStream fsEncrypted = new FileStream(sOutputFilename, FileMode.Create, FileAccess.Write);
                DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
                cryptoProvider.Key = Encoding.ASCII.GetBytes(sKey);
                cryptoProvider.IV = Encoding.ASCII.GetBytes(sKey);
                ICryptoTransform Encryptor = cryptoProvider.CreateEncryptor();
                CryptoStream cryptostream = new CryptoStream(fsEncrypted, Encryptor, CryptoStreamMode.Write);
                // The whole input file is loaded into memory at once before it is encrypted.
                byte[] bytearrayinput = new byte[fsInput.Length];
                fsInput.Read(bytearrayinput, 0, bytearrayinput.Length);
                cryptostream.Write(bytearrayinput, 0, bytearrayinput.Length);
                // Closing the CryptoStream writes the final padded block; without this step the
                // encrypted output would be cut short.
                cryptostream.Close();
                fsInput.Close();
                fsEncrypted.Close();
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// A file counts as locked only when its read-only attribute is set; a missing file reports
        /// false.
        /// </summary>
        public static bool IsLockedFile(String fileName)
        {
            if (File.Exists(fileName))
            {
                if ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    return true;
                }
            }
            return false;
        }
        public static void LockFile(String fileName)
        {
            if (File.Exists(fileName))
            {
                // OR-ing in ReadOnly keeps every other attribute; a missing file is left alone.
                File.SetAttributes(fileName, File.GetAttributes(fileName) | FileAttributes.ReadOnly);
            }
        }
        public static void UnLockFile(String fileName)
        {
            if (File.Exists(fileName))
            {
                FileAttributes attributes = File.GetAttributes(fileName);
                attributes = RemoveAttribute(attributes, FileAttributes.ReadOnly);
                File.SetAttributes(fileName, attributes);
            }
        }

        private static FileAttributes RemoveAttribute(FileAttributes attributes, FileAttributes attributesToRemove)
        {
            // Example: ReadOnly | Archive with ReadOnly removed leaves Archive; clearing a bit
            // that isn't set changes nothing.
            return attributes & ~attributesToRemove;
        }
    }
}
