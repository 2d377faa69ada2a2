/*
 * Looks up a property or field by name, ignoring case, across the public, non-public, static and
 * instance members of the object's runtime type. GetPropertyOrField tries properties first, falls
 * back to fields, and returns null when neither matches.
 */
using System.Reflection;
using System.Linq;

namespace GameLibrary
{
    public static class ReflectionExtensions
    {
        public static PropertyInfo GetProperty(object dataContext, string propertyName)
        {
            // When several names differ only in case, whichever one reflection lists first wins.
            // Static members of base types are left out because FlattenHierarchy is not set.
            return dataContext.GetType().GetProperties(BindingFlags.Static
                | BindingFlags.Public
                | BindingFlags.NonPublic
                | BindingFlags.Instance)
                    .FirstOrDefault(propertyInfo => propertyInfo.Name
                        .Equals(propertyName,
                            System.StringComparison.OrdinalIgnoreCase));
        }

        public static FieldInfo GetField(object dataContext, string fieldName)
        {
            return dataContext.GetType().GetFields(BindingFlags.Static
                | BindingFlags.Public
                | BindingFlags.NonPublic
                | BindingFlags.Instance)
                    .FirstOrDefault(fieldInfo => fieldInfo.Name
                        .Equals(fieldName,
                            System.StringComparison.OrdinalIgnoreCase));
        }


        public static MemberInfo GetPropertyOrField(this object dataContext, string memberName)
        {
            MemberInfo member = GetProperty(dataContext, memberName);
            if (member == null)
                member = GetField(dataContext, memberName);
            return member;
        }
    }
}
