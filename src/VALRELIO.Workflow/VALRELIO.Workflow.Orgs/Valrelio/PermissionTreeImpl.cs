/*
 * Exposes function permissions as an ITreeService through IAuthAPIService. GetChildren browses the
 * function module tree. GetOrgUnitByOwner lists the org units permitted for an owners value,
 * optionally narrowed to one department. Query always returns an empty list, and the ID, person
 * and relation lookups throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALRELIO.Org.Services;
using VALRELIO.Org.Entities;
using VALRELIO.Auth.Biz.Fn.Services;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Auth.Biz.Fn.Entities;
using VALRELIO.Workflow.Common;

namespace VALRELIO.Workflow.Orgs.Valrelio
{
    public class PermissionTreeImpl:ITreeService
    {
        private OrgObject _kind = new OrgObject();

        public PermissionTreeImpl()
        {
            _kind.ID = "pms";
            _kind.Name = "权限";
            _kind.FullID = "pms";
            _kind.FullName = "权限";
            _kind.Kind = "pms"; 
        }
        #region ITreeService 成员
        //获取可见授权范围
        public List<OrgObject> GetOrgUnitByOwner(string inOrg, string owners)
        {
            IAuthAPIService iAuthService = ServiceFactory.GetService<IAuthAPIService>();
            OrgUnit[] orgs = iAuthService.GetFnPermittedOrgUnits(owners);
            // With no inOrg, every permitted unit is returned unfiltered.
            if (string.IsNullOrEmpty(inOrg))
            {
                return OrgServiceImpl.OUToOrgObjectList2(orgs);
            }
            else
            {
                //需要根据层级关系做一次过滤
                string ids = StringUtils.GetFileNameOnly(inOrg);
                var list = OrgServiceImpl.OUToOrgObjectList2(orgs);
                // Iterates backwards so removals do not skip items. Entries of kind None, Role or
                // RoleGroup always stay; others stay only when a '/'-separated segment of FullID
                // equals ids + ".D". E.g. with ids "12", FullID "1.D/12.D/7.S" is kept and
                // "1.D/13.D" is dropped.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    var item = list[i];
                    if (item.ObjectKind == OrgObjectKind.None)
                        continue;
                    if (item.ObjectKind != OrgObjectKind.Role && 
                        item.ObjectKind != OrgObjectKind.RoleGroup &&
                        !item.FullID.Split('/').Contains(ids + ".D"))
                        list.Remove(item);

                }
                return list; 
            }
        }

        public List<OrgObject> GetChildren(string id, bool include = false,
            params string[] parameters)
        {

            FuncQueryItem[] funcList = null;
            IAuthAPIService iAuthService = ServiceFactory.GetService<IAuthAPIService>();
            // A null or empty id asks for the whole module tree. Otherwise id is sent as FullCode
            // in a query item of type 8.
            if (string.IsNullOrEmpty(id))
                funcList = iAuthService.GetFnModuleTree(null);
            else
            {
                FuncQueryItem queryItem = new FuncQueryItem();
                queryItem.type = 8;
                queryItem.FullCode = id;
                funcList = iAuthService.GetFnModuleTree(queryItem);
            }
            return OrgServiceImpl.FuncQueryToOrgObjectList2(funcList);

        }


        /// <summary>
        /// Returns a new empty list for any filter and range, so searching this tree never finds
        /// anything.
        /// </summary>
        public List<OrgObject> Query(string filter, params string[] range)
        {
            List<OrgObject> list = new List<OrgObject>();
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


        public List<OrgObject> GetOrgObjectByID(string id)
        {
            throw new NotSupportedException();
        }

        public List<OrgObject> GetPersonOwner(string person)
        {
            throw new NotSupportedException();
        }

        public List<OrgObject> GetRelationOrgObject(string ids, string relation)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
