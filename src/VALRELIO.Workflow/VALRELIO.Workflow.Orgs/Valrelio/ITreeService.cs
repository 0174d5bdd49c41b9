using System.Collections.Generic;

namespace VALRELIO.Workflow.Orgs.Valrelio
{
    public interface ITreeService
    {
        List<OrgObject> GetChildren(string id,bool include = false, params string[] parameters);

        List<OrgObject> Query(string filter, params string[] range);

        /// <summary>
        /// 通过编号查询，查询关系，返回值为指定的关系的对象
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="relation"></param>
        /// <returns></returns>
        List<OrgObject> GetRelationOrgObject(string ids, string relation);

        /// <summary>
        /// 选单元查询，查询关属性归属，返回设置的属性的OrgObject对象
        /// </summary>
        /// <param name="inOrg"></param>
        /// <param name="owners"></param>
        /// <returns></returns>
        List<OrgObject> GetOrgUnitByOwner(string inOrg, string owners);

        /// <summary>
        /// 通过编号查询
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        List<OrgObject> GetOrgObjectByID(string id);

        /// <summary>
        /// 按人员归属关系查询
        /// </summary>
        /// <param name="person"></param>
        /// <returns></returns>
        List<OrgObject> GetPersonOwner(string person);

        /// <summary>
        /// 树类型
        /// </summary>
        OrgObject Kind { get; set; }
    }
}
