/*
 * Sends a plain-text mail for the Default action, taking the subject and body from SendHelper. The
 * SMTP host, port and SSL flag come from appSettings, with fallbacks when a key is missing, and
 * the password comes from SmtpPassword. The result is true after a send, the exception's message
 * when anything in the try block throws, and false for any other action.
 */
using System;
using System.Net;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using Prop.Foundation.Resources;
using Prop.Foundation.UI.Controllers;
using System.Net.Mail;

namespace Prop.UI.Areas.Services.Controllers
{
    public class SendHelper
    {
        public String Subject { get; set; }
        public String Data { get; set; }
    }

    public class SendController : ApiBaseController<Nan, Nan, SendHelper, SendActions, long>
    {
        protected override object Action(SendActions action, SendHelper helper)
        {
            switch (action)
            {
                case SendActions.Default:
                    try
                    {
                        using (SmtpClient client = new SmtpClient())
                        {
                            // create a credential
                            client.Host = System.Configuration.ConfigurationManager.AppSettings["SmtpHost"] ?? "smtp.gmail.com";
                            // int.Parse and bool.Parse throw on a malformed setting, such as
                            // SmtpPort "abc". That exception lands in the catch below and is
                            // returned as text.
                            client.Port = int.Parse(System.Configuration.ConfigurationManager.AppSettings["SmtpPort"] ?? "587");
                            client.EnableSsl = bool.Parse(System.Configuration.ConfigurationManager.AppSettings["SmtpSsl"] ?? "true");
                            client.DeliveryMethod = SmtpDeliveryMethod.Network;
                            client.UseDefaultCredentials = false;
                            client.Credentials = new NetworkCredential("sender@mailbox.example", System.Configuration.ConfigurationManager.AppSettings["SmtpPassword"]);
                            // Timeout is in milliseconds, so 20000 allows 20 seconds for the send.
                            client.Timeout = 20000;
                            // create a message
                            MailAddress fromAddress = new MailAddress("sender@mailbox.example", "From Contact Us");
                            MailAddress toAddress = new MailAddress("inbox@mailbox.example");
                            using (MailMessage message = new MailMessage(fromAddress, toAddress))
                            {
                                message.Subject = helper.Subject;
                                message.Body = helper.Data;
                                message.IsBodyHtml = false;
                                client.Send(message);
                            }

                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Callers get either a bool or a string here, so success must be checked
                        // as the value true, not as a non-empty result.
                        return ex.Message;
                    }
            }
            return false;
        }
    }
}
