using System.Net.Mail;
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using Valsadex.Common.Logging;
using Valsadex.Data;
using Valsadex.Domain.Models;
using Valsadex.External.API.Email;
using Valsadex.Services.Email;
using Valsadex.Services.Util;
using Valsadex.Services.Util.ObjectMapping;
using Valsadex.Services.Util.OTP;
using Valsadex.Services.Util.SMS;
using Valsadex.Stubs;

namespace Valsadex.Services.Tests
{
    /// <summary>
    /// The services joined as a caller joins them, on a fresh SQLite file in a folder of their own;
    /// mails land in a pickup folder there and SMS in the stand-in's file.
    /// </summary>
    public class TestServices
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "valsadex-tests", Guid.NewGuid().ToString());
        public string MailFolder => Path.Combine(Folder, "mail");
        public string SmsFile => Path.Combine(Folder, "sms.txt");

        public readonly UserService Users;
        public readonly SecurityCodeService Codes;
        public readonly CompanyService Companies;
        public readonly BackofficeService Backoffice;
        public readonly PickupGroupService Groups;
        public readonly PickupRouteService Routes;
        public readonly CarService Cars;
        public readonly OrderService Orders;

        public TestServices(int codeExpiryMinutes = 10)
        {
            Directory.CreateDirectory(MailFolder);
            var factory = new RepositoryFactory("Data Source=" + Path.Combine(Folder, "valsadex.db"));
            var mapper = new ServiceModelAutoMapper();
            var smtp = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = MailFolder };
            var email = new EmailService(new EmailConfiguration { SenderName = "Valsadex", SenderEmail = "post@valsadex.test" }, new SmtpEmailSender(smtp));
            var sms = new SMSService(factory, new FileSMSSender(SmsFile), new SMSConfig { SenderName = "Valsadex", OTPDescription = "Code: " },
                new CustomerMessageDesriptionConfig { OrderCreated = "Order created", OrderPickedUp = "Order picked up", OrderCancelled = "Order cancelled" });

            Users = new UserService(factory, new Encryptor(new EncryptionSettings { EncryptionSalt = Convert.ToBase64String(Encoding.UTF8.GetBytes("salt")) }));
            Codes = new SecurityCodeService(factory, new SecurityCodeSettings { NumberOfCharacters = 6, ExpiryMinutes = codeExpiryMinutes }, sms);
            Companies = new CompanyService(factory, mapper);
            Backoffice = new BackofficeService(factory, new Uri(Path.Combine(Folder, "Postnummer.csv")).AbsoluteUri);
            Groups = new PickupGroupService(factory);
            Routes = new PickupRouteService(factory, mapper);
            Cars = new CarService(factory, email);
            Orders = new OrderService(factory, mapper, email, sms, new PelmeVoLogger<OrderService>(NullLogger<OrderService>.Instance));
        }

        /// <summary>
        /// The SMS lines so far, once there are at least that many; the notices are not awaited by
        /// the services, so this polls for a bounded time.
        /// </summary>
        public Task<string[]> Sms(int count)
        {
            return Until(() => File.Exists(SmsFile) ? File.ReadAllLines(SmsFile) : new string[0], count);
        }

        /// <summary>
        /// The mails in the pickup folder, once there are at least that many, with the soft line
        /// breaks of their quoted-printable bodies joined.
        /// </summary>
        public Task<string[]> Mails(int count)
        {
            return Until(() => Directory.GetFiles(MailFolder).Select(f => File.ReadAllText(f).Replace("=\r\n", "")).ToArray(), count);
        }

        private static async Task<string[]> Until(Func<string[]> read, int count)
        {
            for (int i = 0; i < 100 && read().Length < count; i++)
            {
                await Task.Delay(50);
            }
            return read();
        }

        public Task<User> Register(string name, string mobile)
        {
            return Users.RegisterUser(new User { Name = name, Email = name.ToLower() + "@example.test", Mobile = mobile, Password = "secret" });
        }

        /// <summary>
        /// A company that serves post number 0150 and one pickup group, with a registered admin.
        /// </summary>
        public async Task<(Company company, PickupGroup group, User admin)> AddCompany(string name, string adminMobile)
        {
            Company company = await Companies.AddNewCompany(new Company { Name = name });
            PickupGroup group = await Groups.AddNewPickupGroup(new PickupGroup { Name = name + " group", IsActive = true });
            await Companies.AddGroupToCompany(company.Id, group.Id);
            await Companies.AddCompanyPostNumber(company.Id, new List<CompanyPostNumber> { new CompanyPostNumber { PostNumber = "0150" } });
            User admin = await Register(name + "Admin", adminMobile);
            await Companies.AddUserToCompany(new CompanyUser { CompanyId = company.Id, UserId = admin.Id, IsCompanyAdmin = true, IsPickupUser = true });
            return (company, group, admin);
        }

        public Task<PickupOrder> AddOrder(User customer, PickupGroup group, string name = "Sofa")
        {
            return Orders.AddNewPickupOrder(new PickupOrder { Name = name, Message = "By the door", Address = "Storgata 1", PostNo = "0150", PickupgroupId = group.Id }, customer.Id);
        }
    }
}
