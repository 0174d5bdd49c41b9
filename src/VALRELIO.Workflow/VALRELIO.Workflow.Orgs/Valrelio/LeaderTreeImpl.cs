/*
 * Exposes the leader category of the org picker as an ITreeService. Browsing returns a fixed "LD"
 * entry followed by every in-charge type from IOrgAPIService, and Query filters that same list in
 * memory. GetOrgUnitByOwner resolves the people for a department and an owner value: either the
 * department's leaders, or the users in charge by a given type. When a department yields nobody,
 * it falls back through successive values from StringUtils.GetFileDir. GetRelationOrgObject throws
 * and GetPersonOwner returns null.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Org.Services;
using VALRELIO.Org.Entities;
using VALRELIO.Workflow.Common;
using VALRELIO.Runtime.Biz.Service;

namespace VALRELIO.Workflow.Orgs.Valrelio
{
    public class LeaderTreeImpl : ITreeService
    {
        /// <summary>
        /// Descriptor returned by Kind; its Kind "ld" maps to OrgObjectKind.None.
        /// </summary>
        private OrgObject _kind = new OrgObject();

        public LeaderTreeImpl()
        {
            _kind.ID = "ld";
            _kind.Name = "领导";
            _kind.FullID = "ld";
            _kind.FullName = "领导";
            _kind.Kind = "ld";
        }

        #region ITreeService 成员
        /// <summary>
        /// Builds the fixed entry whose ID "LD" is also one of the two owners values that
        /// DoGetOrgUnitByOwner treats as department leaders.
        /// </summary>
        private OrgObject DoGetLeader()
        {
            OrgObject item = new OrgObject();
            item.ID = "LD";
            item.Name = "负责人";
            item.FullID = "LD";
            item.FullName = "负责人";
            item.Kind = "LD";
            return item;
        }

        /// <summary>
        /// id, include and parameters are not read. Every call hits IOrgAPIService again and
        /// returns the leader entry first.
        /// </summary>
        public List<OrgObject> GetChildren(string id, bool include = false, params string[] parameters)
        {
            List<OrgObject> list = new List<OrgObject>();
            list.Add(DoGetLeader());

            IOrgAPIService iOrgAPIService = ServiceFactory.GetService<IOrgAPIService>();
            InChargeType[] types = iOrgAPIService.GetInChargeTypes();

            OrgServiceImpl.ChargeTypesToOrgObjectList(types, list);

            return list;
        }

        /// <summary>
        /// Walks backwards so that removing an item does not shift the entries still to be checked.
        /// A match is a substring of FullID or FullName. An empty filter matches everything because
        /// IndexOf("") is 0, and a null filter makes IndexOf throw.
        /// </summary>
        public List<OrgObject> Query(string filter, params string[] range)
        {
            List<OrgObject> list = GetChildren("");
            for (int i = list.Count - 1; i >= 0; i--)
            {
                OrgObject item = list[i];
                if (item.FullID.IndexOf(filter) >= 0 || item.FullName.IndexOf(filter) >= 0)
                    continue;
                else
                    list.Remove(item);
            }
            return list;
        }

        public List<OrgObject> GetRelationOrgObject(string ids, string relation)
        {
            throw new NotSupportedException();
        }
        private List<OrgObject> DoGetOrgUnitByOwner(string inOrg, string owners)
        {
            string deptId = StringUtils.GetFileNameOnly(inOrg);
            // The comparison is case-sensitive: only "leader" and "LD" take this branch. Any other
            // owners value must parse as a long in-charge type id, or long.Parse throws.
            if (owners.Equals("leader") || owners.Equals("LD"))
            {
                //1先取部门领导
                IUserRelService iUserRelService = ServiceFactory.GetService<IUserRelService>();
                QueryUser[] users = iUserRelService.GetDeptLeadersByDeptId(long.Parse(deptId));
                return OrgServiceImpl.QUsersToOrgObjectList2(users);
            }
            else
            {
                IOrgAPIService iOrgAPIService = ServiceFactory.GetService<IOrgAPIService>();
                UserInChargeQuery[] queries = iOrgAPIService.GetUserChargeListByDeptId(long.Parse(deptId), long.Parse(owners));
                //需要变换一下部门ID
                IUserService iUserService = ServiceFactory.GetService<IUserService>();
                // Each charge record gets FullDeptId and FullDeptName replaced with those of the
                // user's own department, one IUserService lookup per record.
                for (int i = 0; i < queries.Length; i++)
                {
                    User user = iUserService.GetEntity(queries[i].UserId);
                    queries[i].FullDeptId = user.Dept.FullDeptId;
                    queries[i].FullDeptName = user.Dept.FullDeptName;
                }
                return OrgServiceImpl.ChargeUsersToOrgObjectList2(queries);
            }
        }
        /// <summary>
        /// If inOrg gives no result, keeps passing the last value through GetFileDir and retrying.
        /// This stops when a call returns entries or GetFileDir yields null or an empty string; the
        /// last list, possibly empty, is returned.
        /// </summary>
        public List<OrgObject> GetOrgUnitByOwner(string inOrg, string owners)
        {
            List<OrgObject> list = DoGetOrgUnitByOwner(inOrg, owners);
            if (list.Count == 0)
            {
                string tempExtractDeptIds = StringUtils.GetFileDir(inOrg);
                while (tempExtractDeptIds != null && !tempExtractDeptIds.Equals(""))
                {

                    list = DoGetOrgUnitByOwner(tempExtractDeptIds, owners);
                    if (list.Count > 0) break;
                    else
                        tempExtractDeptIds = StringUtils.GetFileDir(tempExtractDeptIds);
                }
            }
            return list;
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
        /// Parses id whole with long.Parse, without GetFileNameOnly, and returns the matching role
        /// via OrgServiceImpl.RolesToOrgObjectList2.
        /// </summary>
        public List<OrgObject> GetOrgObjectByID(string id)
        {
            IRoleService iRoleService = ServiceFactory.GetService<IRoleService>();
            long roleId = long.Parse(id);
            Role role = iRoleService.GetEntity(roleId);
            List<OrgObject> list = new List<OrgObject>();
            OrgServiceImpl.RolesToOrgObjectList2(list, role);
            return list;
        }

        public List<OrgObject> GetPersonOwner(string person)
        {
            return null;
        }

        #endregion
    }
}
