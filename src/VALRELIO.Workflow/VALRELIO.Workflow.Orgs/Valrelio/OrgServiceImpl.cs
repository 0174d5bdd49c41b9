/*
 * Adapts the VALRELIO department, user, role and permission services to the workflow's IOrgService
 * by turning their entities into OrgObject records. Each record's FullID is a slash path whose
 * segments are tagged with kind suffixes such as .D, .P, .S, .R, .RG or .PG. Tree-shaped requests
 * (children, queries, owner and relation lookups) go to the ITreeService registered for the
 * requested tree kind in the constructor. Person, department and parent lookups call services
 * obtained from ServiceFactory directly, and lookups that find nothing mostly throw
 * VALRELIOOrgException with an OrgErrorCode. The public static converters are shared helpers: each
 * entity type has a Create method building one OrgObject, plus list wrappers that append into a
 * caller's list, allocate a new list, accept params, or return an empty list for null.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Workflow.Orgs;
using VALRELIO.Org.Entities;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Org.Services;
using VALRELIO.Workflow.Common;
using VALRELIO.Auth.Biz.Fn;
using VALRELIO.Auth.Biz.Fn.Services;
using VALRELIO.Auth.Biz.Fn.Entities;
using VALRELIO.Runtime.Common;
using VALRELIO.Runtime.Common.Context;

namespace VALRELIO.Workflow.Orgs.Valrelio
{
    public class OrgServiceImpl:IOrgService
    {
        #region Fields(1)
        /// <summary>
        /// Maps each tree's Kind.Kind string to its tree service. It is filled once in the
        /// constructor and only read afterwards, so the set of supported tree kinds is fixed for
        /// each instance.
        /// </summary>
        private Dictionary<String, ITreeService> _services = new Dictionary<string,ITreeService>();
        #endregion Fields


        #region Constructors(1)

        /// <summary>
        /// Registers five tree services keyed by the Kind string each one reports. Dictionary.Add
        /// throws ArgumentException if two of them report the same key, so any added tree type
        /// needs a distinct Kind.
        /// </summary>
        public OrgServiceImpl()
        {
            ITreeService org = new OrgTreeImpl();
            _services.Add(org.Kind.Kind, org);
            ITreeService pos = new PositionTreeImpl();
            _services.Add(pos.Kind.Kind, pos);
            ITreeService role = new RoleTreeImpl();
            _services.Add(role.Kind.Kind, role);
            ITreeService leader = new LeaderTreeImpl();
            _services.Add(leader.Kind.Kind, leader);
            ITreeService permission = new PermissionTreeImpl();
            _services.Add(permission.Kind.Kind, permission);
        }

        #endregion Constructors

        #region Methods(36)

        /// <summary>
        /// Returns the Kind descriptor of every registered tree in the dictionary's enumeration
        /// order, which tells callers which treeKind strings GetTreeService accepts.
        /// </summary>
        public List<OrgObject> GetTreeKinds()
        {
            List<OrgObject> result = new List<OrgObject>();
            foreach (KeyValuePair<string,ITreeService> tree in _services)
            {
                result.Add(tree.Value.Kind);
            }
            return result;
        }

        /// <summary>
        /// Uses the dictionary indexer, so an unregistered treeKind throws KeyNotFoundException
        /// instead of returning null. Every tree-delegating method below inherits that behaviour.
        /// </summary>
        private ITreeService GetTreeService(String treeKind)
        {
            return _services[treeKind];
        }

        /// <summary>
        /// Builds a flat list from every DeptBizType returned by GetEntityList(null). ID and FullID
        /// both hold the numeric id, Name and FullName both hold Value, and Kind is TYPE, so there
        /// is no path structure. GetChildren returns this list for the pseudo id kind.
        /// </summary>
        public List<OrgObject> GetKind()
        {
            
            List<OrgObject> result = new List<OrgObject>();
            IDeptBizTypeService bizTypeService = ServiceFactory.GetService<IDeptBizTypeService>();
            IList<DeptBizType> types = bizTypeService.GetEntityList(null);
            for (int t = 0; t < types.Count; t++)
            {
                DeptBizType type = types[t];
                OrgObject obj = new OrgObject();
                obj.ID = type.Id.ToString();
                obj.FullID = obj.ID;
                obj.Name = type.Value;
                obj.FullName = obj.Name;
                obj.Kind = "TYPE";
                result.Add(obj);
            }
            return result;
        }

        /// <summary>
        /// Same flattening as GetKind, but over DeptLevelType records with Kind LEVEL. GetChildren
        /// serves it for the pseudo id level.
        /// </summary>
        public List<OrgObject> GetLevel()
        {
            List<OrgObject> result = new List<OrgObject>();
            IDeptLevelTypeService levelTypeService = ServiceFactory.GetService<IDeptLevelTypeService>();
            IList<DeptLevelType> types = levelTypeService.GetEntityList(null);
            for (int t = 0; t < types.Count; t++)
            {
                DeptLevelType type = types[t];
                OrgObject obj = new OrgObject();
                obj.ID = type.Id.ToString();
                obj.FullID = obj.ID;
                obj.Name = type.Value;
                obj.FullName = obj.Name;
                obj.Kind = "LEVEL";
                result.Add(obj);
            }
            return result;
        }

        /// <summary>
        /// 根据父ID取得子权限
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<OrgObject> GetChildren(String id, String treeKind)
        {
            // 全部处理
            if (String.IsNullOrEmpty(id))
            {
                // A null or empty id goes straight to the tree service. The pseudo ids kind and
                // level below are compared case-insensitively and never reach any tree, whatever
                // treeKind says.
                return GetTreeService(treeKind).GetChildren(id, false);
            }
            else if (id.ToLower().Equals("kind"))
            {
                return GetKind();
            }
            else if (id.ToLower().Equals("level"))
            {
                return GetLevel();
            }
            else
            {
                // Any other id is delegated with the second argument fixed at false, the same as
                // the empty-id branch.
                return GetTreeService(treeKind).GetChildren(id, false);
            }
        }

        /// <summary>
        /// treeKind may list several tree kinds separated by semicolons, e.g. org;role. Each tree
        /// is queried with the same filter and range, and the results are concatenated in that
        /// order without removing duplicates.
        /// </summary>
        public List<OrgObject> Query(String filter, String treeKind, params String[] range)
        {
            List<OrgObject> result = new List<OrgObject>();
            String[] kinds = treeKind.Split(';');
            for (int i = 0; i < kinds.Length; i++)
            {
                List<OrgObject> temp = GetTreeService(kinds[i]).Query(filter, range);
                result.AddRange(temp);
            }
            return result;
        }

        /// <summary>
        /// The org reference goes through StringUtils.GetFileDirOfKind with kinds D and P before
        /// reaching the chosen tree. GetOrgByID, GetPersonInOrg, GetPersonByOrg and
        /// GetOrgRelationOrgUnit apply the same normalisation.
        /// </summary>
        public List<OrgObject> GetOrgUnitByOwner(String inOrg, String owners, String treeKind)
        {
            String inOrg_ = StringUtils.GetFileDirOfKind(inOrg, "D", "P");
            return GetTreeService(treeKind).GetOrgUnitByOwner(inOrg_, owners);
        }

        /// <summary>
        /// Pure delegation: obj and relation reach the chosen tree unchanged, without the D/P
        /// normalisation used for owner lookups.
        /// </summary>
        public List<OrgObject> GetRelationOrgObject(String obj, String relation, String treeKind)
        {
            return GetTreeService(treeKind).GetRelationOrgObject(obj, relation);
        }

        public List<OrgObject> GetOrgObjectByID(String code, String treeKind)
        {
            return GetTreeService(treeKind).GetOrgObjectByID(code);
        }

        /// <summary>
        /// Reduces the reference to a department id with GetFileDirOfKind and then GetFileNameOnly,
        /// and parses it as long, which throws FormatException if it is not numeric. It returns a
        /// one-element list built by CreateOrgObjectByDept. A missing department throws
        /// NOT_FOUND_ORG carrying the original string.
        /// </summary>
        public List<OrgObject> GetOrgByID(String org)
        {
            String org_ = StringUtils.GetFileDirOfKind(org, "D", "P");
            String deptId = StringUtils.GetFileNameOnly(org_);

            IDeptService depService = ServiceFactory.GetService<IDeptService>();
            Dept dept = depService.GetDeptByDeptId(long.Parse(deptId));
            if (dept == null)
            {
                throw new VALRELIOOrgException(OrgErrorCode.NOT_FOUND_ORG, org);
            }
            return DeptsToOrgObjectList3(dept);
        }

        /// <summary>
        /// Unlike GetOrgByID, it skips GetFileDirOfKind and takes GetFileNameOnly of the string as
        /// given. GetOrgParent calls it after applying its own GetFileDirOfKind with kind D only.
        /// </summary>
        public List<OrgObject> GetParentOrgByDPT(String org)
        {
            String deptId = StringUtils.GetFileNameOnly(org);

            IDeptService depService = ServiceFactory.GetService<IDeptService>();
            Dept dept = depService.GetDeptByDeptId(long.Parse(deptId));
            if (dept == null)
            {
                throw new VALRELIOOrgException(OrgErrorCode.NOT_FOUND_ORG, org);
            }
            return DeptsToOrgObjectList3(dept);
        }

        /// <summary>
        /// Dispatches on valueKind with case-sensitive Equals, unlike the ToLower comparisons in
        /// GetChildren. level walks up by level type, kind and type both walk up by business type,
        /// org returns the department itself, and anything else throws UNKNOW_VALUE_KIND.
        /// </summary>
        public List<OrgObject> GetOrgParent(String org, String value, String valueKind)
        {
            String org_ = StringUtils.GetFileDirOfKind(org, "D");
            if (valueKind.Equals("level"))
            {
                return GetParentOrgByLeave(org_, value);
            }
            else if (valueKind.Equals("kind"))
            {
                return GetParentOrgByKind(org_, value);
            }
            else if (valueKind.Equals("type"))
            {
                return GetParentOrgByKind(org_, value);
            }
            else if (valueKind.Equals("org"))
            {
                return GetParentOrgByDPT(org_);
            }
            else
            {
                throw new VALRELIOOrgException(OrgErrorCode.UNKNOW_VALUE_KIND, org, value, valueKind);
            }
        }

        /// <summary>
        /// Looks up the user by the numeric id taken from GetFileNameOnly. It returns Email for
        /// prop mail or MobilePhone for mphone, compared case-insensitively. An unknown property or
        /// a missing user returns an empty string rather than throwing.
        /// </summary>
        public String GetOrgProperty(String id, String prop)
        {
            String userId = StringUtils.GetFileNameOnly(id);
            IOrgAPIService orgAPIService = ServiceFactory.GetService<IOrgAPIService>();
            User user = orgAPIService.GetUserByUserId(long.Parse(userId));
            if (user == null)
            {
                return "";
            }
            else
            {
                if (prop.ToLower().Equals("mail"))
                {
                    return user.Email;
                }
                else if (prop.ToLower().Equals("mphone"))
                {
                    return user.MobilePhone;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Returns a one-element list for the user's Dept, built via CreateOrgObjectByDept; a
        /// missing user throws NOT_FOUND_PERSON.
        /// </summary>
        public List<OrgObject> GetPersonOwnerOrg(String person)
        {
            String userId = StringUtils.GetFileNameOnly(person);
            IUserService userService = ServiceFactory.GetService<IUserService>();
            User user = userService.GetEntity(long.Parse(userId));
            if (user == null)
            {
                throw new VALRELIOOrgException(OrgErrorCode.NOT_FOUND_PERSON, person);
            }
            return DeptsToOrgObjectList3(user.Dept);
        }

        /// <summary>
        /// Follows exactly the same steps as GetPersonOwnerOrg and returns the same single
        /// department entry.
        /// </summary>
        public List<OrgObject> GetPersonOwnerGruop(String person)
        {
            String userId = StringUtils.GetFileNameOnly(person);
            IUserService userService = ServiceFactory.GetService<IUserService>();
            User user = userService.GetEntity(long.Parse(userId));
            if (user == null)
            {
                throw new VALRELIOOrgException(OrgErrorCode.NOT_FOUND_PERSON, person);
            }
            return DeptsToOrgObjectList3(user.Dept);
        }

        /// <summary>
        /// person holds one or more user references separated by semicolons; each is reduced with
        /// GetFileNameOnly and its QueryUser records are fetched. Users with no records are skipped
        /// silently, so the result can be shorter than the input or empty. With main set, only the
        /// first record users[0] is added; otherwise every record becomes its own entry.
        /// </summary>
        public List<OrgObject> GetPersonByID(string person,bool main)
        {
            List<OrgObject> result = new List<OrgObject>();
            String[] persons = person.Split(';');
            for (int p = 0; p < persons.Length; p++)
            {
                String userId = StringUtils.GetFileNameOnly(persons[p]);
                IUserRelService userService = ServiceFactory.GetService<IUserRelService>();
                QueryUser[] users = userService.GetQueryUserByUserId(long.Parse(userId));
                if (users.Length == 0)
                {
                    continue;
                }
                // 只要主部门
                if (main)
                {
                    AddUserToOrgObjectList(users[0],result);
                }
                else
                {
                    QUsersToOrgObjectList(users,result);
                }
            }
            return result;
        }

        /// <summary>
        /// Both ids are parsed as long and passed in department-then-user order. A missing relation
        /// throws NOT_FOUND_PERSON with both strings. Otherwise the single record goes through
        /// CreateOrgObjectByQueryUser, so a non-zero RelType yields a path ending in .P/id.S.
        /// </summary>
        public List<OrgObject> GetPersonInOrg(String org,String person)
        {
            String org_ = StringUtils.GetFileDirOfKind(org, "D", "P");
            String deptId = StringUtils.GetFileNameOnly(org_);
            String userId = StringUtils.GetFileNameOnly(person);

            IUserRelService userRelService = ServiceFactory.GetService<IUserRelService>();
            QueryUser user = userRelService.GetQueryUserByUserIdAndDepId(long.Parse(deptId),long.Parse(userId));
            if (user == null)
            {
                throw new VALRELIOOrgException(OrgErrorCode.NOT_FOUND_PERSON, org,person);
            }
            return QUsersToOrgObjectList3(user);
        }

        /// <summary>
        /// Asks for the users of the department or post, passing include through. When that returns
        /// an empty array, the same id is retried with GetUserRelsByPostId, so an empty result
        /// means both lookups found nothing.
        /// </summary>
        public List<OrgObject> GetPersonByOrg(string org, bool include)
        {
            String org_ = StringUtils.GetFileDirOfKind(org, "D", "P");
            String deptId = StringUtils.GetFileNameOnly(org_);

            IUserRelService userRelService = ServiceFactory.GetService<IUserRelService>();
            QueryUser[] users = userRelService.GetUsersByDeptIdOrPostId(long.Parse(deptId), include);
            if (users.Length == 0)
                users = userRelService.GetUserRelsByPostId(long.Parse(deptId));
            return QUsersToOrgObjectList2(users);
        }

        /// <summary>
        /// Always uses the tree registered under org, whatever other trees exist, after the same
        /// D/P normalisation as GetOrgUnitByOwner.
        /// </summary>
        public List<OrgObject> GetOrgRelationOrgUnit(String org, String relation)
        {
            String org_ = StringUtils.GetFileDirOfKind(org, "D", "P");
            return GetTreeService("org").GetRelationOrgObject(org_,relation);
        }

        /// <summary>
        /// Takes the first department returned by GetPersonOwnerOrg. Its FullID ends in .D or .P,
        /// as built by CreateOrgObjectByDept, and is normalised again inside GetOrgRelationOrgUnit.
        /// </summary>
        public List<OrgObject> GetPersonRelationOrgUnit(String person, String relation)
        {
            List<OrgObject> orgs = GetPersonOwnerOrg(person);
            return GetOrgRelationOrgUnit(orgs[0].FullID, relation);
        }

        /// <summary>
        /// Parses id directly with long.Parse, without GetFileNameOnly, so it expects a bare
        /// numeric user id rather than a tagged path. Each returned department becomes one entry.
        /// </summary>
        public List<OrgObject> GetLeaderDeptList(String id)
        {
            IUserRelService userRelService = ServiceFactory.GetService<IUserRelService>();
            Dept[] depts = userRelService.GetLeaderDetsByUserId(long.Parse(id));
            return DeptsToOrgObjectList2(depts);
        }

        #endregion Methods

        #region Methods(7)

        /// <summary>
        /// Starting at the department itself, climbs through ParentDeptId until a department has a
        /// level type whose id string or Value equals level, and returns that nearest match. The
        /// climb stops at a ParentDeptId of 0 or when a lookup returns null;
        /// NOT_FOUND_PARENT_IN_LEAVE is then thrown, as it is when the start id matches no
        /// department.
        /// </summary>
        public List<OrgObject> GetParentOrgByLeave(String org, String level)
        {
            String trueOrg = StringUtils.GetFileNameOnly(org);
            
            IDeptService deptService = ServiceFactory.GetService<IDeptService>();
            Dept dep = deptService.GetDeptByDeptId(long.Parse(trueOrg));
            Dept parent = null;
            while (dep != null)
            {
                // The break inside this loop only leaves the relation scan; the parent check that
                // follows is what ends the outer climb.
                for (int i = 0; i < dep.LevelTypeRel.Count; i++)
                {
                    DeptLevelTypeRel rel = dep.LevelTypeRel[i];
                    // 通过id 或 Name 匹配 
                    if (rel.LevelType.Id.ToString().Equals(level) || rel.LevelType.Value.Equals(level))
                    {
                        parent = dep;
                        break;
                    }
                }
                if (parent == null)
                {
                    // 不存在父，退出循环
                    if (dep.ParentDeptId == 0L)
                    {
                        break;
                    }
                    dep = deptService.GetDeptByDeptId(dep.ParentDeptId);
                }
                else
                {
                    break;
                }

            }
            if (parent == null)
            {
                throw new VALRELIOOrgException(OrgErrorCode.NOT_FOUND_PARENT_IN_LEAVE, org, level);
            }
            return DeptsToOrgObjectList3(parent);
        }

        /// <summary>
        /// Same upward walk as GetParentOrgByLeave, but matched against BizTypeRel by Value or id
        /// string. It throws NOT_FOUND_PARENT_IN_KIND when no department up to the root matches.
        /// </summary>
        public List<OrgObject> GetParentOrgByKind(String org, String kind)
        {
            String trueOrg = StringUtils.GetFileNameOnly(org);
            IDeptService deptService = ServiceFactory.GetService<IDeptService>();
            Dept dep = deptService.GetDeptByDeptId(long.Parse(trueOrg));
            Dept parent = null;
            while (dep != null)
            {
                for (int i = 0; i < dep.BizTypeRel.Count; i++)
                {
                    DeptBizTypeRel rel = dep.BizTypeRel[i];
                    // 通过id 或 Name 匹配 
                    if (rel.BizType.Value.Equals(kind) || rel.BizType.Id.ToString().Equals(kind))
                    {
                        parent = dep;
                        break;
                    }
                }
                if (parent == null)
                {
                    // 不存在父，退出循环
                    if (dep.ParentDeptId == 0L)
                    {
                        break;
                    }
                    dep = deptService.GetDeptByDeptId(dep.ParentDeptId);
                }
                else
                {
                    break;
                }

            }
            if (parent == null)
            {
                throw new VALRELIOOrgException(OrgErrorCode.NOT_FOUND_PARENT_IN_KIND, org, kind);
            }
            return DeptsToOrgObjectList3(parent);
        }

        #endregion Methods

        #region Methods(39)

        /// <summary>
        /// Kind is P for DeptNodeType.Position and D otherwise. The kind is appended first, then
        /// every slash becomes .D/, so FullDeptId 1/5/9 on a position gives 1.D/5.D/9.P. Every
        /// ancestor is tagged D, and only the last segment carries the node's own kind.
        /// </summary>
        public static OrgObject CreateOrgObjectByDept(Dept dept)
        {
            OrgObject obj = new OrgObject();
            obj.ID = dept.DeptId.ToString();
            obj.Name = dept.Name;
            obj.FullID = dept.FullDeptId;
            obj.FullName = dept.FullDeptName;
            if (dept.NodeType == DeptNodeType.Position)
            {
                obj.Kind = "P";
                obj.FullID += "." + obj.Kind;
                obj.FullID = obj.FullID.Replace("/", ".D/");
            }
            else
            {
                obj.Kind = "D";
                obj.FullID += "." + obj.Kind;
                obj.FullID = obj.FullID.Replace("/", ".D/");
            }
            return obj;
        }

        /// <summary>
        /// Builds FullID the same way as CreateOrgObjectByDept, but from a DeptQuery record, so
        /// both department sources produce identical paths.
        /// </summary>
        public static OrgObject CreateOrgObjectByQueryDept(DeptQuery dept)
        {
            OrgObject obj = new OrgObject();
            obj.ID = dept.DeptId.ToString();
            obj.Name = dept.Name;
            obj.FullID = dept.FullDeptId;
            obj.FullName = dept.FullDeptName;
            if (dept.NodeType == DeptNodeType.Position)
            {
                obj.Kind = "P";
                obj.FullID += "." + obj.Kind;
                obj.FullID = obj.FullID.Replace("/", ".D/");
            }
            else
            {
                obj.Kind = "D";
                obj.FullID += "." + obj.Kind;
                obj.FullID = obj.FullID.Replace("/", ".D/");
            }
            return obj;
        }

        /// <summary>
        /// Appends one entry per department, in array order, into the caller's list. The 2 overload
        /// wraps this in a fresh list, and the 3 overload takes params so a single Dept becomes a
        /// one-element list.
        /// </summary>
        public static void DeptsToOrgObjectList(Dept[] depts, List<OrgObject> list)
        {
            for (int i = 0; i < depts.Length; i++)
            {
                OrgObject obj = CreateOrgObjectByDept(depts[i]);
                list.Add(obj);
            }
        }

        public static List<OrgObject> DeptsToOrgObjectList2(Dept[] depts)
        {
            List<OrgObject> objs = new List<OrgObject>();
            DeptsToOrgObjectList(depts, objs);
            return objs;
        }

        public static List<OrgObject> DeptsToOrgObjectList3(params Dept[] depts)
        {
            return DeptsToOrgObjectList2(depts);
        }

        /// <summary>
        /// Returns an empty list for a null dept instead of passing it on to CreateOrgObjectByDept.
        /// </summary>
        public static List<OrgObject> DeptsToOrgObjectList4(Dept dept)
        {
            if (dept == null)
                return new List<OrgObject>();
            return DeptsToOrgObjectList3(dept);
        }

        /// <summary>
        /// Queried-department counterpart of DeptsToOrgObjectList; appends in array order.
        /// </summary>
        public static void QueryDeptsToOrgObjectList(DeptQuery[] depts, List<OrgObject> list)
        {
            for (int i = 0; i < depts.Length; i++)
            {
                OrgObject obj = CreateOrgObjectByQueryDept(depts[i]);
                list.Add(obj);
            }
        }

        public static List<OrgObject> QueryDeptsToOrgObjectList2(params DeptQuery[] depts)
        {
            List<OrgObject> objs = new List<OrgObject>();
            QueryDeptsToOrgObjectList(depts, objs);
            return objs;
        }

        /// <summary>
        /// Roles get a flat FullID of the id plus .R, e.g. 12.R, with no department path.
        /// </summary>
        public static OrgObject CreateOrgObjectByRole(Role role)
        {
            OrgObject obj = new OrgObject();
            obj.ID = role.RoleId.ToString();
            obj.Name = role.Name;
            obj.FullID = role.RoleId.ToString() + ".R";
            obj.FullName = role.Name;
            obj.Kind = "R";
            return obj;
        }

        /// <summary>
        /// Post types use the suffix PG, so id 3 gives 3.PG, and Value serves as both Name and
        /// FullName.
        /// </summary>
        public static OrgObject CreateOrgObjectByPos(PostType post)
        {
            OrgObject obj = new OrgObject();
            obj.ID = post.Id.ToString();
            obj.Name = post.Value;
            obj.FullID = post.Id.ToString() + ".PG";
            obj.FullName = post.Value;
            obj.Kind = "PG";
            return obj;
        }

        /// <summary>
        /// Role groups get a flat FullID of the id plus .RG, with no department path.
        /// </summary>
        public static OrgObject CreateOrgObjectByRoleGroup(RoleGroup group)
        {
            OrgObject obj = new OrgObject();
            obj.ID = group.RoleGroupId.ToString();
            obj.Name = group.Name;
            obj.FullID = group.RoleGroupId.ToString() + ".RG";
            obj.FullName = group.Name;
            obj.Kind = "RG";
            return obj;
        }

        /// <summary>
        /// With DeptId 0, FullID and FullName are left as OrgObject initialises them. Otherwise
        /// user 42 under FullDeptId 1/5 becomes 1/5/42, then 1.D/5.D/42, then 1.D/5.D/42.S. The
        /// replacement runs before .S is added, so the user segment gets .S instead of .D.
        /// </summary>
        public static OrgObject CreateOrgObjectByRoleCacheUserQuery(RoleCacheUserQuery user)
        {
            OrgObject obj = new OrgObject();
            obj.ID = user.UserId.ToString();
            obj.Name = user.UserName;
            obj.Kind = "S";
            if (user.DeptId == 0)
            {
                return obj;
            }
            else
            {
                obj.FullID = user.FullDeptId + "/" + user.UserId;
                obj.FullName = user.FullDeptName + "/" + user.UserName;
                obj.FullID = obj.FullID.Replace("/", ".D/");
                obj.FullID = obj.FullID + "." + obj.Kind;
                return obj;
            }
        }

        /// <summary>
        /// RelType 0 builds the same path as the role-cache converter: 1/5 with user 42 gives
        /// 1.D/5.D/42.S. Any other RelType tags the last department segment as a position, so 1/5
        /// becomes 1.D/5.P and then 1.D/5.P/42.S. FullName is the department path plus the user
        /// name either way, and Code carries UserCode.
        /// </summary>
        public static OrgObject CreateOrgObjectByQueryUser(QueryUser user)
        {
            OrgObject obj = new OrgObject();
            obj.ID = user.UserId.ToString();
            obj.Name = user.UserName;
            obj.Code = user.UserCode;
            obj.Kind = "S";
            if (user.RelType == 0)
            {
                obj.FullID = user.FullDeptId + "/" + user.UserId;
                obj.FullName = user.FullDeptName + "/" + user.UserName;
                obj.FullID = obj.FullID.Replace("/", ".D/");
                obj.FullID = obj.FullID + "." + obj.Kind;
            }
            else  // 兼职
            {
                obj.FullID = user.FullDeptId;
                obj.FullName = user.FullDeptName + "/" + user.UserName;
                obj.FullID = obj.FullID.Replace("/", ".D/")+".P";
                obj.FullID = obj.FullID + "/" + user.UserId + "." + obj.Kind;
            }
            return obj;
        }

        /// <summary>
        /// Overload for a full User entity. Without a Dept, FullID is just 42.S and FullName is the
        /// bare name. With a Dept, the department's tagged FullID from CreateOrgObjectByDept is
        /// extended, e.g. 1.D/5.D plus /42.S. Code is not set here.
        /// </summary>
        public static OrgObject CreateOrgObjectByQueryUser(User user)
        {
            OrgObject obj = new OrgObject();
            obj.ID = user.UserId.ToString();
            obj.Name = user.Name;
            obj.Kind = "S";
            if (user.Dept == null)
            {
                obj.FullID = obj.ID + "." + obj.Kind;
                obj.FullName = obj.Name;
            }
            else
            {
                OrgObject deptObj = CreateOrgObjectByDept(user.Dept);
                obj.FullID = deptObj.FullID + "/" + obj.ID + "." + obj.Kind;
                obj.FullName = deptObj.FullName + "/" + user.Name;
            }
            return obj;
        }

        /// <summary>
        /// Adds a single converted QueryUser; GetPersonByID uses it when only the main record is
        /// wanted.
        /// </summary>
        public static void AddUserToOrgObjectList(QueryUser user, List<OrgObject> list)
        {
            OrgObject obj = CreateOrgObjectByQueryUser(user);
            list.Add(obj);
        }
        

        /// <summary>
        /// QueryUser list wrappers follow the department pattern: append in order, a fresh list
        /// (2), params (3), and a null guard returning an empty list (4).
        /// </summary>
        public static void QUsersToOrgObjectList(QueryUser[] users, List<OrgObject> list)
        {
            for (int i = 0; i < users.Length; i++)
            {
                OrgObject obj = CreateOrgObjectByQueryUser(users[i]);
                list.Add(obj);
            }
        }

        public static List<OrgObject> QUsersToOrgObjectList2(QueryUser[] users)
        {
            List<OrgObject> objs = new List<OrgObject>();
            QUsersToOrgObjectList(users, objs);
            return objs;
        }

        public static List<OrgObject> QUsersToOrgObjectList3(params QueryUser[] users)
        {
            return QUsersToOrgObjectList2(users);
        }

        public static List<OrgObject> QUsersToOrgObjectList4(QueryUser user)
        {
            if (user == null)
                return new List<OrgObject>();
            return QUsersToOrgObjectList3(user);
        }

        /// <summary>
        /// Calls the User overload of CreateOrgObjectByQueryUser, which overload resolution picks
        /// from the element type.
        /// </summary>
        public static void UsersToOrgObjectList(User[] users, List<OrgObject> list)
        {
            for (int i = 0; i < users.Length; i++)
            {
                OrgObject obj = CreateOrgObjectByQueryUser(users[i]);
                list.Add(obj);
            }
        }

        public static List<OrgObject> UsersToOrgObjectList2(User[] users)
        {
            List<OrgObject> objs = new List<OrgObject>();
            UsersToOrgObjectList(users, objs);    
            return objs;
        }

        public static List<OrgObject> UsersToOrgObjectList3(params User[] users)
        {
            return UsersToOrgObjectList2(users);
        }

        public static List<OrgObject> UsersToOrgObjectList4(User user)
        {
            if (user == null)
                return new List<OrgObject>();
            return UsersToOrgObjectList3(user);
        }

        public static void PostTypesToOrgObjectList(PostType[] pts, List<OrgObject> list)
        {
            for (int i = 0; i < pts.Length; i++)
            {
                OrgObject obj = CreateOrgObjectByPos(pts[i]);
                list.Add(obj);
            }
        }

        /// <summary>
        /// Same conversion as PostTypesToOrgObjectList, with the list first so the post types can
        /// be passed as params.
        /// </summary>
        public static void PostTypesToOrgObjectList2(List<OrgObject> list,params PostType[] types)
        {
            for (int i = 0; i < types.Length; i++)
            {
                OrgObject obj = CreateOrgObjectByPos(types[i]);
                list.Add(obj);
            }
        }

        /// <summary>
        /// Skips roles flagged AuthValidOnly, so they never appear in this list.
        /// RolesToOrgObjectList2 below converts every role without that check.
        /// </summary>
        public static void RolesToOrgObjectList(Role[] roles, List<OrgObject> list)
        {
            for (int i = 0; i < roles.Length; i++)
            {
                if (roles[i].AuthValidOnly)
                    continue;
                OrgObject obj = CreateOrgObjectByRole(roles[i]);
                list.Add(obj);
            }
        }

        public static void RolesToOrgObjectList2( List<OrgObject> list,params Role[] roles)
        {
            for (int i = 0; i < roles.Length; i++)
            {
                OrgObject obj = CreateOrgObjectByRole(roles[i]);
                list.Add(obj);
            }
        }

        public static void RoleGroupsToOrgObjectList(RoleGroup[] roles, List<OrgObject> list)
        {
            for (int i = 0; i < roles.Length; i++)
            {
                OrgObject obj = CreateOrgObjectByRoleGroup(roles[i]);
                list.Add(obj);
            }
        }

        /// <summary>
        /// Forwards to RoleGroupsToOrgObjectList with the arguments reordered so groups can be
        /// passed as params.
        /// </summary>
        public static void RoleGroupsToOrgObjectList2(List<OrgObject> list, params RoleGroup[] roles)
        {
            RoleGroupsToOrgObjectList(roles, list);
        }

        /// <summary>
        /// Appends one role-cache user entry per element in array order; the 2 overload returns
        /// them in a fresh list.
        /// </summary>
        public static void RoleCacheUsersToOrgObjectList(RoleCacheUserQuery[] users, List<OrgObject> list)
        {
            for (int i = 0; i < users.Length; i++)
            {
                OrgObject obj = CreateOrgObjectByRoleCacheUserQuery(users[i]);
                list.Add(obj);
            }
        }

        public static List<OrgObject> RoleCacheUsersToOrgObjectList2(RoleCacheUserQuery[] users)
        {
            List<OrgObject> result = new List<OrgObject>();
            RoleCacheUsersToOrgObjectList(users,result);
            return result;
        }

        /// <summary>
        /// Charge types get Kind LD and a FullID equal to the bare id with no suffix, unlike roles
        /// and post types.
        /// </summary>
        public static OrgObject CreateOrgObjectByChargeType(InChargeType type)
        {
            OrgObject obj = new OrgObject();
            obj.ID = type.Id.ToString();
            obj.Name = type.Value;
            obj.FullID = type.Id.ToString();
            obj.FullName = type.Value;
            obj.Kind = "LD";
            return obj;
        }

        public static void ChargeTypesToOrgObjectList(InChargeType[] types, List<OrgObject> list)
        {
            for (int i = 0; i < types.Length; i++)
            {
                OrgObject obj = CreateOrgObjectByChargeType(types[i]);
                list.Add(obj);
            }
        }

        /// <summary>
        /// Same path format as a RelType 0 QueryUser: departments are tagged .D and the user
        /// segment .S, e.g. 1.D/5.D/42.S.
        /// </summary>
        public static OrgObject CreateOrgObjectByChargeUser(UserInChargeQuery user)
        {
            OrgObject obj = new OrgObject();
            obj.ID = user.UserId.ToString();
            obj.Name = user.UserName;
            obj.Code = user.UserCode;
            obj.Kind = "S";
            obj.FullID = user.FullDeptId + "/" + user.UserId;
            obj.FullName = user.FullDeptName + "/" + user.UserName;
            obj.FullID = obj.FullID.Replace("/", ".D/");
            obj.FullID = obj.FullID + "." + obj.Kind;
            return obj;
        }

        public static void ChargeUsersToOrgObjectList(UserInChargeQuery[] users, List<OrgObject> list)
        {
            for (int i = 0; i < users.Length; i++)
            {
                OrgObject obj = CreateOrgObjectByChargeUser(users[i]);
                list.Add(obj);
            }
        }

        public static List<OrgObject> ChargeUsersToOrgObjectList2(UserInChargeQuery[] users)
        {
            List<OrgObject> result = new List<OrgObject>();
            ChargeUsersToOrgObjectList(users,result);
            return result;
        }

        /// <summary>
        /// ID, Code and FullID all hold FullCode, and no slash-to-.D rewriting is applied to these
        /// entries.
        /// </summary>
        public static OrgObject CreateOrgObjectByQueryItem(FuncQueryItem item)
        {
            //item.type 文件夹=4,项目=8
            OrgObject obj = new OrgObject();
            obj.ID = item.FullCode;
            obj.Name = item.name;
            obj.Code = item.FullCode;
            obj.FullID = item.FullCode;
            obj.FullName = item.name;

            // Only type 8 maps to PMG; every other value falls to PMS.
            if (item.type == 8) obj.Kind = "PMG";
            else                obj.Kind = "PMS";

            return obj;
        }

        public static void FuncQueryToOrgObjectList(FuncQueryItem[] items, List<OrgObject> list)
        {
            for (int i = 0; i < items.Length; i++)
            {
                OrgObject obj = CreateOrgObjectByQueryItem(items[i]);
                list.Add(obj);
            }
        }

        public static List<OrgObject> FuncQueryToOrgObjectList2(FuncQueryItem[] items)
        {
            List<OrgObject> result = new List<OrgObject>();
            FuncQueryToOrgObjectList(items, result);
            return result;
        }

        /// <summary>
        /// objtype 0 tags the path as departments, so 1/5 becomes 1.D/5.D. objtype 1 treats fullid
        /// as the department path and appends the user, giving 1.D/5.D/7.S and extending FullName
        /// with the name. objtype 2 and 3 replace FullID with the bare id plus .R or .RG. Any other
        /// objtype keeps fullid unchanged and leaves Kind unset.
        /// </summary>
        public static OrgObject CreateOrgObjectByCOO(CommonOrgObject item)
        {
            OrgObject obj = new OrgObject();
            obj.ID = item.id.ToString();
            obj.Name = item.name;
            obj.Code = item.code;
            obj.FullID = item.fullid;
            obj.FullName = item.fullname;

            if (item.objtype == 0) { 
                obj.FullID = obj.FullID.Replace("/", ".D/");
                obj.FullID = obj.FullID + ".D";
                obj.Kind = "D"; 
            }//部门
            else if (item.objtype == 1) { 
                obj.FullID = obj.FullID.Replace("/", ".D/");
                obj.FullID = obj.FullID + ".D";
                obj.FullID = obj.FullID + "/"+ obj.ID+".S";
                obj.FullName = obj.FullName + "/"+ obj.Name;
                obj.Kind = "S"; 
            }//执行者
            else if (item.objtype == 2) { 
                obj.FullID = obj.ID + ".R";
                obj.Kind = "R"; 
            }//角色
            else if (item.objtype == 3) { 
                obj.FullID = obj.ID + ".RG";
                obj.Kind = "RG"; 
            }//角色组
            return obj;
        }

        public static void COOToOrgObjectList(CommonOrgObject[] items, List<OrgObject> list)
        {
            for (int i = 0; i < items.Length; i++)
            {
                OrgObject obj = CreateOrgObjectByCOO(items[i]);
                list.Add(obj);
            }
        }

        public static List<OrgObject> COOToOrgObjectList2(CommonOrgObject[] items)
        {
            List<OrgObject> result = new List<OrgObject>();
            COOToOrgObjectList(items, result);
            return result;
        }

        /// <summary>
        /// For ObjType 0, SubType 0 turns 1/5 into 1.D/5.D and SubType 1 gives 1.D/5.P. A user
        /// (ObjType 1) gets the path plus /id.S. Type 2 appends .R without rewriting slashes, while
        /// type 3 rewrites them before appending .RG. Other SubType or ObjType values keep FullId
        /// raw and leave Kind unset.
        /// </summary>
        public static OrgObject CreateOrgObjectByOU(OrgUnit unit)
        {
            OrgObject obj = new OrgObject();
            obj.ID = unit.Id.ToString();
            obj.Name = unit.Name;
            obj.Code = unit.Code;
            obj.FullID = unit.FullId;
            obj.FullName = unit.FullName;

            if (unit.ObjType == 0)
            {
                if (unit.SubType.Equals("0"))
                {
                    obj.FullID = obj.FullID.Replace("/", ".D/");
                    obj.FullID = obj.FullID + ".D";
                    obj.Kind = "D";
                }//部门
                else if (unit.SubType.Equals("1"))
                {
                    obj.FullID = obj.FullID.Replace("/", ".D/");
                    obj.FullID = obj.FullID + ".P";
                    obj.Kind = "P";
                }//岗位
            }
            else if (unit.ObjType == 1)
            {
                obj.FullID = obj.FullID.Replace("/", ".D/");
                obj.FullID = obj.FullID + ".D" + "/" + obj.ID + ".S";
                obj.Kind = "S";
            }//执行者
            else if (unit.ObjType == 2)
            {
                obj.FullID = obj.FullID + ".R";
                obj.Kind = "R";
            }//角色
            else if (unit.ObjType == 3)
            {
                obj.FullID = obj.FullID.Replace("/", ".D/");
                obj.FullID = obj.FullID + ".RG";
                obj.Kind = "RG";
            }//角色组
            return obj;
        }

        /// <summary>
        /// With an empty name, each unit is added as converted. Otherwise each unit entry is
        /// relabelled as that person inside the unit: ID becomes id2, Name becomes name, and name
        /// and id are appended as a new last segment. For example, unit 1/5 with id 42.S gives
        /// FullID 1.D/5.D/42.S, while Kind stays as CreateOrgObjectByOU set it.
        /// </summary>
        public static void CreateOrgObjectByOUList(OrgUnit[] units, List<OrgObject> list,String name="",String id="",String id2="")
        {
            for (int i = 0; i < units.Length; i++)
            {
                OrgObject obj = CreateOrgObjectByOU(units[i]);
                if (String.IsNullOrEmpty(name))
                {
                }
                else {
                    obj.ID = id2;
                    obj.Name = name;
                    obj.FullName = obj.FullName +"/" +name;
                    obj.FullID = obj.FullID + "/" + id;
                }
                list.Add(obj);
            }
        }

        public static List<OrgObject> OUToOrgObjectList2(OrgUnit[] units, String name = "", String id = "", String id2 = "")
        {
            List<OrgObject> result = new List<OrgObject>();
            CreateOrgObjectByOUList(units, result, name,id,id2);
            return result;
        }

        /// <summary>
        /// Returns true when either array is null or empty, meaning no restriction. Otherwise it is
        /// true once any key occurs as a substring of any range entry, so range 1.D/5.D and key 5.D
        /// match. Because matching is by substring, 5.D also matches inside 15.D.
        /// </summary>
        public static bool RangeContains(String[] range, params String[] keys)
        {
            if (range == null)
                return true;
            if (range.Length == 0)
                return true;
            if (keys == null)
                return true;
            if (keys.Length == 0)
                return true;
            bool result = false;
            for (int i = 0; i < keys.Length; i++)
            {
                for (int j = 0; j < range.Length; j++)
                {
                    // result is overwritten on every comparison; the breaks leave both loops at
                    // the first match, so a later miss cannot reset it.
                    result = range[j].IndexOf(keys[i]) >= 0;
                    if (result)
                        break;
                }
                if (result)
                    break;
            }
            return result;
        }
        /// <summary>
        /// Removes in place every entry whose FullID contains none of the range strings. The loop
        /// runs from the end, so each removal only shifts entries already checked. An empty range
        /// removes everything, unlike RangeContains, which treats an empty range as no restriction.
        /// </summary>
        public static void FilterByRange(List<OrgObject> orgs, String[] range)
        {
            for (int i = orgs.Count - 1; i >= 0; i--)
            {
                OrgObject org = orgs[i];
                bool result = false;
                for (int j = 0; j < range.Length; j++)
                {
                    result = org.FullID.IndexOf(range[j]) >= 0;
                    if (result)
                        break;
                }
                if (result)
                    continue;
                orgs.Remove(org);
            }
        }

        /// <summary>
        /// Builds one entry per unit OrgUtils reports for the signed-in user. OUToOrgObjectList2
        /// relabels each as the session user, so ID is the bare UserID, FullID ends with /UserID.S
        /// and FullName ends with /UserName.
        /// </summary>
        public List<OrgObject> GetCurrentUsers()
        {
            String name = DataContextManager.SessionContext.UserName;
            // The .S suffix tags the appended segment as a user, matching the tagging of the other
            // user converters.
            String id = DataContextManager.SessionContext.UserID+".S";
            String id2 = DataContextManager.SessionContext.UserID;
            OrgUnit[] units = OrgUtils.GetCurrentUserBelonesDept();
            return OUToOrgObjectList2(units,name,id,id2);
        }

        /// <summary>
        /// Same relabelling as GetCurrentUsers, but built from OrgUtils.GetCurrentUserPrimaryDept,
        /// so it has one entry per unit that call returns.
        /// </summary>
        public List<OrgObject> GetCurrentMainUsers()
        {
            String name = DataContextManager.SessionContext.UserName;
            String id = DataContextManager.SessionContext.UserID + ".S";
            String id2 = DataContextManager.SessionContext.UserID;
            OrgUnit[] units = OrgUtils.GetCurrentUserPrimaryDept();
            return OUToOrgObjectList2(units, name, id, id2);
        }
    }
        #endregion Methods
}
