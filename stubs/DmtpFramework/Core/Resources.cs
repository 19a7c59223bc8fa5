// Stand-in for the Dmtp framework, which cannot be had here: the resource strings the library reads.
namespace TouchSocket.Resources;

public static class TouchSocketCoreResource
{
    public const string OperationOvertime = "The operation timed out.";
    public const string ExceptionOccurred = "An exception occurred: {0}";
    public const string UnknownError = "Unknown error.";
}

public static class TouchSocketDmtpResource
{
    public const string RemoteRefuse = "The remote refused the operation: {0}";
    public const string DirectoryNotExists = "The directory {0} does not exist.";
    public const string FileNotExists = "The file {0} does not exist.";
    public const string DirectoryExisted = "The directory {0} already exists.";
    public const string FileExisted = "The file {0} already exists.";
    public const string RoutingNotAllowed = "Routing is not allowed: {0}";
}

public static class TouchSocketResource
{
    public const string ClientNotFind = "No client with Id {0} was found.";
    public const string ClientNotConnected = "The client is not connected.";
}
