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
    internal class __TouchSocket_Dmtp_Relay_IDmtpRelayRegisteringPluginMethodExtension
    {
        public static global::System.Func<object,object[],object> OnDmtpRelayRegistering_IDmtpActorObject_DmtpRelayRegisteringEventArgsFunc { get { return OnDmtpRelayRegistering_IDmtpActorObject_DmtpRelayRegisteringEventArgs; } }

        private static object OnDmtpRelayRegistering_IDmtpActorObject_DmtpRelayRegisteringEventArgs(object obj,object[] ps)
        {
            global::TouchSocket.Dmtp.IDmtpActorObject dmtpActorObject = (global::TouchSocket.Dmtp.IDmtpActorObject)ps[0];
            global::TouchSocket.Dmtp.Relay.DmtpRelayRegisteringEventArgs e = (global::TouchSocket.Dmtp.Relay.DmtpRelayRegisteringEventArgs)ps[1];
            return  Unsafe.As<global::TouchSocket.Dmtp.Relay.IDmtpRelayRegisteringPlugin>(obj).OnDmtpRelayRegistering(dmtpActorObject,e);
        }

        private static async Task<object> OnDmtpRelayRegistering_IDmtpActorObject_DmtpRelayRegisteringEventArgsReturnTypeMethod(object o)
        {
            await ((Task)o);
            return default;
        }

        public static global::System.Func<object,global::System.Threading.Tasks.Task<object>> OnDmtpRelayRegistering_IDmtpActorObject_DmtpRelayRegisteringEventArgsReturnTypeMethodFunc { get { return OnDmtpRelayRegistering_IDmtpActorObject_DmtpRelayRegisteringEventArgsReturnTypeMethod; } }

        public static IDynamicMethodInfo OnDmtpRelayRegistering_IDmtpActorObject_DmtpRelayRegisteringEventArgsClassProperty { get { return new OnDmtpRelayRegistering_IDmtpActorObject_DmtpRelayRegisteringEventArgsClass(); } }

        [ModuleInitializer]
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicProperties, typeof(__TouchSocket_Dmtp_Relay_IDmtpRelayRegisteringPluginMethodExtension))]
        public static void TouchSocketModuleInitializer()
        {
        }

        private class OnDmtpRelayRegistering_IDmtpActorObject_DmtpRelayRegisteringEventArgsClass : IDynamicMethodInfo
        {
            public Type RealReturnType => null;
            public MethodReturnKind ReturnKind => MethodReturnKind.ReturnTask;

            public object Invoke(object instance, object[] ps)
            {
                global::TouchSocket.Dmtp.IDmtpActorObject dmtpActorObject = (global::TouchSocket.Dmtp.IDmtpActorObject)ps[0];
                global::TouchSocket.Dmtp.Relay.DmtpRelayRegisteringEventArgs e = (global::TouchSocket.Dmtp.Relay.DmtpRelayRegisteringEventArgs)ps[1];
                 return  Unsafe.As<global::TouchSocket.Dmtp.Relay.IDmtpRelayRegisteringPlugin>(instance).OnDmtpRelayRegistering(dmtpActorObject,e);
             }

            public async Task<object> GetResultAsync(object o)
            {
                await ((Task)o).ConfigureDefaultAwait();
                return default;
            }
        }
    }
}
