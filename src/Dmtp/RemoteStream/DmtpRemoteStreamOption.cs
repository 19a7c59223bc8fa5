namespace TouchSocket.Dmtp.RemoteStream;

/// <summary>
/// DmtpRemoteStream配置类
/// </summary>
public class DmtpRemoteStreamOption : DmtpFeatureOption
{
    /// <summary>
    /// 构造函数
    /// </summary>
    public DmtpRemoteStreamOption()
    {
        // Default first protocol number for the feature's messages.
        this.StartProtocol = 55;
    }
}
