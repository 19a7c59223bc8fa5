/*
 * Extends the RemoteFileSystemInfo serialization with two string lists, subdirectories and files.
 * Each list is written as an int count followed by int-length-prefixed strings. A count of -1
 * marks a null list, so null and empty arrays stay distinct after a round trip.
 */
using TouchSocket.Core;
using TouchSocket.Dmtp;
using TouchSocket.Dmtp.FileTransfer;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 远程访问目录信息
    /// </summary>
    [EnterpriseEdition]
    public class RemoteDirectoryInfo : RemoteFileSystemInfo
    {
        /// <summary>
        /// 子目录
        /// </summary>
        public string[] Directories { get; set; }

        /// <summary>
        /// 文件
        /// </summary>
        public string[] Files { get; set; }

        /// <inheritdoc/>
        public override void Package<TWriter>(ref TWriter writer)
        { 
            // The base fields come first, and Unpackage reads them first too; Directories and then
            // Files follow in that order.
            base.Package(ref writer);
            if (this.Directories == null)
            {
                // -1 is the null sentinel. For example, a null array writes -1, an empty array
                // writes 0, and {"a","b"} writes 2 followed by the two strings.
                writer.WriteValue(-1);
            }
            else
            {
                writer.WriteValue(this.Directories.Length);
                foreach (var directory in this.Directories)
                {
                    writer.WriteString(directory, FixedHeaderType.Int);
                }
            }
            if (this.Files == null)
            {
                writer.WriteValue(-1);
            }
            else
            {
                writer.WriteValue(this.Files.Length);
                foreach (var file in this.Files)
                {
                    writer.WriteString(file, FixedHeaderType.Int);
                }
            }
        }

        /// <inheritdoc/>
        public override void Unpackage<TReader>(ref TReader reader)
        {
             base.Unpackage(ref reader);
            var count = reader.ReadValue<int>();
            // Any negative count, not only -1, is read back as a null list.
            if (count < 0)
            {
                this.Directories = null;
            }
            else
            {
                // The array is sized directly from the count read off the wire.
                var directories = new string[count];
                for (int i = 0; i < count; i++)
                {
                    directories[i] = reader.ReadString(FixedHeaderType.Int);
                }
                this.Directories = directories;
            }
            // The same variable is reused for the Files count, which follows the last directory
            // string.
            count = reader.ReadValue<int>();
            if (count < 0)
            {
                this.Files = null;
            }
            else
            {
                var files = new string[count];
                for (int i = 0; i < count; i++)
                {
                    files[i] = reader.ReadString(FixedHeaderType.Int);
                }
                this.Files = files;
            }
        }
    }
}
