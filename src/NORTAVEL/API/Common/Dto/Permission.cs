using System;

namespace NORTAVEL.API.Common.Dto
{
    /// <summary>
    /// The user's right to a service for one enterprise (the data owner), valid until
    /// ExpirationDate.
    /// </summary>
    public class Permission
    {
        public DataOwner DataOwner { get; set; }

        public DateTime ExpirationDate { get; set; }
    }
}
