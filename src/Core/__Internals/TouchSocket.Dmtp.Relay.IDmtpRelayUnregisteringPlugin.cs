using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Diagnostics;using TouchSocket.Core;

#pragma warning disable

namespace TouchSocket.Core.__Internals
{
    [System.Obsolete("此方法不允许直接调用")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [GeneratedCode("TouchSocket.Core.SourceGenerator, Version=4.2.8.0, Culture=neutral, PublicKeyToken=null", "4.2.8.0")]
    [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)]
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    internal class __TouchSocket_Dmtp_Relay_IDmtpRelayUnregisteringPluginMethodExtension
    {
        public static global::System.Func<object,object[],object> OnDmtpRelayUnregistering_IDmtpActorObject_DmtpRelayUnregisteringEventArgsFunc { get { return OnDmtpRelayUnregistering_IDmtpActorObject_DmtpRelayUnregisteringEventArgs; } }

        private static object OnDmtpRelayUnregistering_IDmtpActorObject_DmtpRelayUnregisteringEventArgs(object obj,object[] ps)
        {
            global::TouchSocket.Dmtp.IDmtpActorObject dmtpActorObject = (global::TouchSocket.Dmtp.IDmtpActorObject)ps[0];
            global::TouchSocket.Dmtp.Relay.DmtpRelayUnregisteringEventArgs e = (global::TouchSocket.Dmtp.Relay.DmtpRelayUnregisteringEventArgs)ps[1];
            return  Unsafe.As<global::TouchSocket.Dmtp.Relay.IDmtpRelayUnregisteringPlugin>(obj).OnDmtpRelayUnregistering(dmtpActorObject,e);
        }

        private static async Task<object> OnDmtpRelayUnregistering_IDmtpActorObject_DmtpRelayUnregisteringEventArgsReturnTypeMethod(object o)
        {
            await ((Task)o);
            return default;
        }

        public static global::System.Func<object,global::System.Threading.Tasks.Task<object>> OnDmtpRelayUnregistering_IDmtpActorObject_DmtpRelayUnregisteringEventArgsReturnTypeMethodFunc { get { return OnDmtpRelayUnregistering_IDmtpActorObject_DmtpRelayUnregisteringEventArgsReturnTypeMethod; } }

        public static IDynamicMethodInfo OnDmtpRelayUnregistering_IDmtpActorObject_DmtpRelayUnregisteringEventArgsClassProperty { get { return new OnDmtpRelayUnregistering_IDmtpActorObject_DmtpRelayUnregisteringEventArgsClass(); } }

        [ModuleInitializer]
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicProperties, typeof(__TouchSocket_Dmtp_Relay_IDmtpRelayUnregisteringPluginMethodExtension))]
        public static void TouchSocketModuleInitializer()
        {
        }

        private class OnDmtpRelayUnregistering_IDmtpActorObject_DmtpRelayUnregisteringEventArgsClass : IDynamicMethodInfo
        {
            public Type RealReturnType => null;
            public MethodReturnKind ReturnKind => MethodReturnKind.ReturnTask;

            public object Invoke(object instance, object[] ps)
            {
                global::TouchSocket.Dmtp.IDmtpActorObject dmtpActorObject = (global::TouchSocket.Dmtp.IDmtpActorObject)ps[0];
                global::TouchSocket.Dmtp.Relay.DmtpRelayUnregisteringEventArgs e = (global::TouchSocket.Dmtp.Relay.DmtpRelayUnregisteringEventArgs)ps[1];
                 return  Unsafe.As<global::TouchSocket.Dmtp.Relay.IDmtpRelayUnregisteringPlugin>(instance).OnDmtpRelayUnregistering(dmtpActorObject,e);
             }

            public async Task<object> GetResultAsync(object o)
            {
                await ((Task)o).ConfigureDefaultAwait();
                return default;
            }
        }
    }
}
