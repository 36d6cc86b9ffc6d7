namespace Valsadex.Common.Exceptions.Validation
{
    /// <summary>
    /// A request that breaks a business rule: names the operation and entity it concerns and the
    /// code a caller can act on.
    /// </summary>
    public class ValidationFailureException : Exception
    {
        public string Operation { get; }
        public string Entity { get; }
        public ExceptionCodes Code { get; }

        public ValidationFailureException(string message, string operation, string entity, ExceptionCodes code) : base(message)
        {
            Operation = operation;
            Entity = entity;
            Code = code;
        }
    }
}
