using System;
using System.Linq;
using System.Reflection;

namespace Common.Infrastructure.Helpers
{
    /// <summary>
    /// Reads a custom attribute from members or from an enum value; null when there is none.
    /// </summary>
    public static class AttributeHelper
    {
        public static T GetAttribute<T>(MemberInfo[] memberInfos) where T : Attribute
        {
            return memberInfos?.Select(memberInfo => memberInfo.GetCustomAttribute<T>(false)).FirstOrDefault(attribute => attribute != null);
        }

        public static T GetAttribute<T>(Enum value) where T : Attribute
        {
            return GetAttribute<T>(value.GetType().GetMember(value.ToString()));
        }
    }
}
