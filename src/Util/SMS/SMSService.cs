/*
 * Builds SMS messages and hands them to the injected sender, always with the configured sender
 * name. OTP texts are the configured description followed by the code digits. Order-event texts
 * come from configuration, and for cancellation and pickup a company's own text overrides the
 * default when it is set. None of these methods inspects what SendSMS returns.
 */
using Valsadex.Domain.Models;
using Valsadex.External.API;
using Valsadex.Services.Interfaces;

namespace Valsadex.Services.Util.SMS
{
    public class SMSService : BaseService
    {
        private ISMSSender smsSender;
        private SMSConfig smsConfig;
        private CustomerMessageDesriptionConfig customerMessageDesriptions;


        public SMSService(IRepositoryFactory factory, ISMSSender smsSender, SMSConfig smsConfig, CustomerMessageDesriptionConfig customerMessageDesriptions) : base(factory)
        {
            this.smsSender = smsSender;
            this.smsConfig = smsConfig;
            this.customerMessageDesriptions = customerMessageDesriptions;
        }

        public void SendOTP(string mobileNumber, int otp)
        {
            // Example: a description of "Your code is " and otp 4821 give "Your code is 4821".
            // Because otp is an int, a code with leading zeros loses them in the text.
            SMSMessage message = new SMSMessage() { Recipient = mobileNumber, Message = smsConfig.OTPDescription + otp.ToString(), Sender = smsConfig.SenderName };
            smsSender.SendSMS(message);
        }

        public void SendMessage(string mobileNumber, string message)
        {
            SMSMessage smsMessage = new SMSMessage() { Recipient = mobileNumber, Message = message, Sender = smsConfig.SenderName };
            smsSender.SendSMS(smsMessage);
        }


        public void SendOrderCreatedMessage_Customer(string mobileNumber)
        {
            // Unlike cancellation and pickup, creation always uses the global default text, with
            // no per-company lookup.
            SMSMessage message = new SMSMessage() { Recipient = mobileNumber, Message = this.customerMessageDesriptions.OrderCreated, Sender = smsConfig.SenderName };
            smsSender.SendSMS(message);
        }

        public async Task SendOrderCancelledMessage_Customer(string mobileNumber, string companyId)
        {
            CompanySmsSetting companySmsSetting = await RepositoryFactory.CompanySmsSettingRepository.GetByCompanyId(companyId);
            // A missing setting row or an empty Cancelled value falls back to the default
            // cancellation text.
            SMSMessage message = new SMSMessage() { Recipient = mobileNumber, Message = string.IsNullOrEmpty(companySmsSetting?.Cancelled) ? this.customerMessageDesriptions.OrderCancelled : companySmsSetting.Cancelled, Sender = smsConfig.SenderName };
            smsSender.SendSMS(message);
        }

        public async Task SendOrderPickedUpMessage_Customer(string mobileNumber, string companyId)
        {
            CompanySmsSetting companySmsSetting = await RepositoryFactory.CompanySmsSettingRepository.GetByCompanyId(companyId);
            // Same fallback as cancellation: the company's PickedUp text is used only when it is
            // non-empty.
            SMSMessage message = new SMSMessage() { Recipient = mobileNumber, Message = string.IsNullOrEmpty(companySmsSetting?.PickedUp) ? this.customerMessageDesriptions.OrderPickedUp : companySmsSetting.PickedUp, Sender = smsConfig.SenderName };
            smsSender.SendSMS(message);
        }


    }
}
