using NORTAVEL.API.Common.Config;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Core.Commands.Account;
using NORTAVEL.API.Core.Commands.NavetFile;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace NORTAVEL.API.Clients
{
    /// <summary>
    /// Facade over the command objects for sign-in, permissions and shared-file work; every file
    /// call scopes itself with PermissionIdentifier.Create(service, cin).
    /// </summary>
    public class Client
    {
        private const string ExportedByPropertyName = "exportedBy";
        /// <summary>
        /// Ends in an underscore because the user's CIN is appended to form the key, e.g.
        /// "importedBy_" + "1234567890" gives "importedBy_1234567890", one key per importer.
        /// </summary>
        private const string ImportedByPropertyName = "importedBy_";
        /// <summary>
        /// Same per-user key scheme as the imported marker, so one file can carry several
        /// rejectedBy_ keys at once.
        /// </summary>
        private const string RejectedByPropertyName = "rejectedBy_";
        private const string ImportedByPropertyValue = "Yes";
        private const string RejectedByPropertyValue = "Yes";
        /// <summary>
        /// Holds a client-set timestamp that GetFileList copies onto LastModified, so a file keeps
        /// a chosen date when it is uploaded again.
        /// </summary>
        private const string VirtualLastModifiedPropertyName = "virtualLastModified";
        protected ClientCredential credentials;

        public Client(NORTAVEL.API.Common.Config.Environment runningEnvironment, string clientKey, string clientSecret)
        {
            // Writes a static setting, so creating a second Client with another environment
            // switches it for every instance in the process.
            Config.RunningEnvironment = runningEnvironment;
            credentials = new ClientCredential() { ClientKey = clientKey, ClientSecret = clientSecret };
        }

        /// <summary>
        /// Login with user account
        /// </summary>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        /// <returns>Return true if user is logged in successfully, false if otherwise.</returns>
        public bool Login(string username, string password)
        {
            // The credentials object is kept and reused, so the username and password stay on it
            // after the token command runs.
            credentials.Username = username;
            credentials.Password = password;
            return new AccessTokenCommand(credentials).Execute();
        }

        /// <summary>
        /// Check permission of current user
        /// </summary>
        /// <param name="identifiers">List: {"<SERVICE_NAME>", "<ENTERPRISE_CIN>"}</param>
        /// <returns>Permission infomation</returns>
        public List<Permission> CheckPermission(PermissionIdentifier[] identifiers = null)
        {
            return new PermissionCommand().Execute(identifiers);
        }

        /// <summary>
        /// Get user info
        /// </summary>
        /// <returns>User info object. Refer NORTAVEL.API.Common.Dto.AccountData</returns>
        public AccountData GetUserInfo()
        {
            return new UserInfoCommand().Execute<AccountData>(true);
        }

        /// <summary>
        /// Get file list from given service-entity-path with filterProperties (exportedBy, importedBy, rejectedBy) 
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="path">Path to the folder</param>
        /// <param name="filterProperties">
        /// Supported properties: exportedBy, importedBy, rejectedBy. You should pass these values to determine what file you are
        /// going to search. For example, you want to search for file exported by you, then pass the dictionary value: { "exportedBy", "<YOU>" }.
        /// Also, these property values must be prefix with "!" if you want the "contains" search.
        /// </param>
        /// <returns>File list. Refer NORTAVEL.API.Common.Dto.NavetFile</returns>
        public List<NavetFileMeta> GetFileList(string service, string cin, string path, Dictionary<string, string> filterProperties = null)
        {
            List<NavetFileMeta> filesResult = new GetFilesCommand(PermissionIdentifier.Create(service, cin), path, filterProperties).Execute();
            // Only entries with a non-empty virtualLastModified get their LastModified replaced; a
            // present but empty value keeps the server's date.
            filesResult.FindAll(x => x.Properties.ContainsKey(VirtualLastModifiedPropertyName))
                .ForEach(x =>
                {
                    string value = x.Properties[VirtualLastModifiedPropertyName];
                    if (!String.IsNullOrEmpty(value))
                    {
                        // Parsed with the current culture here, whereas UploadFile parses the same
                        // property with the invariant culture.
                        x.LastModified = DateTime.Parse(value);
                    }
                });

            return filesResult;
        }

        /// <summary>
        /// Get new exportedBy file list from given service-entity-path by filtering with properties (exportedBy, importedOrRejectedBy) 
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="path">Path to the folder</param>
        /// <param name="exportedBy">
        /// User who export the file. Actually, this is enterprise cin (entity code). This parameter will ignore case-sensitive.
        /// </param>
        /// <param name="importedOrRejectedBy">
        /// User who imported or rejected the file. Actually, this is enterprise cin (entity code). This parameter will ignore case-sensitive. 
        /// </param>
        /// <returns>New export files that have not been imported or rejected by the given user. Refer NORTAVEL.API.Common.Dto.NavetFile</returns>
        public List<NavetFileMeta> GetNewExportedFiles(string service, string cin, string path, string exportedBy = null, string importedOrRejectedBy = null)
        {
            // Null or empty falls back to the client key, so by default each filter is scoped to
            // this client.
            importedOrRejectedBy = String.IsNullOrEmpty(importedOrRejectedBy) ? credentials.ClientKey : importedOrRejectedBy;
            exportedBy = String.IsNullOrEmpty(exportedBy) ? credentials.ClientKey : exportedBy;

            // The exportedBy value carries the "!" prefix that selects the "contains" search described on
            // GetFileList; imported or rejected files are then removed from the result.
            var filterProperties = new Dictionary<string, string>
                {
                    { ExportedByPropertyName, "!" + exportedBy },
                };

            List<NavetFileMeta> filesResult = GetFileList(service, cin, path, filterProperties);
            filesResult.RemoveAll(x => x.Properties.Any(p =>
                (String.Equals(p.Key, ImportedByPropertyName + importedOrRejectedBy, StringComparison.OrdinalIgnoreCase) &&
                 String.Equals(p.Value, ImportedByPropertyValue, StringComparison.OrdinalIgnoreCase)) ||
                (String.Equals(p.Key, RejectedByPropertyName + importedOrRejectedBy, StringComparison.OrdinalIgnoreCase) &&
                 String.Equals(p.Value, RejectedByPropertyValue, StringComparison.OrdinalIgnoreCase))));

            return filesResult;
        }

        /// <summary>
        /// Get all export files from given service-entity-path by filtering with properties (exportedBy) 
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="path">Path to the folder</param>
        /// <param name="exportedBy">
        /// User who export the file. Actually, this is enterprise cin (entity code). This parameter will ignore case-sensitive.
        /// </param>
        /// <returns>Files exported by the given user. Refer NORTAVEL.API.Common.Dto.NavetFile</returns>
        public List<NavetFileMeta> GetAllExportedFiles(string service, string cin, string path, string exportedBy = null)
        {
            exportedBy = String.IsNullOrEmpty(exportedBy) ? credentials.ClientKey : exportedBy;

            var filterProperties = new Dictionary<string, string>
                {
                    { ExportedByPropertyName, "!" + exportedBy },
                };

            return GetFileList(service, cin, path, filterProperties);
        }

        /// <summary>
        /// Get all files that have been imported successfully
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="path">Path to the folder</param>
        /// <param name="importedBy">
        /// User who imported the file. Actually, this is enterprise cin (entity code). This parameter will ignore case-sensitive.
        /// </param>
        /// <returns>Files imported by the given user. Refer NORTAVEL.API.Common.Dto.NavetFile</returns>
        public List<NavetFileMeta> GetAllImportedFiles(string service, string cin, string path, string importedBy = null)
        {
            importedBy = String.IsNullOrEmpty(importedBy) ? credentials.ClientKey : importedBy;

            // No "!" prefix here, so the value is passed without the "contains" marker, unlike the
            // exportedBy filters.
            var filterProperties = new Dictionary<string, string>
                {
                    { ImportedByPropertyName + importedBy, ImportedByPropertyValue },
                };

            return GetFileList(service, cin, path, filterProperties);
        }

        /// <summary>
        /// Get all rejected files
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="path">Path to the folder</param>
        /// <param name="rejectedBy">
        /// User who rejected the file. Actually, this is enterprise cin (entity code). This parameter will ignore case-sensitive.
        /// </param>
        /// <returns>Files rejected by the given user. Refer NORTAVEL.API.Common.Dto.NavetFile</returns>
        public List<NavetFileMeta> GetAllRejectedFiles(string service, string cin, string path, string rejectedBy = null)
        {
            rejectedBy = String.IsNullOrEmpty(rejectedBy) ? credentials.ClientKey : rejectedBy;

            var filterProperties = new Dictionary<string, string>
                {
                    { RejectedByPropertyName + rejectedBy, RejectedByPropertyValue },
                };

            return GetFileList(service, cin, path, filterProperties);
        }

        /// <summary>
        /// Return a specific file object (it including its binary object)
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="path">Path to the folder</param>
        /// <returns>NavetFile object. Refer NORTAVEL.API.Common.Dto.NavetFile</returns>
        public NavetFile GetFile(string service, string cin, string path)
        {
            return new GetFileCommand(PermissionIdentifier.Create(service, cin), path).Execute();
        }

        /// <summary>
        /// Upload/Override file to the specified service-entity-path
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="localPath">Local path on the user machine</param>
        /// <param name="serverPath">Path to the folder on the service</param>
        /// <param name="updateLastModifiedDate">Flag to update the last modified date with system's date time. 
        /// If it is true, the last modified of file that you got will be the current system date; otherwise latest modified date.
        /// Mostly, it is true.
        /// </param>
        /// <returns>Uploaded file metadata. Refer NORTAVEL.API.Common.Dto.NavetFile</returns>
        public NavetFileMeta UploadFile(string service, string cin, string localPath, string serverPath, bool updateLastModifiedDate = true)
        {
            PermissionIdentifier[] identifiers = PermissionIdentifier.Create(service, cin);
            NavetFileMeta existingFileMeta = null;

            // Only when keeping the old date is the existing file looked up, and this must happen
            // before the upload replaces it.
            if (!updateLastModifiedDate)
            {
                string filename = new FileInfo(localPath).Name;
                // Matched by exact, case-sensitive name; if none matches, existingFileMeta stays
                // null and the current time is used later.
                existingFileMeta = GetFileList(service, cin, serverPath)
                    .Find(x => x.Name.Equals(filename));
            }

            var fileMeta = new UploadFileCommand(identifiers, localPath, serverPath).Execute<NavetFileMeta>(true);

            // Clear virtualModified value if the value is not empty
            if (updateLastModifiedDate && HasVirtualLastModifiedPropertyValue(fileMeta))
            {
                fileMeta.Properties[VirtualLastModifiedPropertyName] = String.Empty;
                SetProperties(service, cin, fileMeta.Path, fileMeta.Properties);
            }

            if (!updateLastModifiedDate)
            {
                // An existing virtual date is left as it is; one is written only when the uploaded
                // file has none.
                if (!HasVirtualLastModifiedPropertyValue(fileMeta))
                {
                    SetVirtualLastModifiedDateProperty(service, cin, fileMeta, existingFileMeta);
                }

                // By this point the property has been set, either earlier or by the call above, so
                // the dictionary lookup finds a key.
                fileMeta.LastModified = DateTimeOffset.Parse(fileMeta.Properties[VirtualLastModifiedPropertyName], CultureInfo.InvariantCulture).DateTime;
            }

            return fileMeta;
        }

        /// <summary>
        /// True only when the key exists and its value is non-empty; an empty string counts as
        /// absent.
        /// </summary>
        private bool HasVirtualLastModifiedPropertyValue(NavetFileMeta meta)
        {
            return meta.Properties.ContainsKey(VirtualLastModifiedPropertyName) &&
                   !String.IsNullOrEmpty(meta.Properties[VirtualLastModifiedPropertyName]);
        }

        private void SetVirtualLastModifiedDateProperty(string service, string cin, NavetFileMeta meta, NavetFileMeta existingFileMeta)
        {
            // Keeps the replaced file's LastModified if there was one, otherwise uses now.
            var sysDateTime = (existingFileMeta != null) ? existingFileMeta.LastModified : DateTime.Now;
            // The value is forced to Local kind so the offset below is the machine's local offset,
            // e.g. 10:00 at +02:00 becomes "...T10:00:00.0000000+02:00" in round-trip format.
            sysDateTime = DateTime.SpecifyKind(sysDateTime, DateTimeKind.Local);

            var lastDateTimeOffSet = new DateTimeOffset(sysDateTime, TimeZoneInfo.Local.GetUtcOffset(sysDateTime));
            var lastDateTime = lastDateTimeOffSet.ToString("o");

            var properties = new Dictionary<string, string>() { { VirtualLastModifiedPropertyName, lastDateTime } };

            SetProperties(service, cin, meta.Path, properties);
            // The local metadata is updated as well, so the caller sees the same value that was
            // sent to the server.
            meta.Properties[VirtualLastModifiedPropertyName] = lastDateTime;
        }

        /// <summary>
        /// This is a shortcut function to mark file is that that file has been imported or not by your own.
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="filePath">File path</param>
        /// <param name="importedBy">
        /// User who is going to import the file. Actually, this is enterprise cin (entity code). This parameter will ignore case-sensitive.
        /// </param>
        /// <returns>Imported file. Refer NORTAVEL.API.Common.Dto.NavetFile</returns>
        public NavetFile ImportFile(string service, string cin, string filePath, string importedBy = null)
        {
            importedBy = String.IsNullOrEmpty(importedBy) ? credentials.ClientKey : importedBy;
            var properties = new Dictionary<string, string>
            {
                { ImportedByPropertyName + importedBy, ImportedByPropertyValue },
            };

            // Get file to process
            NavetFile existFile = this.GetFile(service, cin, filePath);

            // Mark file as imported
            this.SetProperties(service, cin, filePath, properties);

            return existFile;
        }

        /// <summary>
        /// This is a shortcut function to export file that we have implicitly state the file is exported by our client (current client). 
        /// Also update its property to our client.
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="localPath">Local path on the user machine</param>
        /// <param name="serverPath">Path to the folder on the service</param>
        /// <param name="exportedBy">
        /// User who is going to export the file. Actually, this is enterprise cin (entity code). This parameter will ignore case-sensitive.
        /// </param>
        /// <returns>Exported file metadata. Refer NORTAVEL.API.Common.Dto.NavetFile</returns>
        public NavetFileMeta ExportFile(string service, string cin, string localPath, string serverPath, string exportedBy = null)
        {
            exportedBy = String.IsNullOrEmpty(exportedBy) ? credentials.ClientKey : exportedBy;
            Dictionary<string, string> properties = new Dictionary<string, string>()
            {
                { ExportedByPropertyName, exportedBy }
            };

            // Uploaded with the default updateLastModifiedDate of true, so any virtual date on the
            // file is cleared.
            var fileMeta = UploadFile(service, cin, localPath, serverPath);

            // Mark file as exported
            SetProperties(service, cin, fileMeta.Path, properties);
            // This replaces the whole Properties dictionary with only exportedBy, so other
            // properties returned by the upload are dropped from the result.
            fileMeta.Properties = properties;

            return fileMeta;
        }

        /// <summary>
        /// Reject file
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="filePath">File path</param>
        /// <param name="rejectedBy">
        /// User who is going to reject the file. Actually, this is enterprise cin (entity code). This parameter will ignore case-sensitive.
        /// </param>
        /// <returns>Whether the file is rejected successfully or not. Return true if yes, false if fail.</returns>
        public bool RejectFile(string service, string cin, string filePath, string rejectedBy = null)
        {
            rejectedBy = String.IsNullOrEmpty(rejectedBy) ? credentials.ClientKey : rejectedBy;
            var properties = new Dictionary<string, string>
            {
                { RejectedByPropertyName + rejectedBy, RejectedByPropertyValue },
            };

            // The result reports whether setting the property succeeded; no other check is made.
            return this.SetProperties(service, cin, filePath, properties);
        }

        /// <summary>
        /// Delete file
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="filePath">File path</param>
        /// <returns>Whether the file is deleted successfully or not. Return true if yes, false if otherwise.</returns>
        public bool DeleteFile(string service, string cin, string filePath)
        {
            return new DeleteFileCommand(PermissionIdentifier.Create(service, cin), filePath).Execute<bool>(true);
        }

        /// <summary>
        /// Rename file in the given service-entity-path
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="fromFileName">File name that we need to rename. It must be a file name only. This argument must not be a complete path to the file.</param>
        /// <param name="toFileName">New file name. It must be a file name only. This argument must not be a complete path to the file.</param>
        /// <param name="rootFolder">
        /// Root folder of server path. The value of this could be a root folder of the location of the renamed files. Constraints are: 
        /// * You can not specify different Root folder for each renaming file - The renaming file will take the root folder from the argument of this function. 
        /// * toFileName and fromFileName is mandatory to provide. You cannot leave the value of this arguments empty 
        /// * we must not specify fromFileName and toFileName to a path to the file. by default its value is: "". So if the value is not provided, the root folder will be pick by default
        /// </param>
        /// <returns>Whether the file is renamed successfully or not. Return true if yes, false if otherwise.</returns>
        public bool RenameFile(string service, string cin, string fromFileName, string toFileName, string rootFolder = "")
        {
            return new RenameFileCommand(PermissionIdentifier.Create(service, cin), fromFileName, toFileName, rootFolder).Execute<bool>(true);
        }

        /// <summary>
        /// Move file from fromFileName to toFolderPath
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="fromFileName">File name that we need to move (beginning from root folder)</param>
        /// <param name="toFolderPath">Path to folder that we will move file to (beginning from root folder)</param>
        /// <returns>Whether the file is moved successfully or not. Return true if yes, false if fail.</returns>
        public bool MoveFile(string service, string cin, string fromFileName, string toFolderPath)
        {
            return new MoveFileCommand(PermissionIdentifier.Create(service, cin), fromFileName, toFolderPath).Execute<bool>(true);
        }

        /// <summary>
        /// Create new folder
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="folderName">Folder name</param>
        /// <param name="rootPath">Path to the root folder. The default rootPath will be Root path. If you want to create a folder in some folder in a root, please assign the valid path to the rootPath</param>
        /// <returns>Whether the file is created successfully or not. Return true if yes, false if fail.</returns>
        public bool CreateFolder(string service, string cin, string folderName, string rootPath = "")
        {
            return new CreateFolderCommand(PermissionIdentifier.Create(service, cin), folderName, rootPath).Execute<bool>(true);
        }

        /// <summary>
        /// Delete folder
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="folderPath">Folder path</param>
        /// <returns>Whether the file is deleted successfully or not. Return true if yes, false if otherwise.</returns>
        public bool DeleteFolder(string service, string cin, string folderPath)
        {
            return new DeleteFolderCommand(PermissionIdentifier.Create(service, cin), folderPath).Execute<bool>(true);
        }

        /// <summary>
        /// Rename folder
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="fromFolderName">From folder name</param>
        /// <param name="toFolderName">To folder name</param>
        /// <returns>Whether the file is renamed successfully or not. Return true if yes, false if otherwise.</returns>
        public bool RenameFolder(string service, string cin, string fromFolderName, string toFolderName)
        {
            return new RenameFolderCommand(PermissionIdentifier.Create(service, cin), fromFolderName, toFolderName).Execute<bool>(true);
        }

        /// <summary>
        /// Get file properties in the specified file.
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="filePath">File path</param>
        /// <returns>The properties of the file. Example: { { "exportedBy", "CIN" },  { "importedBy_1234567890", "Yes" } }</returns>
        public Dictionary<string, string> GetProperties(string service, string cin, string filePath)
        {
            return new GetPropertiesCommand(PermissionIdentifier.Create(service, cin), filePath).Execute<Dictionary<string, string>>(true);
        }

        /// <summary>
        /// Set file properties to the specified file.
        /// </summary>
        /// <param name="service">Service name</param>
        /// <param name="cin">Entity CIN</param>
        /// <param name="filePath">File path</param>
        /// <param name="properties">The properties of the file. Example: { { "exportedBy", "CIN" },  { "importedBy_1234567890", "Yes" } }</param>
        /// <returns>True if set successfully, false if otherwise.</returns>
        public bool SetProperties(string service, string cin, string filePath, Dictionary<string, string> properties)
        {
            return new SetPropertiesCommand(PermissionIdentifier.Create(service, cin), filePath, properties).Execute<bool>(true);
        }
    }
}
