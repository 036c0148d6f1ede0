namespace Jetty_Mobile.Helpers.Enums.DeviceDB;

public enum DBUploadRequestStatus
{
    /// <summary>
    /// Success.
    /// Request is accepted and processed.
    /// </summary>
    OK = 0,

    /// <summary>
    /// This error code indicates that the outbound request sent from the AVL device in not a recognized format and was unable to be processed.
    /// </summary>
    InvalidRequest = 1,

    /// <summary>
    /// This error code indicates that AVL device could not be found duing the intiial validation of the authentication token.
    /// </summary>
    DeviceNotFound = 2,

    /// <summary>
    /// This error code indicates that the AVL device is not recognized.
    /// </summary>
    PermissionDenied = 3,

    /// <summary>
    /// This error code indicates that the AVL device received a response that was an unrecognized format and could not be processed.
    /// </summary>
    InvalidResponse = 4,

    /// <summary>
    /// This errro code indicates that an internal expection error occurred an could not be processed.
    /// </summary>
    InternalException = 5,

    /// <summary>
    /// This error code indicstes that the AVL device specified an unrecognizes paramiter value that cause an error that cause an error to occur while attempting to process the request.
    /// </summary>
    InvalidParameterValue = 6,

    /// <summary>
    /// This error code indicates that the AVL device passed in an invalid authentication token.
    /// </summary>
    Unauthorized = 994,

    /// <summary>
    /// This errro code indicates that the AVL device is attempting to process a duplicate request that already has been processed.
    /// </summary>
    Duplicate = 995,

    /// <summary>
    /// This codes indicates that an HTTP error code was returned in the response when AVL device attempted to process a healthcheck request.
    /// </summary>
    HttpException = 996,

    /// <summary>
    /// This code indiates that the request send is still pending but hasn't recieved the response yet.
    /// </summary>
    Sent = 997,

    /// <summary>
    /// This code indicates that there no Interenet connection.
    /// </summary>
    NoConnection = 998,

    /// <summary>
    /// Diagnostic code as you would use: case  : // does nothing .
    /// </summary>
    NothingDone = 999,
}
