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
    internal class __TouchSocket_Dmtp_RemoteStream_IDmtpRemoteStreamPluginMethodExtension
    {
        public static global::System.Func<object,object[],object> OnLoadingStream_IDmtpActorObject_LoadingStreamEventArgsFunc { get { return OnLoadingStream_IDmtpActorObject_LoadingStreamEventArgs; } }

        private static object OnLoadingStream_IDmtpActorObject_LoadingStreamEventArgs(object obj,object[] ps)
        {
            global::TouchSocket.Dmtp.IDmtpActorObject dmtpActorObject = (global::TouchSocket.Dmtp.IDmtpActorObject)ps[0];
            global::TouchSocket.Dmtp.RemoteStream.LoadingStreamEventArgs e = (global::TouchSocket.Dmtp.RemoteStream.LoadingStreamEventArgs)ps[1];
            return  Unsafe.As<global::TouchSocket.Dmtp.RemoteStream.IDmtpRemoteStreamPlugin>(obj).OnLoadingStream(dmtpActorObject,e);
        }

        private static async Task<object> OnLoadingStream_IDmtpActorObject_LoadingStreamEventArgsReturnTypeMethod(object o)
        {
            await ((Task)o);
            return default;
        }

        public static global::System.Func<object,global::System.Threading.Tasks.Task<object>> OnLoadingStream_IDmtpActorObject_LoadingStreamEventArgsReturnTypeMethodFunc { get { return OnLoadingStream_IDmtpActorObject_LoadingStreamEventArgsReturnTypeMethod; } }

        public static IDynamicMethodInfo OnLoadingStream_IDmtpActorObject_LoadingStreamEventArgsClassProperty { get { return new OnLoadingStream_IDmtpActorObject_LoadingStreamEventArgsClass(); } }

        [ModuleInitializer]
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicProperties, typeof(__TouchSocket_Dmtp_RemoteStream_IDmtpRemoteStreamPluginMethodExtension))]
        public static void TouchSocketModuleInitializer()
        {
        }

        private class OnLoadingStream_IDmtpActorObject_LoadingStreamEventArgsClass : IDynamicMethodInfo
        {
            public Type RealReturnType => null;
            public MethodReturnKind ReturnKind => MethodReturnKind.ReturnTask;

            public object Invoke(object instance, object[] ps)
            {
                global::TouchSocket.Dmtp.IDmtpActorObject dmtpActorObject = (global::TouchSocket.Dmtp.IDmtpActorObject)ps[0];
                global::TouchSocket.Dmtp.RemoteStream.LoadingStreamEventArgs e = (global::TouchSocket.Dmtp.RemoteStream.LoadingStreamEventArgs)ps[1];
                 return  Unsafe.As<global::TouchSocket.Dmtp.RemoteStream.IDmtpRemoteStreamPlugin>(instance).OnLoadingStream(dmtpActorObject,e);
             }

            public async Task<object> GetResultAsync(object o)
            {
                await ((Task)o).ConfigureDefaultAwait();
                return default;
            }
        }
    }
}
