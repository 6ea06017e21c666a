using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 标注属性
/// </summary>
class RemarkAttribute : Attribute
{
    /// <summary>
    /// Display label for an enum member, such as the language names shown in a picker.
    /// </summary>
    public string Remark;

    public RemarkAttribute(string Remark)
    {
        this.Remark = Remark;
    }
}

/// <summary>
/// 枚举扩展方法
/// </summary>
static class EnumExtension
{
    /// <summary>
    /// 获取枚举值的标注
    /// </summary>
    public static string GetRemark(this Enum value)
    {
        // Looks up the field by the value's name, so a value with no named member finds no field
        // and yields an empty string.
        FieldInfo fieldInfo = value.GetType().GetField(value.ToString());
        if (fieldInfo == null)
        {
            return string.Empty;
        }

        RemarkAttribute remark = fieldInfo.GetCustomAttribute<RemarkAttribute>();
        // A member without a RemarkAttribute also yields an empty string.
        return remark == null ? string.Empty : remark.Remark;
    }
}
