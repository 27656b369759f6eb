/*
 * Plain holder for a user's ids, active flag, email and permission names, with no logic or XML
 * mapping.
 */
using System.Collections.Generic;

namespace JalviLor.Models.EMap
{
    public class UserWithDetail
    {
        public int IdUser { get; set; }
        public int IdEmployee { get; set; }
        public bool IsActive { get; set; }

        public string Email { get; set; }

        public IEnumerable<string> Permissions { get; set; }
    }
}
