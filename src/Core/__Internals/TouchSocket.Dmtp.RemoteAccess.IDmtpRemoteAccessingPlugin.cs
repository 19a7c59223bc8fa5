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
    internal class __TouchSocket_Dmtp_RemoteAccess_IDmtpRemoteAccessingPluginMethodExtension
    {
        public static global::System.Func<object,object[],object> OnRemoteAccessing_IDmtpActorObject_RemoteAccessingEventArgsFunc { get { return OnRemoteAccessing_IDmtpActorObject_RemoteAccessingEventArgs; } }

        private static object OnRemoteAccessing_IDmtpActorObject_RemoteAccessingEventArgs(object obj,object[] ps)
        {
            global::TouchSocket.Dmtp.IDmtpActorObject dmtpActorObject = (global::TouchSocket.Dmtp.IDmtpActorObject)ps[0];
            global::TouchSocket.Dmtp.RemoteAccess.RemoteAccessingEventArgs e = (global::TouchSocket.Dmtp.RemoteAccess.RemoteAccessingEventArgs)ps[1];
            return  Unsafe.As<global::TouchSocket.Dmtp.RemoteAccess.IDmtpRemoteAccessingPlugin>(obj).OnRemoteAccessing(dmtpActorObject,e);
        }

        private static async Task<object> OnRemoteAccessing_IDmtpActorObject_RemoteAccessingEventArgsReturnTypeMethod(object o)
        {
            await ((Task)o);
            return default;
        }

        public static global::System.Func<object,global::System.Threading.Tasks.Task<object>> OnRemoteAccessing_IDmtpActorObject_RemoteAccessingEventArgsReturnTypeMethodFunc { get { return OnRemoteAccessing_IDmtpActorObject_RemoteAccessingEventArgsReturnTypeMethod; } }

        public static IDynamicMethodInfo OnRemoteAccessing_IDmtpActorObject_RemoteAccessingEventArgsClassProperty { get { return new OnRemoteAccessing_IDmtpActorObject_RemoteAccessingEventArgsClass(); } }

        [ModuleInitializer]
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicProperties, typeof(__TouchSocket_Dmtp_RemoteAccess_IDmtpRemoteAccessingPluginMethodExtension))]
        public static void TouchSocketModuleInitializer()
        {
        }

        private class OnRemoteAccessing_IDmtpActorObject_RemoteAccessingEventArgsClass : IDynamicMethodInfo
        {
            public Type RealReturnType => null;
            public MethodReturnKind ReturnKind => MethodReturnKind.ReturnTask;

            public object Invoke(object instance, object[] ps)
            {
                global::TouchSocket.Dmtp.IDmtpActorObject dmtpActorObject = (global::TouchSocket.Dmtp.IDmtpActorObject)ps[0];
                global::TouchSocket.Dmtp.RemoteAccess.RemoteAccessingEventArgs e = (global::TouchSocket.Dmtp.RemoteAccess.RemoteAccessingEventArgs)ps[1];
                 return  Unsafe.As<global::TouchSocket.Dmtp.RemoteAccess.IDmtpRemoteAccessingPlugin>(instance).OnRemoteAccessing(dmtpActorObject,e);
             }

            public async Task<object> GetResultAsync(object o)
            {
                await ((Task)o).ConfigureDefaultAwait();
                return default;
            }
        }
    }
}
