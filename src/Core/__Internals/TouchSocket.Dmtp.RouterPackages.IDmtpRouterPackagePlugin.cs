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
    internal class __TouchSocket_Dmtp_RouterPackages_IDmtpRouterPackagePluginMethodExtension
    {
        public static global::System.Func<object,object[],object> OnReceivedRouterPackage_IDmtpActorObject_RouterPackageEventArgsFunc { get { return OnReceivedRouterPackage_IDmtpActorObject_RouterPackageEventArgs; } }

        private static object OnReceivedRouterPackage_IDmtpActorObject_RouterPackageEventArgs(object obj,object[] ps)
        {
            global::TouchSocket.Dmtp.IDmtpActorObject dmtpActorObject = (global::TouchSocket.Dmtp.IDmtpActorObject)ps[0];
            global::TouchSocket.Dmtp.RouterPackages.RouterPackageEventArgs e = (global::TouchSocket.Dmtp.RouterPackages.RouterPackageEventArgs)ps[1];
            return  Unsafe.As<global::TouchSocket.Dmtp.RouterPackages.IDmtpRouterPackagePlugin>(obj).OnReceivedRouterPackage(dmtpActorObject,e);
        }

        private static async Task<object> OnReceivedRouterPackage_IDmtpActorObject_RouterPackageEventArgsReturnTypeMethod(object o)
        {
            await ((Task)o);
            return default;
        }

        public static global::System.Func<object,global::System.Threading.Tasks.Task<object>> OnReceivedRouterPackage_IDmtpActorObject_RouterPackageEventArgsReturnTypeMethodFunc { get { return OnReceivedRouterPackage_IDmtpActorObject_RouterPackageEventArgsReturnTypeMethod; } }

        public static IDynamicMethodInfo OnReceivedRouterPackage_IDmtpActorObject_RouterPackageEventArgsClassProperty { get { return new OnReceivedRouterPackage_IDmtpActorObject_RouterPackageEventArgsClass(); } }

        [ModuleInitializer]
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicProperties, typeof(__TouchSocket_Dmtp_RouterPackages_IDmtpRouterPackagePluginMethodExtension))]
        public static void TouchSocketModuleInitializer()
        {
        }

        private class OnReceivedRouterPackage_IDmtpActorObject_RouterPackageEventArgsClass : IDynamicMethodInfo
        {
            public Type RealReturnType => null;
            public MethodReturnKind ReturnKind => MethodReturnKind.ReturnTask;

            public object Invoke(object instance, object[] ps)
            {
                global::TouchSocket.Dmtp.IDmtpActorObject dmtpActorObject = (global::TouchSocket.Dmtp.IDmtpActorObject)ps[0];
                global::TouchSocket.Dmtp.RouterPackages.RouterPackageEventArgs e = (global::TouchSocket.Dmtp.RouterPackages.RouterPackageEventArgs)ps[1];
                 return  Unsafe.As<global::TouchSocket.Dmtp.RouterPackages.IDmtpRouterPackagePlugin>(instance).OnReceivedRouterPackage(dmtpActorObject,e);
             }

            public async Task<object> GetResultAsync(object o)
            {
                await ((Task)o).ConfigureDefaultAwait();
                return default;
            }
        }
    }
}
