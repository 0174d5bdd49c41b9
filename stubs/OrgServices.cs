// Stand-in for the VALRELIO platform: its org and auth services, answering from an in-memory organisation
// (OrgStore) that the host fills. It is not the maker's code; it holds only the members VALRELIO.Workflow.Orgs calls.
using System.Collections.Generic;
using System.Linq;
using VALRELIO.Auth.Biz.Fn.Entities;
using VALRELIO.Org.Entities;
using VALRELIO.Org.Services;

namespace VALRELIO.Org.Services
{
    /// <summary>The in-memory organisation. Ids are the platform's numbers; FullDeptId is the path of ids from the top.</summary>
    public static class OrgStore
    {
        public static readonly List<Dept> Depts = new List<Dept>();
        public static readonly List<User> Users = new List<User>();
        public static readonly List<QueryUser> Places = new List<QueryUser>();
        public static readonly List<(long DeptId, long UserId)> Leaders = new List<(long, long)>();
        public static readonly List<(long DeptId, long TypeId, long UserId)> InCharges = new List<(long, long, long)>();
        public static readonly List<(long RoleId, long UserId)> RoleMembers = new List<(long, long)>();
        public static readonly List<PostType> PostTypes = new List<PostType>();
        public static readonly List<InChargeType> InChargeTypes = new List<InChargeType>();
        public static readonly List<DeptBizType> BizTypes = new List<DeptBizType>();
        public static readonly List<DeptLevelType> LevelTypes = new List<DeptLevelType>();
        public static readonly List<RoleGroup> RoleGroups = new List<RoleGroup>();
        public static readonly List<Role> Roles = new List<Role>();
        public static readonly List<FuncQueryItem> Functions = new List<FuncQueryItem>();
        public static readonly Dictionary<string, OrgUnit[]> Grants = new Dictionary<string, OrgUnit[]>();

        public static Dept AddDept(long id, long parentId, string name, DeptNodeType nodeType = DeptNodeType.Dept, long postTypeId = 0)
        {
            Dept parent = FindDept(parentId);
            Dept dept = new Dept
            {
                DeptId = id, ParentDeptId = parentId, Name = name, NodeType = nodeType, PostTypeId = postTypeId,
                FullDeptId = parent == null ? id.ToString() : parent.FullDeptId + "/" + id,
                FullDeptName = parent == null ? name : parent.FullDeptName + "/" + name
            };
            Depts.Add(dept);
            return dept;
        }

        /// <summary>Adds a person with the main place in deptId.</summary>
        public static User AddUser(long id, string name, string code, long deptId, string email = "", string mobilePhone = "")
        {
            User user = new User { UserId = id, Name = name, Code = code, Email = email, MobilePhone = mobilePhone, Dept = FindDept(deptId) };
            Users.Add(user);
            AddPlace(id, deptId, 0);
            return user;
        }

        /// <summary>Adds a place of a person: part-time (1) unless relType says otherwise.</summary>
        public static void AddPlace(long userId, long deptId, int relType = 1)
        {
            User user = FindUser(userId);
            Dept dept = FindDept(deptId);
            Places.Add(new QueryUser
            {
                UserId = userId, UserName = user.Name, UserCode = user.Code, RelType = relType,
                DeptId = deptId, FullDeptId = dept.FullDeptId, FullDeptName = dept.FullDeptName
            });
        }

        internal static Dept FindDept(long id)
        {
            return Depts.Find(d => d.DeptId == id);
        }

        internal static User FindUser(long id)
        {
            return Users.Find(u => u.UserId == id);
        }

        internal static QueryUser MainPlace(long userId)
        {
            return Places.Find(p => p.UserId == userId && p.RelType == 0);
        }

        /// <summary>True when the node is the ancestor itself or lies below it.</summary>
        internal static bool IsBelow(long deptId, long ancestorId)
        {
            Dept dept = FindDept(deptId);
            Dept ancestor = FindDept(ancestorId);
            return dept != null && ancestor != null &&
                (dept == ancestor || dept.FullDeptId.StartsWith(ancestor.FullDeptId + "/"));
        }

