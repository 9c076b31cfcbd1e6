// The mail server stand-in: an SMTP server on 127.0.0.1 (the SmtpServer package) offering
// STARTTLS with a certificate it makes at start, and no AUTH. Each message it receives is written
// as a .eml file into its folder, with one line printed for it.
using System;
using System.Buffers;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using MimeKit;
using SmtpServer;
using SmtpServer.Mail;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace Welvitia.Mail
{
    /// <summary>
    /// SmtpServer disposes a message store that is IDisposable after each message it saves, so this
    /// one is stopped with Stop and is not IDisposable.
    /// </summary>
    public sealed class MailServer : MessageStore
    {
        readonly string folder;
        readonly SmtpServer.SmtpServer server;
        readonly CancellationTokenSource stop = new CancellationTokenSource();
        int count;

        MailServer(int port, string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
            CertificateFile = Path.Combine(folder, "server.cer");
            var certificate = MakeCertificate();
            File.WriteAllBytes(CertificateFile, certificate.Export(X509ContentType.Cert));
            var options = new SmtpServerOptionsBuilder()
                .ServerName("localhost")
                .Endpoint(e => e.Endpoint(new IPEndPoint(IPAddress.Loopback, port)).Certificate(certificate))
                .Build();
            var services = new SmtpServer.ComponentModel.ServiceProvider();
            services.Add(this);
            server = new SmtpServer.SmtpServer(options, services);
        }

        /// <summary>The server's certificate, for a client to trust.</summary>
        public string CertificateFile { get; }

        public Task Running { get; private set; }

        public static MailServer Start(int port, string folder)
        {
            var mail = new MailServer(port, folder);
            mail.Running = mail.server.StartAsync(mail.stop.Token);
            return mail;
        }

        public override Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction,
            ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
        {
            var bytes = buffer.ToArray();
            var file = Path.Combine(folder, $"{DateTime.UtcNow:yyyyMMdd-HHmmss}-{Interlocked.Increment(ref count)}.eml");
            File.WriteAllBytes(file, bytes);
            var message = MimeMessage.Load(new MemoryStream(bytes));
            var attachments = string.Join(", ", message.Attachments.OfType<MimePart>().Select(a => a.FileName));
            Console.WriteLine($"mail: from {transaction.From.AsAddress()} to {string.Join(", ", transaction.To.Select(t => t.AsAddress()))}"
                + $" subject \"{message.Subject}\" attachments: {attachments}");
            return Task.FromResult(SmtpResponse.Ok);
        }

        public void Stop()
        {
            stop.Cancel();
        }

        static X509Certificate2 MakeCertificate()
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var names = new SubjectAlternativeNameBuilder();
            names.AddDnsName("localhost");
            names.AddIpAddress(IPAddress.Loopback);
            request.CertificateExtensions.Add(names.Build());
            using var made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
            return X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pkcs12), null);
        }
    }
}
