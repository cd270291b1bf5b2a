/*
 * Builds and caches one dynamic method per MethodInfo that calls that method on the target held by
 * a WeakReference. The generated delegate returns true when the weak target has been collected and
 * false after making the call. Lookup and insertion take the lock separately, so two threads can
 * both generate a forwarder for the same method, and the later one overwrites the entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

using LORDATRA.NetExtension.Extensions;

namespace LORDATRA.NetExtension.Misc.Events;

[SuppressMessage("Usage", "CA2211:Неконстантные видимые поля не должны быть видимыми", Justification = "<Ожидание>")]
internal static class ActionForwarder
{
    internal delegate bool ForwarderDelegate(WeakReference wr);

    private static readonly MethodInfo _getTarget = typeof(WeakReference).GetMethod("get_Target");
    private static readonly Type[] _forwarderParameters = [typeof (WeakReference)];
    private static readonly Dictionary<MethodInfo, ForwarderDelegate> _forwarders = [];

    internal static ForwarderDelegate GetForwarder(MethodInfo method)
    {
        lock (_forwarders)
        {
            if (_forwarders.TryGetValue(method, out ForwarderDelegate? forwarder))
            {
                ObjectExtensions.AssertNoNull(forwarder);
                return forwarder;
            }
        }

        Type type = method.DeclaringType.GetValueOrThrow();
        ObjectExtensions.AssertNoNull(type);

        // Methods on compiler-generated types, such as closure classes, are refused with
        // ArgumentException.
        if (type.GetCustomAttributes(typeof(CompilerGeneratedAttribute), false).Length != 0)
            throw new ArgumentException("Cannot create weak event to anonymous method with closure. Either remove closure or make method named");

        ObjectExtensions.AssertNoNull(_getTarget);

        // The owner parameter gives the dynamic method access to the declaring type's private
        // members, so a private handler can be called.
        DynamicMethod dynamicMethod = new(
            name: "WeakReferencedEvent",
            returnType: typeof(bool),
            parameterTypes: _forwarderParameters,
            owner: type);

        ILGenerator ilGenerator = dynamicMethod.GetILGenerator();

        // Loads wr.Target. If it is null, the IL pops it and returns true; otherwise the target
        // stays on the stack as the call's this argument.
        if (!method.IsStatic)
        {
            ilGenerator.Emit(OpCodes.Ldarg_0);
            ilGenerator.EmitCall(OpCodes.Callvirt, _getTarget, null);
            ilGenerator.Emit(OpCodes.Dup);
            Label label = ilGenerator.DefineLabel();
            ilGenerator.Emit(OpCodes.Brtrue, label);
            ilGenerator.Emit(OpCodes.Pop);
            ilGenerator.Emit(OpCodes.Ldc_I4_1);
            ilGenerator.Emit(OpCodes.Ret);
            ilGenerator.MarkLabel(label);
        }

        // Only the target, or nothing for a static method, is on the stack. For valid IL, the
        // method must take no parameters and return void.
        ilGenerator.EmitCall(OpCodes.Call, method, null);
        ilGenerator.Emit(OpCodes.Ldc_I4_0);
        ilGenerator.Emit(OpCodes.Ret);

        ForwarderDelegate newForwarder = (ForwarderDelegate)dynamicMethod.CreateDelegate(
            typeof(ForwarderDelegate)
        );

        lock (_forwarders)
            _forwarders[method] = newForwarder;

        return newForwarder;
    }
}
