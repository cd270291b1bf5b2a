using System;
using System.Linq;

using LORDATRA.NetExtension.Extensions;

namespace LORDATRA.NetExtension.Helpers;

public static class TypeHelper
{
    /// <summary>
    /// Searches only assemblies already loaded in the current AppDomain. Only the text before the
    /// first comma (full type name) and after it (assembly simple name) is used. For example,
    /// "My.Ns.Foo, My.Asm, Culture=neutral" looks for "My.Ns.Foo" in loaded assemblies named
    /// "My.Asm".
    /// </summary>
    public static Type GetTypeIfLoaded(string typeName)
    {
        string[] parts = typeName.Split(',');

        if (parts.Length == 1)
            return Type.GetType(parts[0]);

        string assemblyName = parts[1].Trim();

        System.Reflection.Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(x => x.GetName().Name == assemblyName).ToArray();

        if (!assemblies.Any()) return null;

        foreach (System.Reflection.Assembly asm in assemblies)
        {
            Type? type = asm.GetTypes().FirstOrDefault(x => x.FullName == parts[0].Trim());

            if (type != null) return type;
        }

        return null;
    }

    /// <summary>
    /// Получает тип по его имени
    /// </summary>
    /// <remarks>
    ///     Алгоритм поиска обеспечивает максимальную производительность:
    ///     1. Поиск среди типов System(например, int, double...)
    ///     2. Поиск по полному имени типа
    ///     3. Поиск по типам всех динамически подгружаемых сборок с момента
    ///     запуска приложения(с конца - для enterprise решений именно такие типы часто искомые)
    /// </remarks>
    public static Type GetTypeFromName(string? typeName)
    {
        if (typeName == null) return null;

        // A name without a dot is tried first as a System type, so "Int32" resolves to
        // System.Int32.
        if (!typeName.Contains('.'))
        {
            Type systemType = Type.GetType("System." + typeName);

            if (systemType != null)
                return systemType;
        }

        Type exactlyType = Type.GetType(typeName);

        if (exactlyType != null)
            return exactlyType;

        // Assemblies are scanned in reverse of the order GetAssemblies returns, so when several
        // define the same name the later-listed one wins.
        foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Reverse())
        {
            exactlyType = assembly.GetType(typeName);

            if (exactlyType != null)
                return exactlyType;
        }

        return null;
    }
}
