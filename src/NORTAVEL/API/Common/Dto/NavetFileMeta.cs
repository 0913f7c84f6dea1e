using System;
using System.Collections.Generic;

namespace NORTAVEL.API.Common.Dto
{
    /// <summary>
    /// A shared file without its content: name, path on the service, last change and its
    /// string properties (exportedBy, importedBy_&lt;cin&gt;, ...).
    /// </summary>
    public class NavetFileMeta
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public DateTime LastModified { get; set; }

        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }
}
