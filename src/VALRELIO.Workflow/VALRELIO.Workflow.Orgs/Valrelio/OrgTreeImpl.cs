/*
 * Exposes the department-and-person tree as an ITreeService backed by IDeptService,
 * IUserRelService and IUserService. GetChildren browses top-level departments, or one department's
 * sub-departments and members. Query searches departments and users by text when the range allows
 * them. The ID, person and leader lookups turn a single id into a one-department or leader list.
 * Incoming ids are reduced with StringUtils.GetFileNameOnly and then parsed as long, so a
 * non-numeric result throws FormatException. GetOrgUnitByOwner throws NotSupportedException.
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
    public class OrgTreeImpl : ITreeService
    {
        private OrgObject _kind = new OrgObject();


        public OrgTreeImpl()
        {
            _kind.ID = "org";
            _kind.Name = "组织";
            _kind.FullID = "org";
            _kind.FullName = "组织";
            _kind.Kind = "org";
        }

        #region ITreeService 成员

        /// <summary>
        /// An empty or null id returns departments at node level 0. Otherwise child departments
        /// come first, then the department's users, both appended to the same list.
        /// </summary>
        public List<OrgObject> GetChildren(string id, bool include = false, params string[] parameters)
        {
            List<OrgObject> list = new List<OrgObject>();
            IDeptService iDeptService;
            Dept[] depts;
            if (string.IsNullOrEmpty(id))
            {
                iDeptService = ServiceFactory.GetService<IDeptService>();
                depts = iDeptService.GetDeptsByNodeLevel(0, true, null);
                OrgServiceImpl.DeptsToOrgObjectList(depts, list); 
            }
            else
            {
                string ids = StringUtils.GetFileNameOnly(id);
                iDeptService = ServiceFactory.GetService<IDeptService>();
                depts = iDeptService.GetChildDepts(long.Parse(ids), true, true, false);
                OrgServiceImpl.DeptsToOrgObjectList(depts, list);
                IUserRelService iService = ServiceFactory.GetService<IUserRelService>();
                QueryUser[] users = iService.GetUserRelsByDeptId(long.Parse(ids));
                OrgServiceImpl.QUsersToOrgObjectList(users, list);
            }
            return list;
        }

        private List<OrgObject> DoQuery(string filter, params string[] range)
        {
            List<OrgObject> list = new List<OrgObject>();
            IDeptService iDeptService = ServiceFactory.GetService<IDeptService>();
            // Departments matching filter are added before users. FilterByRange then trims the
            // combined list in place when range has entries; a null or empty range skips it.
            DeptQuery[] depts = iDeptService.GetAllDeptsByStr("", filter, true);
            OrgServiceImpl.QueryDeptsToOrgObjectList(depts,list);

            IUserRelService iService = ServiceFactory.GetService<IUserRelService>();
            QueryUser[] users = iService.GetQueryUsersByStr(filter,false);
            OrgServiceImpl.QUsersToOrgObjectList(users, list);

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
            // Searches only when OrgServiceImpl.RangeContains reports one of ".D", ".P" or ".S" in
            // range. Otherwise it returns an empty list without calling any service.
            if (OrgServiceImpl.RangeContains(range, ".D", ".P", ".S"))
                return DoQuery(filter, range);
            else
                return new List<OrgObject>();
        }

        public List<OrgObject> GetRelationOrgObject(string ids, string relation)
        {
            // relation is compared case-insensitively, so "Leader" also works. Any other value
            // raises VALRELIOOrgException with UNKNOW_RELATION_KIND, and a null relation throws on
            // ToLower.
            if (relation.ToLower().Equals("leader"))
            {
                IUserRelService iService = ServiceFactory.GetService<IUserRelService>();
                string fileNameOnly = StringUtils.GetFileNameOnly(ids);
                QueryUser[] users = iService.GetDeptLeadersByDeptId(long.Parse(fileNameOnly));
                return OrgServiceImpl.QUsersToOrgObjectList2(users);
            }
            else
                throw new VALRELIOOrgException(OrgErrorCode.UNKNOW_RELATION_KIND,
                               ids, relation);
        }

        public List<OrgObject> GetOrgUnitByOwner(string inOrg, string owners)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the department named by id through DeptsToOrgObjectList3.
        /// </summary>
        public List<OrgObject> GetOrgObjectByID(string id)
        {
            IDeptService iDeptService = ServiceFactory.GetService<IDeptService>();
            string fileNameOnly = StringUtils.GetFileNameOnly(id);
            Dept dept = iDeptService.GetEntity(long.Parse(fileNameOnly));
            return OrgServiceImpl.DeptsToOrgObjectList3(dept);
        }

        /// <summary>
        /// person is taken as a user id. The result is that user's own department, converted the
        /// same way as in GetOrgObjectByID.
        /// </summary>
        public List<OrgObject> GetPersonOwner(string person)
        {
            string fileNameOnly = StringUtils.GetFileNameOnly(person);
            IUserService iUserService = ServiceFactory.GetService<IUserService>();
            User user = iUserService.GetEntity(long.Parse(fileNameOnly));
            return OrgServiceImpl.DeptsToOrgObjectList3(user.Dept);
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

        #endregion


    }
}
