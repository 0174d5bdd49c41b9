/*
 * Exposes post types, and the posts under them, as an ITreeService backed by IOrgObjectService.
 * GetChildren and Query list post types, Query only when the range asks for ".PG".
 * GetOrgUnitByOwner turns an owners post type id into the matching posts, across all departments
 * or within one. GetOrgObjectByID fetches a single post type. Ids are cut down with
 * StringUtils.GetFileNameOnly and parsed with long.Parse, which throws on non-numeric text.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Org.Services;
using VALRELIO.Org.Entities;
using VALRELIO.Workflow.Common;
using VALRELIO.Runtime.Biz.Service;

namespace VALRELIO.Workflow.Orgs.Valrelio
{
    public class PositionTreeImpl : ITreeService
    {
        /// <summary>
        /// Descriptor for Kind; its Kind "pos" maps to OrgObjectKind.Pos.
        /// </summary>
        private OrgObject _kind = new OrgObject();
        public PositionTreeImpl()
        {
            _kind.ID = "pos";
            _kind.Name = "岗位";
            _kind.FullID = "pos";
            _kind.FullName = "岗位";
            _kind.Kind = "pos";
        }
        #region ITreeService 成员

        /// <summary>
        /// id is not read: every call returns all post types, fetched with an empty filter.
        /// </summary>
        public List<OrgObject> GetChildren(string id, bool include = false, params string[] parameters)
        {
            List<OrgObject> list = new List<OrgObject>();
            IOrgObjectService iOrgObjectService = ServiceFactory.GetService<IOrgObjectService>();
            PostType[] posts = iOrgObjectService.GetPostTypelist("");
            OrgServiceImpl.PostTypesToOrgObjectList(posts, list);
            return list;
        }

        public List<OrgObject> DoQuery(string filter, params string[] range)
        {
            List<OrgObject> list = new List<OrgObject>();
            IOrgObjectService iOrgObjectService = ServiceFactory.GetService<IOrgObjectService>();
            PostType[] posts = iOrgObjectService.GetPostTypelist(filter);
            OrgServiceImpl.PostTypesToOrgObjectList(posts, list);

            // A null or empty range returns the unfiltered list; otherwise FilterByRange removes
            // entries in place.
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
            // Runs DoQuery only when RangeContains finds ".PG" in range; otherwise returns an
            // empty list.
            if (OrgServiceImpl.RangeContains(range, ".PG"))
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
            List<OrgObject> list = new List<OrgObject>();
            string posId = StringUtils.GetFileNameOnly(owners);
            long postTypeId = long.Parse(posId);
            // Without inOrg, -1 is passed where the department id goes; with inOrg, its numeric
            // part is the department. Both calls pass true and convert the posts with
            // QueryDeptsToOrgObjectList.
            if (string.IsNullOrEmpty(inOrg))
            {
                IOrgObjectService iOrgObjectService = ServiceFactory.GetService<IOrgObjectService>();
                DeptQuery[] posts = iOrgObjectService.GetPostsByDeptIdAndPostTypeId(-1, postTypeId, true);
                OrgServiceImpl.QueryDeptsToOrgObjectList(posts, list);
            }
            else
            {
                IOrgObjectService iOrgObjectService = ServiceFactory.GetService<IOrgObjectService>();
                string deptId = StringUtils.GetFileNameOnly(inOrg);
                long dId = long.Parse(deptId);
                DeptQuery[] posts = iOrgObjectService.GetPostsByDeptIdAndPostTypeId(dId, postTypeId, true);
                OrgServiceImpl.QueryDeptsToOrgObjectList(posts, list);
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
        /// id is reduced and parsed as a post type id, and the single result is appended through
        /// PostTypesToOrgObjectList2.
        /// </summary>
        public List<OrgObject> GetOrgObjectByID(string id)
        {
            string posId = StringUtils.GetFileNameOnly(id);
            long postTypeId = long.Parse(posId);
            IOrgObjectService iOrgObjectService = ServiceFactory.GetService<IOrgObjectService>();
            PostType post = iOrgObjectService.GetPostById(postTypeId);
            List<OrgObject> list = new List<OrgObject>();
            OrgServiceImpl.PostTypesToOrgObjectList2(list, post);
            return list;
        }

        public List<OrgObject> GetPersonOwner(string person)
        {
            return null;
        }

        #endregion
    }
}
