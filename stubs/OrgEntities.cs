// Stand-in for the VALRELIO platform: the org entities, with the properties that VALRELIO.Workflow.Orgs reads or
// sets, plus the few links (parent, group, post type, place) that the in-memory organisation needs.
using System.Collections.Generic;

namespace VALRELIO.Org.Entities
{
    public enum DeptNodeType
    {
        Dept, Position
    }

    public class Dept
    {
        public long DeptId { get; set; }
        public long ParentDeptId { get; set; }
        public string Name { get; set; }
        public string FullDeptId { get; set; }
        public string FullDeptName { get; set; }
        public DeptNodeType NodeType { get; set; }
        public long PostTypeId { get; set; }
        public List<DeptLevelTypeRel> LevelTypeRel { get; } = new List<DeptLevelTypeRel>();
        public List<DeptBizTypeRel> BizTypeRel { get; } = new List<DeptBizTypeRel>();
    }

    public class DeptQuery
    {
        public long DeptId { get; set; }
        public string Name { get; set; }
        public string FullDeptId { get; set; }
        public string FullDeptName { get; set; }
        public DeptNodeType NodeType { get; set; }
    }

    public class User
    {
        public long UserId { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Email { get; set; }
        public string MobilePhone { get; set; }
        public Dept Dept { get; set; }
    }

    /// <summary>A person's place: main (RelType 0) in a department, part-time (RelType 1) on a position.</summary>
    public class QueryUser
    {
        public long UserId { get; set; }
        public string UserName { get; set; }
        public string UserCode { get; set; }
        public int RelType { get; set; }
        public long DeptId { get; set; }
        public string FullDeptId { get; set; }
        public string FullDeptName { get; set; }
    }

    public class PostType
    {
        public long Id { get; set; }
        public string Value { get; set; }
    }

    public class InChargeType
    {
        public long Id { get; set; }
        public string Value { get; set; }
    }

    public class DeptBizType
    {
        public long Id { get; set; }
        public string Value { get; set; }
    }

    public class DeptLevelType
    {
        public long Id { get; set; }
        public string Value { get; set; }
    }

    public class DeptBizTypeRel
    {
        public DeptBizType BizType { get; set; }
    }

    public class DeptLevelTypeRel
    {
        public DeptLevelType LevelType { get; set; }
    }

    public class Role
    {
        public long RoleId { get; set; }
        public long RoleGroupId { get; set; }
        public string Name { get; set; }
        public bool AuthValidOnly { get; set; }
    }

    public class RoleGroup
    {
        public long RoleGroupId { get; set; }
        public long ParentGroupId { get; set; }
        public string Name { get; set; }
    }

    public class RoleCacheUserQuery
    {
        public long UserId { get; set; }
        public string UserName { get; set; }
        public long DeptId { get; set; }
        public string FullDeptId { get; set; }
        public string FullDeptName { get; set; }
    }

    public class UserInChargeQuery
    {
        public long UserId { get; set; }
        public string UserName { get; set; }
        public string UserCode { get; set; }
        public string FullDeptId { get; set; }
        public string FullDeptName { get; set; }
    }

    /// <summary>ObjType: 0 department or position (SubType "0" / "1"), 1 person, 2 role, 3 role group.</summary>
    public class OrgUnit
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string FullId { get; set; }
        public string FullName { get; set; }
        public int ObjType { get; set; }
        public string SubType { get; set; }
    }

    public class CommonOrgObject
    {
        public long id;
        public string name;
        public string code;
        public string fullid;
        public string fullname;
        public int objtype;
    }
}

namespace VALRELIO.Auth.Biz.Fn.Entities
{
    /// <summary>type: 4 folder, 8 item.</summary>
    public class FuncQueryItem
    {
        public int type { get; set; }
        public string FullCode { get; set; }
        public string name { get; set; }
        public string ParentCode { get; set; } = "";
    }
}