        internal static DeptQuery ToQuery(Dept dept)
        {
            return new DeptQuery
            {
                DeptId = dept.DeptId, Name = dept.Name, FullDeptId = dept.FullDeptId,
                FullDeptName = dept.FullDeptName, NodeType = dept.NodeType
            };
        }
    }

    public interface IDeptService
    {
        Dept GetDeptByDeptId(long deptId);
        Dept GetEntity(long deptId);
        Dept[] GetDeptsByNodeLevel(int level, bool withPositions, string filter);
        Dept[] GetChildDepts(long deptId, bool withPositions, bool withDisabled, bool recursive);
        DeptQuery[] GetAllDeptsByStr(string fullDeptId, string filter, bool withPositions);
    }

    public class DeptService : IDeptService
    {
        public Dept GetDeptByDeptId(long deptId)
        {
            return OrgStore.FindDept(deptId);
        }

        public Dept GetEntity(long deptId)
        {
            return OrgStore.FindDept(deptId);
        }

        public Dept[] GetDeptsByNodeLevel(int level, bool withPositions, string filter)
        {
            return OrgStore.Depts.Where(d => d.FullDeptId.Count(c => c == '/') == level).ToArray();
        }

        public Dept[] GetChildDepts(long deptId, bool withPositions, bool withDisabled, bool recursive)
        {
            return OrgStore.Depts.Where(d => d.ParentDeptId == deptId).ToArray();
        }

        public DeptQuery[] GetAllDeptsByStr(string fullDeptId, string filter, bool withPositions)
        {
            return OrgStore.Depts.Where(d => d.Name.Contains(filter)).Select(OrgStore.ToQuery).ToArray();
        }
    }

    public interface IUserRelService
    {
        QueryUser[] GetQueryUserByUserId(long userId);
        QueryUser GetQueryUserByUserIdAndDepId(long deptId, long userId);
        QueryUser[] GetUsersByDeptIdOrPostId(long deptId, bool include);
        QueryUser[] GetUserRelsByPostId(long postId);
        QueryUser[] GetUserRelsByDeptId(long deptId);
        QueryUser[] GetQueryUsersByStr(string filter, bool mainOnly);
        QueryUser[] GetDeptLeadersByDeptId(long deptId);
        Dept[] GetLeaderDetsByUserId(long userId);
    }

    public class UserRelService : IUserRelService
    {
        public QueryUser[] GetQueryUserByUserId(long userId)
        {
            return OrgStore.Places.Where(p => p.UserId == userId).OrderBy(p => p.RelType).ToArray();
        }

        public QueryUser GetQueryUserByUserIdAndDepId(long deptId, long userId)
        {
            return OrgStore.Places.Find(p => p.DeptId == deptId && p.UserId == userId);
        }

        public QueryUser[] GetUsersByDeptIdOrPostId(long deptId, bool include)
        {
            return OrgStore.Places.Where(p => p.DeptId == deptId || (include && OrgStore.IsBelow(p.DeptId, deptId))).ToArray();
        }

        public QueryUser[] GetUserRelsByPostId(long postId)
        {
            return GetUsersByDeptIdOrPostId(postId, false);
        }

        public QueryUser[] GetUserRelsByDeptId(long deptId)
        {
            return GetUsersByDeptIdOrPostId(deptId, false);
        }

        public QueryUser[] GetQueryUsersByStr(string filter, bool mainOnly)
        {
            return OrgStore.Places.Where(p => p.UserName.Contains(filter) || p.UserCode.Contains(filter)).ToArray();
        }

        public QueryUser[] GetDeptLeadersByDeptId(long deptId)
        {
            return OrgStore.Leaders.Where(l => l.DeptId == deptId).Select(l => OrgStore.MainPlace(l.UserId)).ToArray();
        }

