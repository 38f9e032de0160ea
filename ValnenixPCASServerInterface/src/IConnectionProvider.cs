using System;

namespace Valnenix.PCAS.ServerInterface
{
    /// <summary>
    /// An interface for connection handlers. The idea is that any implementor of this interface can contain different code to actually form the transport for client/server
    /// comms and/or allow for hosting of itself.
    /// 
    /// The IConnectionProvider can either return this object or an nominated remote endpoint through its returned ServiceProvider.
    /// </summary>
    public interface IConnectionProvider
    {
        /// <summary>
        /// Returns an IServiceProvider that can perform any commands the server can perform, and connects to the server.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="application"></param>
        /// <param name="machineName"></param>
        /// <returns></returns>
        IServiceProvider Connect(String user, String application, String machineName);
    }

    /// <summary>
    /// Holds service provider results on the client side.
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Returns true if the result operation structure is successful.
        /// </summary>
        Boolean IsSuccessful { get; }

        /// <summary>
        /// Returns true if the result operation structure failed.
        /// </summary>
        Boolean Failed { get; }

        /// <summary>
        /// Returns a human readable form of the most recent failure.
        /// </summary>
        /// <returns></returns>
        String GetErrorDescription();

        /// <summary>
        /// Returns the event number of the result.
        /// </summary>
        /// <returns></returns>
        ulong GetEventNumber();
    }
}
