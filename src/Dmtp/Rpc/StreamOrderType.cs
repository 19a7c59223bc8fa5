namespace TouchSocket.Dmtp.Rpc
{
    /// <summary>
    /// Members take implicit values 0 to 4 in declaration order, so insert new ones only at the
    /// end.
    /// </summary>
    enum StreamOrderType : byte
    {
        WriteType,
        ReadType,
        SetLengthType,
        FlushType,
        DisposeType
    }
}
