using System.Collections.Generic;

namespace VALRELIO.Workflow.Orgs
{
    public interface IOrgService
    {
        /// <summary>
        /// Get kind of org tree
        /// </summary>
        /// <returns></returns>
        List<OrgObject> GetTreeKinds();
        
        /// <summary>
        /// Get children by ID
        /// </summary>
        /// <param name="id"></param>
        /// <param name="treeKind"></param>
        /// <returns></returns>
        List<OrgObject> GetChildren(string id, string treeKind);

        /// <summary>
        /// Query
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="treeKind"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        List<OrgObject> Query(string filter, string treeKind,params string[] range);

        /// <summary>
        /// 通过编号查询_适用于所有组织树类型
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="treeKind"></param>
        /// <returns></returns>
        List<OrgObject> GetOrgObjectByID(string obj, string treeKind);

        /// <summary>
        /// 按归属组织查询_适用于所有组织树类型
        /// </summary>
        /// <param name="inOrg"></param>
        /// <param name="owners"></param>
        /// <param name="treeKind"></param>
        /// <returns></returns>
        List<OrgObject> GetOrgUnitByOwner(string inOrg, string owners, string treeKind);

        /// <summary>
        /// 根据关系取组织_适用于所有组织树类型
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="relation"></param>
        /// <param name="treeKind"></param>
        /// <returns></returns>
        List<OrgObject> GetRelationOrgObject(string obj, string relation, string treeKind);

        /// <summary>
        /// 获取组织
        /// </summary>
        /// <param name="org"></param>
        List<OrgObject> GetOrgByID(string org);

        /// <summary>
        /// 获取组织
        /// </summary>
        /// <param name="org"></param>
        /// <param name="value"></param>
        /// <param name="valueKind"></param>
        /// <returns></returns>
        List<OrgObject> GetOrgParent(string org, string value, string valueKind);

        /// <summary>
        /// 获取组织属性
        /// </summary>
        /// <param name="id"></param>
        /// <param name="prop"></param>
        /// <returns></returns>
        string GetOrgProperty(string id, string prop);

        /// <summary>
        /// 获取组织的关系
        /// </summary>
        /// <param name="org"></param>
        /// <param name="relation"></param>
        /// <returns></returns>
        List<OrgObject> GetOrgRelationOrgUnit(string org, string relation);

        /// <summary>
        /// 获取部门的领导，适合于本人员所属的部门根据部门所有的部门领导
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        List<OrgObject> GetLeaderDeptList(string id);

        /// <summary>
        /// 获取人员
        /// </summary>
        /// <param name="person"></param>
        /// <param name="main"></param>
        /// <returns></returns>
        List<OrgObject> GetPersonByID(string person,bool main);

        /// <summary>
        /// 查询组织单元中的人员
        /// </summary>
        /// <param name="org"></param>
        /// <param name="person"></param>
        /// <returns></returns>
        List<OrgObject> GetPersonInOrg(string org,string person);

        /// <summary>
        /// 获取组织的用户
        /// </summary>
        /// <param name="org"></param>
        /// <param name="include"></param>
        /// <returns></returns>
        List<OrgObject> GetPersonByOrg(string org,bool include);

        /// <summary>
        /// 获取用户的归属部门
        /// </summary>
        /// <param name="person"></param>
        /// <returns></returns>
        List<OrgObject> GetPersonOwnerOrg(string person);

        /// <summary>
        /// 获取用邮件组
        /// </summary>
        /// <param name="person"></param>
        /// <returns></returns>
        List<OrgObject> GetPersonOwnerGruop(string person);

        /// <summary>
        /// 获取用户的关系
        /// </summary>
        /// <param name="person"></param>
        /// <param name="relation"></param>
        /// <returns></returns>
        List<OrgObject> GetPersonRelationOrgUnit(string person, string relation);

        /// <summary>
        /// 获取当前用户
        /// </summary>
        /// <returns></returns>
        List<OrgObject> GetCurrentUsers();

        /// <summary>
        /// 获取当前主用户
        /// </summary>
        /// <returns></returns>
        List<OrgObject> GetCurrentMainUsers();
    }
}
