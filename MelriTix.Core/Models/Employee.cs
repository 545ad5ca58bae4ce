/*
 * Employee record keyed by a long Id, holding user, contact, company, role and password fields.
 */
using System;
using System.Collections.Generic;
using MelriTix.Core.Models.Proxies;

namespace MelriTix.Core.Models
{
    public class Employee : BaseModel<Int64>
    {
        public Employee()
        {
            // Roles starts as an empty list so callers can add to it without a null check, though
            // the setter can still replace it with null.
            Roles = new List<OrganisationRole>();
        }

        public Int64 UserId { get; set; }
        public String Firstname { get; set; }
        public String Lastname { get; set; }
        public String Email { get; set; }
        public Boolean Validated { get; set; }
        public Int64 ActiveRoleId { get; set; }
        public List<OrganisationRole> Roles { get; set; }
        public String CompanyName { get; set; }
        public String Position { get; set; }
        public Int64 ImageId { get; set; }

        /// <summary>
        /// Joins the names with one space, and a null part becomes empty: Firstname "Ana" with a
        /// null Lastname gives "Ana ".
        /// </summary>
        public string FullName { get { return Firstname + ' ' + Lastname; } }

        public string MobileNumber { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public string OldPassword { get; set; }
        public string CellPhone { get; set; }
        public long? TargetingFlag { get; set; }
    }
}
