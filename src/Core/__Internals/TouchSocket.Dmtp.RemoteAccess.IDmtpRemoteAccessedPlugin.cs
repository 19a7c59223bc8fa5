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
    internal class __TouchSocket_Dmtp_RemoteAccess_IDmtpRemoteAccessedPluginMethodExtension
    {
        public static global::System.Func<object,object[],object> OnRemoteAccessed_IDmtpActorObject_RemoteAccessedEventArgsFunc { get { return OnRemoteAccessed_IDmtpActorObject_RemoteAccessedEventArgs; } }

        private static object OnRemoteAccessed_IDmtpActorObject_RemoteAccessedEventArgs(object obj,object[] ps)
        {
            global::TouchSocket.Dmtp.IDmtpActorObject dmtpActorObject = (global::TouchSocket.Dmtp.IDmtpActorObject)ps[0];
            global::TouchSocket.Dmtp.RemoteAccess.RemoteAccessedEventArgs e = (global::TouchSocket.Dmtp.RemoteAccess.RemoteAccessedEventArgs)ps[1];
            return  Unsafe.As<global::TouchSocket.Dmtp.RemoteAccess.IDmtpRemoteAccessedPlugin>(obj).OnRemoteAccessed(dmtpActorObject,e);
        }

        private static async Task<object> OnRemoteAccessed_IDmtpActorObject_RemoteAccessedEventArgsReturnTypeMethod(object o)
        {
            await ((Task)o);
            return default;
        }

        public static global::System.Func<object,global::System.Threading.Tasks.Task<object>> OnRemoteAccessed_IDmtpActorObject_RemoteAccessedEventArgsReturnTypeMethodFunc { get { return OnRemoteAccessed_IDmtpActorObject_RemoteAccessedEventArgsReturnTypeMethod; } }

        public static IDynamicMethodInfo OnRemoteAccessed_IDmtpActorObject_RemoteAccessedEventArgsClassProperty { get { return new OnRemoteAccessed_IDmtpActorObject_RemoteAccessedEventArgsClass(); } }

        [ModuleInitializer]
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicProperties, typeof(__TouchSocket_Dmtp_RemoteAccess_IDmtpRemoteAccessedPluginMethodExtension))]
        public static void TouchSocketModuleInitializer()
        {
        }

        private class OnRemoteAccessed_IDmtpActorObject_RemoteAccessedEventArgsClass : IDynamicMethodInfo
        {
            public Type RealReturnType => null;
            public MethodReturnKind ReturnKind => MethodReturnKind.ReturnTask;

            public object Invoke(object instance, object[] ps)
            {
                global::TouchSocket.Dmtp.IDmtpActorObject dmtpActorObject = (global::TouchSocket.Dmtp.IDmtpActorObject)ps[0];
                global::TouchSocket.Dmtp.RemoteAccess.RemoteAccessedEventArgs e = (global::TouchSocket.Dmtp.RemoteAccess.RemoteAccessedEventArgs)ps[1];
                 return  Unsafe.As<global::TouchSocket.Dmtp.RemoteAccess.IDmtpRemoteAccessedPlugin>(instance).OnRemoteAccessed(dmtpActorObject,e);
             }

            public async Task<object> GetResultAsync(object o)
            {
                await ((Task)o).ConfigureDefaultAwait();
                return default;
            }
        }
    }
}