        public Dept[] GetLeaderDetsByUserId(long userId)
        {
            return OrgStore.Leaders.Where(l => l.UserId == userId).Select(l => OrgStore.FindDept(l.DeptId)).ToArray();
        }
    }

    public interface IUserService
    {
        User GetEntity(long userId);
    }

    public class UserService : IUserService
    {
        public User GetEntity(long userId)
        {
            return OrgStore.FindUser(userId);
        }
    }

    public interface IOrgAPIService
    {
        User GetUserByUserId(long userId);
        InChargeType[] GetInChargeTypes();
        UserInChargeQuery[] GetUserChargeListByDeptId(long deptId, long typeId);
    }

    public class OrgAPIService : IOrgAPIService
    {
        public User GetUserByUserId(long userId)
        {
            return OrgStore.FindUser(userId);
        }

        public InChargeType[] GetInChargeTypes()
        {
            return OrgStore.InChargeTypes.ToArray();
        }

        public UserInChargeQuery[] GetUserChargeListByDeptId(long deptId, long typeId)
        {
            Dept dept = OrgStore.FindDept(deptId);
            return OrgStore.InCharges.Where(c => c.DeptId == deptId && c.TypeId == typeId)
                .Select(c => OrgStore.FindUser(c.UserId))
                .Select(u => new UserInChargeQuery
                {
                    UserId = u.UserId, UserName = u.Name, UserCode = u.Code,
                    FullDeptId = dept.FullDeptId, FullDeptName = dept.FullDeptName
                }).ToArray();
        }
    }

    public interface IOrgObjectService
    {
        PostType[] GetPostTypelist(string filter);
        PostType GetPostById(long postTypeId);
        DeptQuery[] GetPostsByDeptIdAndPostTypeId(long deptId, long postTypeId, bool include);
    }

    public class OrgObjectService : IOrgObjectService
    {
        public PostType[] GetPostTypelist(string filter)
        {
            return OrgStore.PostTypes.Where(t => t.Value.Contains(filter)).ToArray();
        }

        public PostType GetPostById(long postTypeId)
        {
            return OrgStore.PostTypes.Find(t => t.Id == postTypeId);
        }

        /// <summary>The positions of that post type below deptId, or anywhere for -1.</summary>
        public DeptQuery[] GetPostsByDeptIdAndPostTypeId(long deptId, long postTypeId, bool include)
        {
            return OrgStore.Depts.Where(d => d.NodeType == DeptNodeType.Position && d.PostTypeId == postTypeId &&
                (deptId == -1 || OrgStore.IsBelow(d.DeptId, deptId))).Select(OrgStore.ToQuery).ToArray();
        }
    }

    public interface IRoleGroupService
    {
        RoleGroup[] GetRoleRootGroups(string filter);
        RoleGroup[] GetChildGroups(string filter, long groupId);
        RoleGroup[] GetRoleGroups(string filter);
        RoleGroup GetEntity(long groupId);
    }

    public class RoleGroupService : IRoleGroupService
    {
        public RoleGroup[] GetRoleRootGroups(string filter)
        {
            return GetChildGroups(filter, 0);
        }

        public RoleGroup[] GetChildGroups(string filter, long groupId)
        {
            return OrgStore.RoleGroups.Where(g => g.ParentGroupId == groupId).ToArray();
        }

        public RoleGroup[] GetRoleGroups(string filter)
        {
            return OrgStore.RoleGroups.Where(g => g.Name.Contains(filter)).ToArray();
        }

        public RoleGroup GetEntity(long groupId)
        {
            return OrgStore.RoleGroups.Find(g => g.RoleGroupId == groupId);
        }
    }

    public interface IRoleService
    {
        Role[] GetChildRoles(long groupId);
        Role[] GetRolesByStr(string filter);
        Role GetEntity(long roleId);
    }

    public class RoleService : IRoleService
    {
        public Role[] GetChildRoles(long groupId)
        {
            return OrgStore.Roles.Where(r => r.RoleGroupId == groupId).ToArray();
        }

