/*
 * Reports whether givenType, any interface it implements, or any class in its base chain is a
 * constructed form of the open generic genericType, for example List<int> against IEnumerable<>;
 * the recursion stops at a type with no base.
 */
namespace QuareRix.StalcraftClan;

public static class TypeExtensions
{ 
    public static bool IsAssignableToGenericType(this Type genericType, Type givenType)
    {
        foreach (Type interfaceType in givenType.GetInterfaces())
        {
            if (interfaceType.IsGenericType && interfaceType.GetGenericTypeDefinition() == genericType)
                return true;
        }

        if (givenType.IsGenericType && givenType.GetGenericTypeDefinition() == genericType)
            return true;

        Type? baseType = givenType.BaseType;
        if (baseType == null)
            return false;

        return IsAssignableToGenericType(genericType, baseType);
    }
}
