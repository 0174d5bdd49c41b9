/*
 * Fills the static OrgStore with a post type, departments, a position, users, a placement, a
 * leader link, a role with a member and a grant, then sets the session and request contexts for
 * user 10. With that data in place it gets an IOrgService from OrgServiceFactory and prints the
 * result of several lookups. It ends with a lookup by an id that no AddDept call created and
 * prints the error message if VALRELIOOrgException is raised. The store and contexts are filled
 * before any service call, so each lookup sees the whole setup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VALRELIO.Org.Entities;
using VALRELIO.Org.Services;
using VALRELIO.Runtime.Common.Context;
using VALRELIO.Workflow.Orgs;

namespace VALRELIO.Workflow.Orgs.Example
{
    /// <summary>
    /// The host's part: fill the platform stand-in's organisation and context, then use the org service.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            OrgStore.PostTypes.Add(new PostType { Id = 1, Value = "Manager" });
            OrgStore.AddDept(1, 0, "HQ");
            OrgStore.AddDept(2, 1, "Sales");
            OrgStore.AddDept(3, 1, "Finance");
            OrgStore.AddDept(4, 2, "Sales Manager", DeptNodeType.Position, 1);
            OrgStore.AddUser(10, "Alice", "alice", 2, "alice@valrelio.test");
            OrgStore.AddPlace(10, 4);
            OrgStore.AddUser(11, "Bob", "bob", 1);
            OrgStore.Leaders.Add((2, 11));
            OrgStore.Roles.Add(new Role { RoleId = 5, Name = "Approver" });
            OrgStore.RoleMembers.Add((5, 11));
            OrgStore.Grants["wf.start"] = new[] { new OrgUnit { Id = 5, Name = "Approver", FullId = "5", ObjType = 2 } };

            // Session values are strings, so user 10 is stored as "10" here, while AddUser above
            // takes the number.
            DataContextManager.SessionContext.UserID = "10";
            DataContextManager.SessionContext.UserName = "Alice";
            // OrgContext is set through the session indexer as an array holding one OrgUnit, with
            // the Sales unit's id 2 and its path "1/2".
            DataContextManager.SessionContext["OrgContext"] = new[]
            {
                new OrgUnit { Id = 2, Name = "Sales", FullId = "1/2", FullName = "HQ/Sales", ObjType = 0, SubType = "0" }
            };
            DataContextManager.RequestContext.ClientCulture = new CultureInfo("en-US");
            DataContextManager.RequestContext.SetValue("billNo", "B-1");

            IOrgService service = OrgServiceFactory.GetOrgService();
            Print("tree kinds", service.GetTreeKinds());
            Print("children of HQ", service.GetChildren("1.D", "org"));
            Print("query 'Sales'", service.Query("Sales", "org;pos;role;ld;pms"));
            Print("person 10", service.GetPersonByID("10", false));
            Print("leaders of 10", service.GetPersonRelationOrgUnit("1.D/2.D/10.S", "leader"));
            Print("current user", new List<OrgObject> { OrgUtils.GetCurrentUser() });
            // No AddDept call uses id 99, so this lookup shows what the catch below does with the
            // service's error.
            try
            {
                service.GetOrgByID("99.D");
            }
            catch (VALRELIOOrgException e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }

        /// <summary>
        /// Writes each object as its FullID and FullName, joined with ", " on one line; an empty
        /// list prints only the title and colon, and a null list makes Select throw.
        /// </summary>
        private static void Print(string title, List<OrgObject> list)
        {
            Console.WriteLine(title + ": " + string.Join(", ", list.Select(o => o.FullID + " " + o.FullName)));
        }
    }
}