        public Role[] GetRolesByStr(string filter)
        {
            return OrgStore.Roles.Where(r => r.Name.Contains(filter)).ToArray();
        }

        public Role GetEntity(long roleId)
        {
            return OrgStore.Roles.Find(r => r.RoleId == roleId);
        }
    }

    public interface IRoleCacheUserService
    {
        RoleCacheUserQuery[] GetCacheUserQueryByRoleId(long roleId);
        RoleCacheUserQuery[] GetCacheUserQueryByRoleGroupId(long groupId);
        RoleCacheUserQuery[] GetCacherUserByRoleIdAndDeptId(long roleId, long deptId, bool include);
        RoleCacheUserQuery[] GetCacherUserByRoleGroupIdAndDeptId(long groupId, long deptId, bool include);
    }

    public class RoleCacheUserService : IRoleCacheUserService
    {
        public RoleCacheUserQuery[] GetCacheUserQueryByRoleId(long roleId)
        {
            return Members(r => r == roleId, null);
        }

        public RoleCacheUserQuery[] GetCacheUserQueryByRoleGroupId(long groupId)
        {
            return Members(r => OrgStore.Roles.Exists(x => x.RoleId == r && x.RoleGroupId == groupId), null);
        }

        public RoleCacheUserQuery[] GetCacherUserByRoleIdAndDeptId(long roleId, long deptId, bool include)
        {
            return Members(r => r == roleId, deptId);
        }

        public RoleCacheUserQuery[] GetCacherUserByRoleGroupIdAndDeptId(long groupId, long deptId, bool include)
        {
            return Members(r => OrgStore.Roles.Exists(x => x.RoleId == r && x.RoleGroupId == groupId), deptId);
        }

        private static RoleCacheUserQuery[] Members(System.Func<long, bool> ofRole, long? deptId)
        {
            return OrgStore.RoleMembers.Where(m => ofRole(m.RoleId)).Select(m => OrgStore.FindUser(m.UserId))
                .Where(u => deptId == null || (u.Dept != null && OrgStore.IsBelow(u.Dept.DeptId, deptId.Value)))
                .Select(u => new RoleCacheUserQuery
                {
                    UserId = u.UserId, UserName = u.Name, DeptId = u.Dept == null ? 0 : u.Dept.DeptId,
                    FullDeptId = u.Dept?.FullDeptId, FullDeptName = u.Dept?.FullDeptName
                }).ToArray();
        }
    }

    public interface IDeptBizTypeService
    {
        IList<DeptBizType> GetEntityList(string filter);
    }

    public class DeptBizTypeService : IDeptBizTypeService
    {
        public IList<DeptBizType> GetEntityList(string filter)
        {
            return OrgStore.BizTypes;
        }
    }

    public interface IDeptLevelTypeService
    {
        IList<DeptLevelType> GetEntityList(string filter);
    }

    public class DeptLevelTypeService : IDeptLevelTypeService
    {
        public IList<DeptLevelType> GetEntityList(string filter)
        {
            return OrgStore.LevelTypes;
        }
    }
}

namespace VALRELIO.Auth.Biz.Fn.Services
{
    public interface IAuthAPIService
    {
        FuncQueryItem[] GetFnModuleTree(FuncQueryItem parent);
        OrgUnit[] GetFnPermittedOrgUnits(string fnCode);
    }

    public class AuthAPIService : IAuthAPIService
    {
        /// <summary>The top function modules for null, else the children of parent.FullCode.</summary>
        public FuncQueryItem[] GetFnModuleTree(FuncQueryItem parent)
        {
            string code = parent == null ? "" : parent.FullCode;
            return OrgStore.Functions.Where(f => f.ParentCode == code).ToArray();
        }

        public OrgUnit[] GetFnPermittedOrgUnits(string fnCode)
        {
            return OrgStore.Grants.TryGetValue(fnCode, out OrgUnit[] units) ? units : new OrgUnit[0];
        }
    }
}
