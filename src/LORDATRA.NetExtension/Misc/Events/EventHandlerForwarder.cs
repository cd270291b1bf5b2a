/*
 * Builds and caches, per handler method, an emitted DynamicMethod that calls the method on the
 * object behind a WeakReference. Weak event entries use it to invoke instance handlers without
 * holding a delegate that would keep the target alive. The forwarder returns true without calling
 * anything when the target is gone, and false after a call. Methods declared in compiler-generated
 * types are refused with an ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace LORDATRA.NetExtension.Misc.Events
{
    internal static class EventHandlerForwarder
    {
        private static readonly MethodInfo _getTarget = typeof(WeakReference).GetMethod("get_Target").GetValueOrThrow();
        private static readonly Type[] _forwarderParameters = { typeof(WeakReference), typeof(object), typeof(object) };
        
        /// <summary>
        /// Cache keyed by MethodInfo and guarded by locking the dictionary itself. Building happens
        /// outside the lock, so the store uses the indexer, and a concurrent build of the same
        /// method overwrites the cached forwarder instead of throwing.
        /// </summary>
        private static readonly Dictionary<MethodInfo, ForwarderDelegate> _forwarders =
            new Dictionary<MethodInfo, ForwarderDelegate>();
        
        internal delegate bool ForwarderDelegate(WeakReference wr, object sender, object e);
        
        internal static ForwarderDelegate GetForwarder(MethodInfo method)
        {
            lock (_forwarders)
            {
                if (_forwarders.TryGetValue(method, out var invoker))
                {
                    invoker.AssertNoNull();

                    return invoker;
                }
            }

            Type declaringType = method.DeclaringType.GetValueOrThrow();

            declaringType.AssertNoNull();

            if (declaringType.GetCustomAttributes(typeof(CompilerGeneratedAttribute), false).Length > 0)
            {
                throw new ArgumentException(
                    "Cannot create weak event to anonymous method with closure. Either remove closure or make method named");
            }

            _getTarget.AssertNoNull();
            
            // Making the handler's declaring type the owner lets the emitted code call non-public
            // handler methods of that type.
            var dynamicMethod = new DynamicMethod("WeakReferencedEvent", typeof(bool),
                _forwarderParameters, declaringType);

            ILGenerator generator = dynamicMethod.GetILGenerator();

            // Instance path: load wr.Target, and if it is null, pop it and return true. Otherwise
            // the target stays on the stack as the instance for the call. Static handlers skip
            // this block and never read the weak reference.
            if (!method.IsStatic)
            {
                generator.Emit(OpCodes.Ldarg_0);

                generator.EmitCall(OpCodes.Callvirt, _getTarget, null);

                generator.Emit(OpCodes.Dup);

                Label continueInvocation = generator.DefineLabel();

                generator.Emit(OpCodes.Brtrue, continueInvocation);
                
                generator.Emit(OpCodes.Pop);
                
                generator.Emit(OpCodes.Ldc_I4_1);
                
                generator.Emit(OpCodes.Ret);

                generator.MarkLabel(continueInvocation);
            }

            // Sender and args reach the handler's two parameters as object values, unchanged.
            generator.Emit(OpCodes.Ldarg_1);
            generator.Emit(OpCodes.Ldarg_2);

            generator.EmitCall(OpCodes.Call, method, null);
            
            generator.Emit(OpCodes.Ldc_I4_0);
            generator.Emit(OpCodes.Ret);
            
            var forwarder = (ForwarderDelegate) dynamicMethod.CreateDelegate(typeof(ForwarderDelegate));
            
            lock (_forwarders)
            {
                _forwarders[method] = forwarder;
            }

            return forwarder;
        }
    }
}
