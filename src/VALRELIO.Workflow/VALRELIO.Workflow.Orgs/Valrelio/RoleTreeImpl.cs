/*
 * Exposes role groups and roles as an ITreeService. GetChildren browses from the root groups down
 * through child groups and their roles. Query searches both by text when the range asks for ".R"
 * or ".RG". GetOrgUnitByOwner lists the cached users of a role or role group, optionally limited
 * to one department. Whether an id names a group is decided from StringUtils.GetFileSuffix, where
 * "rg" in any case means group. GetOrgUnitByOwner and GetOrgObjectByID treat no suffix as a role,
 * while GetChildren treats it as a group. Numeric parts come from GetFileNameOnly and long.Parse,
 * which throws on non-numeric text.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Org.Services;
using VALRELIO.Org.Entities;
using VALRELIO.Workflow.Common;
using VALRELIO.Runtime.Biz.Service;

using VALRELIO.Runtime.Common;

namespace VALRELIO.Workflow.Orgs.Valrelio
{
    public class RoleTreeImpl : ITreeService
    {
        /// <summary>
        /// Descriptor for Kind; its Kind "role" maps to OrgObjectKind.Role.
        /// </summary>
        private OrgObject _kind = new OrgObject();

        public RoleTreeImpl()
        {
            _kind.ID = "role";
            _kind.Name = "角色";
            _kind.FullID = "role";
            _kind.FullName = "角色";
            _kind.Kind = "role";
        }

        #region ITreeService 成员

        public List<OrgObject> GetChildren(string id, bool include = false, params string[] parameters)
        {
            List<OrgObject> list = new List<OrgObject>();
            IRoleGroupService iRoleGroupService;
            RoleGroup[] groups;
            // A null or empty id lists the root groups only.
            if (string.IsNullOrEmpty(id))
            {
                iRoleGroupService = ServiceFactory.GetService<IRoleGroupService>();
                groups = iRoleGroupService.GetRoleRootGroups(null);
                OrgServiceImpl.RoleGroupsToOrgObjectList(groups, list);
            }
            else
            {
                string fileNameOnly = StringUtils.GetFileNameOnly(id);
                string part = StringUtils.GetFileSuffix(id);
                // No suffix or "rg" expands the node, adding child groups before the roles
                // directly under that group. Any other suffix returns an empty list.
                if (string.IsNullOrEmpty(part) || part.ToLower().Equals("rg"))
                {
                    iRoleGroupService = ServiceFactory.GetService<IRoleGroupService>();
                    groups = iRoleGroupService.GetChildGroups(null, long.Parse(fileNameOnly));
                    OrgServiceImpl.RoleGroupsToOrgObjectList(groups, list);

                    IRoleService iRoleService = ServiceFactory.GetService<IRoleService>();
                    Role[] roles = iRoleService.GetChildRoles(long.Parse(fileNameOnly));
                    OrgServiceImpl.RolesToOrgObjectList(roles, list);
                }
            }
            return list;
        }

        public List<OrgObject> DoQuery(string filter, params string[] range)
        {
            List<OrgObject> list = new List<OrgObject>();

            IRoleGroupService iRoleGroupService = ServiceFactory.GetService<IRoleGroupService>();
            // Groups matching filter come first, then roles matching it. FilterByRange trims the
            // combined list in place when range has entries.
            RoleGroup[] groups = iRoleGroupService.GetRoleGroups(filter);

            OrgServiceImpl.RoleGroupsToOrgObjectList(groups, list);

            IRoleService iRoleService = ServiceFactory.GetService<IRoleService>();
            Role[] roles = iRoleService.GetRolesByStr(filter);

            OrgServiceImpl.RolesToOrgObjectList(roles, list);

            if (range == null)
                return list;
            else if (range.Length == 0)
                return list;
            else
            {
                OrgServiceImpl.FilterByRange(list, range);
                return list;
            }            
        }

        public List<OrgObject> Query(string filter, params string[] range)
        {
            // Searches only when RangeContains finds ".R" or ".RG" in range; otherwise returns an
            // empty list.
            if (OrgServiceImpl.RangeContains(range,".R",".RG"))
                return DoQuery(filter, range);
            else
                return new List<OrgObject>();
        }

        public List<OrgObject> GetRelationOrgObject(string ids, string relation)
        {
            throw new NotSupportedException();
        }

        public List<OrgObject> GetOrgUnitByOwner(string inOrg, string owners)
        {
            string sGroup = StringUtils.GetFileSuffix(owners);
            string fileNameOnly = StringUtils.GetFileNameOnly(owners);
            long ownerId = long.Parse(fileNameOnly);
            bool isRoleGroup;
            // An empty suffix means a role; otherwise only "rg", compared case-insensitively,
            // selects a role group.
            if (string.IsNullOrEmpty(sGroup))
                isRoleGroup = false;
            else
                isRoleGroup = sGroup.ToLower().Equals("rg");
            IRoleCacheUserService iCacheService = ServiceFactory.GetService<IRoleCacheUserService>();

            // With no inOrg, all cached users of the role or group are returned. With inOrg, the
            // lookup is narrowed to that department's numeric id, passing true.
            if (string.IsNullOrEmpty(inOrg))
            {
                RoleCacheUserQuery[] users = null;
                if (isRoleGroup)
                    users = iCacheService.GetCacheUserQueryByRoleGroupId(ownerId);
                else
                    users = iCacheService.GetCacheUserQueryByRoleId(ownerId);

                return OrgServiceImpl.RoleCacheUsersToOrgObjectList2(users);
            }
            else
            {
                string deptIds = StringUtils.GetFileNameOnly(inOrg);
                //先只指出部门的子集
                RoleCacheUserQuery[] users = null;
                if (isRoleGroup)
                    users = iCacheService.GetCacherUserByRoleGroupIdAndDeptId(ownerId, long.Parse(deptIds), true);
                else
                    users = iCacheService.GetCacherUserByRoleIdAndDeptId(ownerId, long.Parse(deptIds), true);
                return OrgServiceImpl.RoleCacheUsersToOrgObjectList2(users);   
            }
        }

        public OrgObject Kind
        {
            get
            {
                return _kind;
            }
            set
            {
                _kind = value;
            }
        }

        /// <summary>
        /// Reduces id with GetFileNameOnly, parses it and fetches the role; a non-numeric result
        /// throws before any lookup.
        /// </summary>
        private Role DoGetRole(string id)
        {
            IRoleService iRoleService = ServiceFactory.GetService<IRoleService>();
            string fileNameOnly = StringUtils.GetFileNameOnly(id);
            long roleId = long.Parse(fileNameOnly);
            Role role = iRoleService.GetEntity(roleId);
            return role;
        }

        /// <summary>
        /// Returns an empty list, not null, when the role service yields no role.
        /// </summary>
        private List<OrgObject> DoGetRoleList(string id)
        {
            List<OrgObject> list = new List<OrgObject>();
            Role role = DoGetRole(id);
            if (role == null)
                return list;
            OrgServiceImpl.RolesToOrgObjectList2(list, role);
            return list;
        }

        private RoleGroup DoGetRoleGroup(string id)
        {
            IRoleGroupService iRoleGroupService = ServiceFactory.GetService<IRoleGroupService>();
            string fileNameOnly = StringUtils.GetFileNameOnly(id);
            long groupId = long.Parse(fileNameOnly);
            RoleGroup group = iRoleGroupService.GetEntity(groupId);
            return group;
        }

        /// <summary>
        /// Same rule for role groups: a null group gives an empty list.
        /// </summary>
        private List<OrgObject> DoGetRoleGroupList(string id)
        {
            List<OrgObject> list = new List<OrgObject>();
            RoleGroup group = DoGetRoleGroup(id);
            if (group == null)
                return list;
            OrgServiceImpl.RoleGroupsToOrgObjectList2(list, group);
            return list;
        }

        /// <summary>
        /// A "rg" suffix in any case selects the role-group lookup; no suffix or any other suffix
        /// selects the role lookup.
        /// </summary>
        public List<OrgObject> GetOrgObjectByID(string id)
        {
            string part = StringUtils.GetFileSuffix(id);
            string fileNameOnly = StringUtils.GetFileNameOnly(id);

            if (string.IsNullOrEmpty(part))
                return DoGetRoleList(fileNameOnly);
            else if (part.ToLower().Equals("rg"))
                return DoGetRoleGroupList(fileNameOnly);
            else
                return DoGetRoleList(fileNameOnly);
        }

        public List<OrgObject> GetPersonOwner(string person)
        {
            return null;
        }

        #endregion
    }
}
