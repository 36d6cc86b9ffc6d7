// Stand-in for the SMS gateway that the real program sends through, which cannot be had here:
// instead of sending, it appends each message to a file that the caller names.
using Valsadex.External.API;

namespace Valsadex.Stubs
{
    /// <summary>
    /// Writes each SMS as one line, "sender | recipient | text", to the file given at construction.
    /// </summary>
    public class FileSMSSender : ISMSSender
    {
        private readonly string path;
        private readonly object writeLock = new object();

        public FileSMSSender(string path)
        {
            this.path = path;
        }

        public void SendSMS(SMSMessage message)
        {
            lock (writeLock)
            {
                File.AppendAllText(path, $"{message.Sender} | {message.Recipient} | {message.Message}{Environment.NewLine}");
            }
        }
    }
}
