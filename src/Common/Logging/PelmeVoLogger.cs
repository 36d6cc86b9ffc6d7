using Microsoft.Extensions.Logging;

namespace Valsadex.Common.Logging
{
    /// <summary>
    /// Hands each exception on to the ILogger of the same category.
    /// </summary>
    public class PelmeVoLogger<T> : IPelmeVoLogger<T>
    {
        private readonly ILogger<T> logger;

        public PelmeVoLogger(ILogger<T> logger)
        {
            this.logger = logger;
        }

        public void LogException(Exception exception)
        {
            logger.LogError(exception, exception.Message);
        }
    }
}
