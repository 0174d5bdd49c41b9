/*
 * Checks the org service and its helpers against one small organisation that the static
 * constructor loads into the shared in-memory store. Each fact passes or compares paths of id.KIND
 * segments: D department, P position, S person, PG post type, RG role group, R role. It then
 * checks the returned FullIDs, names or error codes. The store and the session context are static.
 * So the store is filled only once, and facts that read the current user first replace the session
 * through SignIn.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VALRELIO.Auth.Biz.Fn.Entities;
using VALRELIO.Org.Entities;
using VALRELIO.Org.Services;
using VALRELIO.Runtime.Common.Context;
using Xunit;

namespace VALRELIO.Workflow.Orgs.Tests
{
    /// <summary>
    /// The jobs of shared/jobs.md, through OrgServiceFactory and OrgUtils, on one small organisation:
    /// HQ(1, level Group, kind Sales) / R&amp;D(2, kind Research) / Lab(3), and the position Manager(4) in R&amp;D.
    /// Alice(10): main in R&amp;D, part-time on Manager. Bob(11): main in Lab, in charge of Finance for R&amp;D.
    /// Carol(12): main in HQ, leader of R&amp;D.
    /// </summary>
    public class OrgServiceTests
    {
        /// <summary>
        /// Created again for every fact, since xUnit builds one class instance per test. The store
        /// it reads stays shared and static.
        /// </summary>
        private readonly IOrgService _service = OrgServiceFactory.GetOrgService();

        /// <summary>
        /// Runs once for the test class, so each row is added to the static lists only once.
        /// Running this body twice would duplicate every department, person and role.
        /// </summary>
        static OrgServiceTests()
        {
            DeptLevelType group = new DeptLevelType { Id = 1, Value = "Group" };
            DeptBizType sales = new DeptBizType { Id = 1, Value = "Sales" };
            DeptBizType research = new DeptBizType { Id = 2, Value = "Research" };
            OrgStore.LevelTypes.Add(group);
            OrgStore.BizTypes.AddRange(new[] { sales, research });
            OrgStore.PostTypes.Add(new PostType { Id = 1, Value = "Manager" });
            OrgStore.InChargeTypes.Add(new InChargeType { Id = 1, Value = "Finance" });

            // Parents go in before children because AddDept copies the parent's FullDeptId. That
            // gives 1, 1/2, 1/2/3 and 1/2/4.
            Dept hq = OrgStore.AddDept(1, 0, "HQ");
            hq.LevelTypeRel.Add(new DeptLevelTypeRel { LevelType = group });
            hq.BizTypeRel.Add(new DeptBizTypeRel { BizType = sales });
            OrgStore.AddDept(2, 1, "R&D").BizTypeRel.Add(new DeptBizTypeRel { BizType = research });
            OrgStore.AddDept(3, 2, "Lab");
            OrgStore.AddDept(4, 2, "Manager", DeptNodeType.Position, 1);

            // AddUser also records the main place (RelType 0). AddPlace reads the person's name
            // and code, so it must follow AddUser; with its default it adds person 10's part-time
            // place on position 4.
            OrgStore.AddUser(10, "Alice", "alice", 2, "alice@valrelio.test", "555-0110");
            OrgStore.AddPlace(10, 4);
            OrgStore.AddUser(11, "Bob", "bob", 3);
            OrgStore.AddUser(12, "Carol", "carol", 1);
            // Person 12 leads department 2, and person 11 is in charge of department 2 for
            // in-charge type 1.
            OrgStore.Leaders.Add((2, 12));
            OrgStore.InCharges.Add((2, 1, 11));

            OrgStore.RoleGroups.Add(new RoleGroup { RoleGroupId = 1, Name = "Approvers" });
            OrgStore.RoleGroups.Add(new RoleGroup { RoleGroupId = 2, ParentGroupId = 1, Name = "Payers" });
            OrgStore.Roles.Add(new Role { RoleId = 3, RoleGroupId = 1, Name = "Reviewer" });
            // Role 4 is the only role of group 1 with AuthValidOnly set, and it is the role the
            // role tree leaves out of group 1's children.
            OrgStore.Roles.Add(new Role { RoleId = 4, RoleGroupId = 1, Name = "Auditor", AuthValidOnly = true });
            OrgStore.Roles.Add(new Role { RoleId = 5, RoleGroupId = 2, Name = "Cashier" });
            OrgStore.RoleMembers.AddRange(new[] { (3L, 10L), (3L, 12L), (5L, 11L) });

            OrgStore.Functions.Add(new FuncQueryItem { type = 4, FullCode = "wf", name = "Workflow" });
            OrgStore.Functions.Add(new FuncQueryItem { type = 8, FullCode = "wf.start", name = "Start", ParentCode = "wf" });
            // A person's FullId here is the id path of the person's department. So person 11 with
            // 1/2/3 is expected back as 1.D/2.D/3.D/11.S, and person 12 with 1 as 1.D/12.S.
            OrgStore.Grants["wf.start"] = new[]
            {
                new OrgUnit { Id = 2, Name = "R&D", FullId = "1/2", FullName = "HQ/R&D", ObjType = 0, SubType = "0" },
                new OrgUnit { Id = 11, Name = "Bob", FullId = "1/2/3", FullName = "HQ/R&D/Lab", ObjType = 1 },
                new OrgUnit { Id = 3, Name = "Reviewer", FullId = "3", FullName = "Reviewer", ObjType = 2 },
                new OrgUnit { Id = 12, Name = "Carol", FullId = "1", FullName = "HQ", ObjType = 1 },
            };
        }

        private static string[] FullIDs(List<OrgObject> list)
        {
            return list.Select(o => o.FullID).ToArray();
        }

        /// <summary>
        /// Replaces the whole session so an OrgContext from an earlier fact cannot carry over. With
        /// no units, no OrgContext entry is set, and the current user must then be found through
        /// UserID 10.
        /// </summary>
        private static void SignIn(params OrgUnit[] orgContext)
        {
            DataContextManager.SessionContext = new SessionContext { UserID = "10", UserName = "Alice" };
            if (orgContext.Length > 0)
                DataContextManager.SessionContext["OrgContext"] = orgContext;
        }

        /// <summary>
        /// Assert.Throws matches the exact exception type, not a subclass. The code it returns
        /// joins a number and a name with a dollar sign.
        /// </summary>
        private static string ErrorOf(System.Action call)
        {
            return Assert.Throws<VALRELIOOrgException>(call).ErrorCode;
        }

        [Fact]
        public void TreeKindsAreTheFiveTrees()
        {
            Assert.Equal(new[] { "org", "pos", "role", "ld", "pms" }, _service.GetTreeKinds().Select(k => k.Kind));
        }

        [Fact]
        public void ChildrenOfEachTree()
        {
            // Under 1.D/2.D, departments come first, then positions, then the persons whose place
            // is that node: 3.D, 4.P, then 10.S for person 10's main place. Under 4.P the
            // part-time place keeps the position in its path.
            Assert.Equal(new[] { "1.D" }, FullIDs(_service.GetChildren("", "org")));
            Assert.Equal(new[] { "1.D/2.D/3.D", "1.D/2.D/4.P", "1.D/2.D/10.S" }, FullIDs(_service.GetChildren("1.D/2.D", "org")));
            Assert.Equal(new[] { "1.D/2.D/4.P/10.S" }, FullIDs(_service.GetChildren("1.D/2.D/4.P", "org")));
            Assert.Equal(new[] { "1.PG" }, FullIDs(_service.GetChildren("", "pos")));
            Assert.Equal(new[] { "1.RG" }, FullIDs(_service.GetChildren("", "role")));
            // Group 1 lists its child group 2 before its roles, and only role 3 appears.
            Assert.Equal(new[] { "2.RG", "3.R" }, FullIDs(_service.GetChildren("1.RG", "role")));
            // The ld tree starts with the LD node for leaders, followed by each in-charge type by
            // bare id, here 1.
            Assert.Equal(new[] { "LD", "1" }, FullIDs(_service.GetChildren("", "ld")));
            Assert.Equal(new[] { "wf" }, FullIDs(_service.GetChildren("", "pms")));
            // Items below the folder wf come back with kind PMG rather than a path kind.
            Assert.Equal(new[] { "PMG" }, _service.GetChildren("wf", "pms").Select(o => o.Kind));
            // kind and level are not paths here: they list the business kinds and level types by
            // name, in store order.
            Assert.Equal(new[] { "Sales", "Research" }, _service.GetChildren("kind", "org").Select(o => o.Name));
            Assert.Equal(new[] { "Group" }, _service.GetChildren("level", "org").Select(o => o.Name));
        }

        [Fact]
        public void QueryGoesThroughEveryTreeAndKeepsToTheRange()
        {
            // Manager matches the position and the post type of that name, and nothing in the
            // role, ld or pms trees.
            Assert.Equal(new[] { "1.D/2.D/4.P", "1.PG" }, FullIDs(_service.Query("Manager", "org;pos;role;ld;pms")));
            Assert.Equal(new[] { "3.R" }, FullIDs(_service.Query("Reviewer", "org;pos;role;ld;pms")));
            // The range .S keeps only persons. The code alice matches both places of person 10.
            Assert.Equal(new[] { "1.D/2.D/10.S", "1.D/2.D/4.P/10.S" }, FullIDs(_service.Query("alice", "org;role", ".S")));
            // Reviewer is a role, so under the range .S nothing is left.
            Assert.Empty(_service.Query("Reviewer", "org;role", ".S"));
        }

        [Fact]
        public void ObjectByIDInEachTree()
        {
            Assert.Equal("R&D", _service.GetOrgObjectByID("1.D/2.D", "org").Single().Name);
            Assert.Equal("Manager", _service.GetOrgObjectByID("1.PG", "pos").Single().Name);
            Assert.Equal("Reviewer", _service.GetOrgObjectByID("3.R", "role").Single().Name);
            Assert.Equal("Approvers", _service.GetOrgObjectByID("1.RG", "role").Single().Name);
            // An unknown role gives an empty list, not an error.
            Assert.Empty(_service.GetOrgObjectByID("9.R", "role"));
            // In the ld tree a bare id 3 is expected to give role 3.
            Assert.Equal("Reviewer", _service.GetOrgObjectByID("3", "ld").Single().Name);
        }

        [Fact]
        public void UnitsByOwnerOfPostTypeRoleAndFunction()
        {
            Assert.Equal(new[] { "1.D/2.D/4.P" }, FullIDs(_service.GetOrgUnitByOwner("", "1.PG", "pos")));
            // The first argument limits the result. Position 4 lies under 1/2 but not under Lab
            // 1/2/3, so nothing is left.
            Assert.Empty(_service.GetOrgUnitByOwner("1.D/2.D/3.D", "1.PG", "pos"));
            // Members of role 3 come back by main place: person 10 under 1.D/2.D, and person 12
            // under 1.D.
            Assert.Equal(new[] { "1.D/2.D/10.S", "1.D/12.S" }, FullIDs(_service.GetOrgUnitByOwner("", "3.R", "role")));
            // A person path as the limit is expected to act as that person's department 1.D/2.D,
            // so person 12 in HQ drops out. Person 11 in Lab would pass that limit but does not
            // appear, so role 5 in child group 2 is not taken in.
            Assert.Equal(new[] { "1.D/2.D/10.S" }, FullIDs(_service.GetOrgUnitByOwner("1.D/2.D/10.S", "1.RG", "role")));
            Assert.Equal(new[] { "1.D/2.D", "1.D/2.D/3.D/11.S", "3.R", "1.D/12.S" }, FullIDs(_service.GetOrgUnitByOwner("", "wf.start", "pms")));
            // Limited to 1.D/2.D, the grant to person 12 in HQ drops out. The role grant stays, as
            // it has no place in the tree.
            Assert.Equal(new[] { "1.D/2.D", "1.D/2.D/3.D/11.S", "3.R" }, FullIDs(_service.GetOrgUnitByOwner("1.D/2.D", "wf.start", "pms")));
            // Limited to Lab, the grant to department 1.D/2.D drops out as well, since it lies
            // above the limit.
            Assert.Equal(new[] { "1.D/2.D/3.D/11.S", "3.R" }, FullIDs(_service.GetOrgUnitByOwner("1.D/2.D/3.D", "wf.start", "pms")));
        }

        [Fact]
        public void LeaderTreeGoesUpToTheParentDepartmentsWhileNoneIsFound()
        {
            // Department 2 has leader 12 directly.
            Assert.Equal(new[] { "1.D/12.S" }, FullIDs(_service.GetOrgUnitByOwner("1.D/2.D", "leader", "ld")));
            // A person path starts from the person's department, Lab. Lab has no leader, so the
            // search climbs to 1.D/2.D and finds person 12. LD is accepted as well as leader.
            Assert.Equal(new[] { "1.D/12.S" }, FullIDs(_service.GetOrgUnitByOwner("1.D/2.D/3.D/11.S", "LD", "ld")));
            // Value 1 names in-charge type 1. The same climb from Lab finds person 11 at
            // department 2, who is shown by the main place in Lab.
            Assert.Equal(new[] { "1.D/2.D/3.D/11.S" }, FullIDs(_service.GetOrgUnitByOwner("1.D/2.D/3.D", "1", "ld")));
            // HQ has no leader and no parent, so the result is empty rather than an error.
            Assert.Empty(_service.GetOrgUnitByOwner("1.D", "leader", "ld"));
        }

        [Fact]
        public void RelationOfADepartment()
        {
            Assert.Equal(new[] { "1.D/12.S" }, FullIDs(_service.GetRelationOrgObject("1.D/2.D", "leader", "org")));
            // A person path is read as the person's department 1.D/2.D, whose leader is person 12.
            Assert.Equal(new[] { "1.D/12.S" }, FullIDs(_service.GetOrgRelationOrgUnit("1.D/2.D/10.S", "leader")));
            Assert.Equal("ORG000004$UNKNOW_RELATION_KIND", ErrorOf(() => _service.GetOrgRelationOrgUnit("1.D/2.D", "boss")));
        }

        [Fact]
        public void DepartmentByID()
        {
            // A person path gives the department above it.
            Assert.Equal(new[] { "1.D/2.D" }, FullIDs(_service.GetOrgByID("1.D/2.D/10.S")));
            VALRELIOOrgException error = Assert.Throws<VALRELIOOrgException>(() => _service.GetOrgByID("99.D"));
            Assert.Equal("ORG000009$NOT_FOUND_ORG", error.ErrorCode);
            // The message names the id that was not found.
            Assert.Contains("99.D", error.Message);
        }

        [Fact]
        public void ParentByLevelKindTypeAndOrg()
        {
            // Starting from person 11, the climb passes Lab and R&D and stops at HQ, the first
            // node with level Group.
            Assert.Equal("HQ", _service.GetOrgParent("1.D/2.D/3.D/11.S", "Group", "level").Single().Name);
            Assert.Equal("R&D", _service.GetOrgParent("1.D/2.D/3.D", "Research", "kind").Single().Name);
            // Type value 1 is expected to resolve to HQ, which carries both level type 1 and
            // business kind 1.
            Assert.Equal("HQ", _service.GetOrgParent("1.D/2.D/3.D", "1", "type").Single().Name);
            // With kind org and an empty value, the node itself, Lab, comes back.
            Assert.Equal("Lab", _service.GetOrgParent("1.D/2.D/3.D", "", "org").Single().Name);
            Assert.Equal("ORG000001$UNKNOW_VALUE_KIND", ErrorOf(() => _service.GetOrgParent("1.D", "x", "size")));
            // No node on the way up carries level City, which gives its own error code, apart from
            // the one for a missing kind.
            Assert.Equal("ORG000002$NOT_FOUND_PARENT_IN_LEAVE", ErrorOf(() => _service.GetOrgParent("1.D/2.D", "City", "level")));
            Assert.Equal("ORG000003$NOT_FOUND_PARENT_IN_KIND", ErrorOf(() => _service.GetOrgParent("1.D/2.D", "Legal", "kind")));
        }

        [Fact]
        public void MailAndMobileOfAPerson()
        {
            Assert.Equal("alice@valrelio.test", OrgUtils.GetMail("1.D/2.D/10.S"));
            // A bare person id works as well as a person path.
            Assert.Equal("555-0110", OrgUtils.GetMPhone("10"));
            // An unknown property name and an unknown person both give an empty string, not an
            // error.
            Assert.Equal("", _service.GetOrgProperty("1.D/2.D/10.S", "fax"));
            Assert.Equal("", _service.GetOrgProperty("99.S", "mail"));
        }

        [Fact]
        public void DepartmentsAPersonLeads()
        {
            // Person 12 leads only department 2.
            Assert.Equal(new[] { "1.D/2.D" }, FullIDs(_service.GetLeaderDeptList("12")));
        }

        [Fact]
        public void PersonByIDAllPlacesOrTheMainOne()
        {
            // Ids are taken in the given order, and each person's places are listed main first,
            // then part-time.
            Assert.Equal(new[] { "1.D/2.D/10.S", "1.D/2.D/4.P/10.S", "1.D/2.D/3.D/11.S" }, FullIDs(_service.GetPersonByID("10;11", false)));
            // With main places only, an id with the .S suffix is accepted, and the unknown id 99
            // is skipped without an error.
            Assert.Equal(new[] { "1.D/2.D/10.S", "1.D/2.D/3.D/11.S" }, FullIDs(_service.GetPersonByID("10.S;11;99", true)));
        }

        [Fact]
        public void PersonInOrg()
        {
            // The org path picks the place, so position 4 gives person 10's part-time place.
            Assert.Equal(new[] { "1.D/2.D/4.P/10.S" }, FullIDs(_service.GetPersonInOrg("1.D/2.D/4.P", "10")));
            // Person 10 has no place in Lab, and the test expects a not-found error when a full
            // person path is given for it.
            Assert.Equal("ORG000006$NOT_FOUND_PERSON", ErrorOf(() => _service.GetPersonInOrg("1.D/2.D/3.D", "1.D/2.D/10.S")));
        }

        [Fact]
        public void PeopleOfADepartmentOrPosition()
        {
            // Without the flag, only places directly in 1.D/2.D count. Person 10's place on 4.P
            // and person 11 in Lab are left out.
            Assert.Equal(new[] { "1.D/2.D/10.S" }, FullIDs(_service.GetPersonByOrg("1.D/2.D", false)));
            // With the flag, places below are added in store order. Person 12 in HQ stays out, as
            // HQ lies above.
            Assert.Equal(new[] { "1.D/2.D/10.S", "1.D/2.D/4.P/10.S", "1.D/2.D/3.D/11.S" }, FullIDs(_service.GetPersonByOrg("1.D/2.D", true)));
            // A person path is cut to its position 4.P, which yields the part-time place.
            Assert.Equal(new[] { "1.D/2.D/4.P/10.S" }, FullIDs(_service.GetPersonByOrg("1.D/2.D/4.P/10.S", false)));
        }

        [Fact]
        public void DepartmentOfAPerson()
        {
            // From a place on a position, the owner is the department above it, 1.D/2.D, not 4.P.
            Assert.Equal(new[] { "1.D/2.D" }, FullIDs(_service.GetPersonOwnerOrg("1.D/2.D/4.P/10.S")));
            // A bare id uses the main place, so person 11 gives Lab.
            Assert.Equal(new[] { "1.D/2.D/3.D" }, FullIDs(_service.GetPersonOwnerGruop("11")));
            Assert.Equal("ORG000006$NOT_FOUND_PERSON", ErrorOf(() => _service.GetPersonOwnerOrg("99.S")));
        }

        [Fact]
        public void LeadersOfAPerson()
        {
            // Person 10's department 1.D/2.D has leader 12.
            Assert.Equal(new[] { "1.D/12.S" }, FullIDs(_service.GetPersonRelationOrgUnit("1.D/2.D/10.S", "leader")));
            Assert.Equal("ORG000006$NOT_FOUND_PERSON", ErrorOf(() => _service.GetPersonRelationOrgUnit("99.S", "leader")));
            Assert.Equal("ORG000004$UNKNOW_RELATION_KIND", ErrorOf(() => _service.GetPersonRelationOrgUnit("10", "boss")));
        }

        [Fact]
        public void CurrentUserFromTheOrgContext()
        {
            // Each org context unit stands for a place of the session user. SubType 0 is a
            // department and SubType 1 a position, with FullId as its id path.
            SignIn(new OrgUnit { Id = 2, Name = "R&D", FullId = "1/2", FullName = "HQ/R&D", ObjType = 0, SubType = "0" },
                   new OrgUnit { Id = 4, Name = "Manager", FullId = "1/2/4", FullName = "HQ/R&D/Manager", ObjType = 0, SubType = "1" });
            Assert.Equal(new[] { "1.D/2.D/10.S", "1.D/2.D/4.P/10.S" }, FullIDs(OrgUtils.GetCurrentUsers()));
            // Only the department unit counts as the main place.
            Assert.Equal(new[] { "1.D/2.D/10.S" }, FullIDs(OrgUtils.GetCurrentMainUsers()));
            // FullName joins the unit's FullName and the person's name.
            Assert.Equal("HQ/R&D/Manager/Alice", _service.GetCurrentUsers()[1].FullName);
            Assert.Equal(new[] { "1.D/2.D/10.S" }, FullIDs(_service.GetCurrentMainUsers()));
        }

        [Fact]
        public void CurrentUserByTheSessionUserIDWithoutOrgContext()
        {
            SignIn();
            // Without an OrgContext, the places come from session UserID 10 as held in the store.
            Assert.Equal(new[] { "1.D/2.D/10.S", "1.D/2.D/4.P/10.S" }, FullIDs(OrgUtils.GetCurrentUsers()));
            Assert.Equal(new[] { "1.D/2.D/10.S" }, FullIDs(OrgUtils.GetCurrentMainUsers()));
            Assert.Equal("HQ/R&D/Alice", OrgUtils.GetCurrentUser().FullName);
        }

        [Fact]
        public void UserContextForARequest()
        {
            SignIn();
            // The request context is static too, so this replaces it for the fact.
            DataContextManager.RequestContext = new RequestContext { ClientLangID = "2052", ClientCulture = new CultureInfo("zh-CN") };
            DataContextManager.RequestContext.SetValue("billNo", "B-1");
            Dictionary<string, object> context = new Dictionary<string, object>();
            OrgUtils.GetUserContext(context);
            // Request data are copied into the map under their own names.
            Assert.Equal("B-1", context["billNo"]);
            Assert.Equal("2052", context["langID"]);
            // lang2 is the culture name with the hyphen turned into an underscore: zh-CN becomes
            // zh_CN.
            Assert.Equal("zh_CN", context["lang2"]);
            Assert.Equal("1.D/2.D/10.S", context["userFID"]);
            Assert.Equal(("1.D/2.D/10.S", "HQ/R&D/Alice"), (OrgUtils.GetUserFID(), OrgUtils.GetUserFName()));
            Assert.Equal(("10", "Alice"), (OrgUtils.GetUserID(), OrgUtils.GetUserName()));
        }

        [Fact]
        public void KindOfAnOrgObjectFromItsFullID()
        {
            // The kind is read from the suffix of the last segment, so 10.S is a person even below
            // a position.
            Assert.Equal(OrgObjectKind.Person, new OrgObject { FullID = "1.D/2.D/4.P/10.S" }.ObjectKind);
            Assert.Equal("P", new OrgObject { FullID = "1.D/2.D/4.P" }.Kind);
            Assert.Equal(OrgObjectKind.RoleGroup, new OrgObject { FullID = "1.RG" }.ObjectKind);
            Assert.Equal(OrgObjectKind.PosGroup, new OrgObject { FullID = "1.PG" }.ObjectKind);
            // A bare 10 has no suffix, so its kind is None.
            Assert.Equal(OrgObjectKind.None, new OrgObject { FullID = "10" }.ObjectKind);
        }
    }
}
