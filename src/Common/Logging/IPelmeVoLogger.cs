/*
 * Contract for logging an exception; PelmeVoLogger passes it to ILogger.
 */
namespace Valsadex.Common.Logging
{
    public interface IPelmeVoLogger<T>
    {
        void LogException(Exception exception);
    }
}
