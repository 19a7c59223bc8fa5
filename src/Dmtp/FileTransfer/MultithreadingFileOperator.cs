using System.Threading.Tasks;

namespace TouchSocket.Dmtp.FileTransfer
{
    /// <summary>
    /// 多线程文件操作器。
    /// </summary>
    public class MultithreadingFileOperator : FileOperator
    {
        /// <summary>
        /// 用于操作文件的线程数
        /// </summary>
        public int MultithreadingCount { get; set; } = 10;

        /// <summary>
        /// 多线程文件操作器
        /// </summary>
        public MultithreadingFileOperator()
        {
            TouchSocket.Core.AuthorizedHelper.U32u4234u234u5u88ds8sd8hjjrs8djhc();
        }

        /// <summary>
        /// Adds one finished chunk's byte count to the running total; nothing shown here resets it,
        /// so the total only grows over the operator's life.
        /// </summary>
        internal void AddCompletedLength(int length)
        {
            this.completedLength += length;
        }
        /// <summary>
        /// Flow is forwarded unchanged to the base class, which owns flow accounting.
        /// </summary>
        internal Task AddFlowAsync(int flow)
        {
            return this.ProtectedAddFlowAsync(flow);
        }

        internal void SetLength(long len)
        {
            this.Length = len;
        }

        /// <summary>
        /// Returns the same result it stores, so a caller can record and return it in one
        /// statement.
        /// </summary>
        internal TouchSocket.Core.Result SetResult(Core.Result result)
        {
            this.Result = result;
            return result;
        }
    }
}
