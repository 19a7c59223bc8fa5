namespace TouchSocket.Dmtp.RouterPackages
{
    /// <summary>
    /// 路由包配置类
    /// <para>配置当前功能作用的协议起始，以及最大序号。</para>
    /// </summary>
    public class DmtpRouterPackageOption : DmtpFeatureOption
    {
        /// <summary>
        /// 构造一个路由包配置类
        /// <para>默认占用起始协议为60， 同时占用最大尺寸 <see cref="DmtpFeatureOption.ReserveProtocolSize"/> 5个协议。</para>
        /// </summary>
        public DmtpRouterPackageOption()
        {
            // The feature reserves five protocol numbers from here, so 60 through 64 are taken
            // unless another start is set.
            this.StartProtocol = 60;
        }
    }
}
