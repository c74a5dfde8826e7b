/*
 * Appends one HTML fragment per call to a daily file under ~/Logs, so the file can be opened in a
 * browser as a clickable list. Error and Info build the same markup. Info passes an empty,
 * never-thrown Exception, so only its SpecialMessage carries content. Both read the "User01"
 * SecureCookie through the Get extension to show a user id and name, and both need
 * HttpContext.Current for the remote address and MapPath. Every failure inside either method is
 * caught and dropped, so a logging call never throws to its caller.
 */
using System;
using System.IO;
using System.Web;

namespace System
{
    public class Logs
    {
        /// <summary>
        /// Nothing is written when ex is null. SpecialMessage is HTML-encoded and placed after the
        /// exception messages in the visible line.
        /// </summary>
        public static void Error(Exception ex, string SpecialMessage)
        {
            try
            {
                if (ex != null)
                {

                    // These defaults (empty id, " --- " as name) appear in the entry when there is
                    // no "User01" cookie or reading it throws.
                    string userid = "";
                    string userName = " --- ";
                    try
                    {
                        // Get searches response cookies, then request cookies, then the SCKE
                        // headers. The inner catch lets a broken cookie still produce a log entry,
                        // with the default user.
                        var userCookie = (new SecureCookie()).Get("User01");
                        if (userCookie != null)
                        {
                            userid = userCookie.UserId.ToString();
                            userName = userCookie.Helper;
                        }
                    }
                    catch
                    {

                    }
                    // The id joins HHmmss with the remote address. The CSS order value is the
                    // current tick count, so a flex or grid container can lay entries out by time.
                    // The onclick passes '.sitem' and the entry itself to a page-side first
                    // function and toggles hdn-i on the result, which shows or hides the details.
                    // The red part holds only the first inner exception's message; the outer
                    // message follows it.
                    var log = "<div id='"+DateTime.Now.Hour.ToString("00")+DateTime.Now.Minute.ToString("00")+DateTime.Now.Second.ToString("00")+HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"]+"' style='order:"+DateTime.Now.Ticks.ToString()+"' class='m-0025 rad-05  c-tgray c-t-hblack ' onclick=\"first('.sitem',null,this).classList.toggle('hdn-i');\">" +
                                                    "<b class='c-tblue mr-01'>" + DateTime.Now.Hour.ToString("00") + " : " + DateTime.Now.Minute.ToString("00") + " </b> " +
                                                    "<b class='mr-01' title='" + userid + "'>" + HttpUtility.HtmlEncode(userName) + "</b>" + HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"]+"<br/>" +
                                                    "<b class='c-tred rad-03 mr-005'>" + (ex.InnerException != null ? HttpUtility.HtmlEncode(ex.InnerException.Message) : "") + "</b><b>"+ (HttpUtility.HtmlEncode(ex.Message)+"</b><br/>" + HttpUtility.HtmlEncode(SpecialMessage));
                    // The detail block starts with class hdn-i and holds the source and stack
                    // trace of each exception level.
                    log += "<div class='sitem c-tblack p-005 rad-05 cwgray ml-01 hdn-i'>    ";
                    log += (" Source: " + HttpUtility.HtmlEncode(ex.Source) + "<br/>");
                    log += (" StackTrace: " + HttpUtility.HtmlEncode(ex.StackTrace) + "<br/>");
                    log += ("  <hr/>  ");


                    // Walks the whole InnerException chain, not just one level. For A wrapping B
                    // wrapping C, two "inner" sections are added, B then C. ex is reassigned, so
                    // after the loop it points at the innermost exception.
                    while (ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                        log += ("inner :" + HttpUtility.HtmlEncode(ex.Message) + "\n");
                        log += (" <hr/>  ");
                        log += (" Source: " + HttpUtility.HtmlEncode(ex.Source) + "<br/>");
                        log += (" StackTrace: " + HttpUtility.HtmlEncode(ex.StackTrace) + "<br/>");
                        log += (" <hr/>  ");
                    }
                    // Closes the detail div and then the entry div opened at the start.
                    log += ("</div></div>");


                    // Opens the file in append mode, one file per local day, named err_ plus a
                    // four-digit year and two-digit month and day. The file is opened and closed
                    // on every call.
                    StreamWriter sw = new StreamWriter(HttpContext.Current.Server.MapPath("~/Logs/err_" + DateTime.Now.Year.ToString("0000") + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00") + ".htm"), true);
                    sw.WriteLine(log);
                    sw.Close();
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// The new Exception has an empty message, no inner exception, and a null Source and
        /// StackTrace because it was never thrown. So the red part, message, source and trace are
        /// empty and the loop body never runs. Entries go into the same err_ daily file as Error.
        /// </summary>
        public static void Info(string SpecialMessage)
        {
            Exception ex = new Exception("");
            try
            {
                if (ex != null)
                {

                    string userid = "";
                    string userName = " --- ";
                    try
                    {
                        var userCookie = (new SecureCookie()).Get("User01");
                        if (userCookie != null)
                        {
                            userid = userCookie.UserId.ToString();
                            userName = userCookie.Helper;
                        }
                    }
                    catch
                    {

                    }
                    var log = "<div id='" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"] + "' style='order:" + DateTime.Now.Ticks.ToString() + "' class='m-0025 rad-05  c-tgray c-t-hblack ' onclick=\"first('.sitem',null,this).classList.toggle('hdn-i');\">" +
                                                    "<b class='c-tblue mr-01'>" + DateTime.Now.Hour.ToString("00") + " : " + DateTime.Now.Minute.ToString("00") + " </b> " +
                                                    "<b class='mr-01' title='" + userid + "'>" + HttpUtility.HtmlEncode(userName) + "</b>" + HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"] + "<br/>" +
                                                    "<b class='c-tred rad-03 mr-005'>" + (ex.InnerException != null ? HttpUtility.HtmlEncode(ex.InnerException.Message) : "") + "</b><b>" + (HttpUtility.HtmlEncode(ex.Message) + "</b><br/>" + HttpUtility.HtmlEncode(SpecialMessage));
                    log += "<div class='sitem c-tblack p-005 rad-05 cwgray ml-01 hdn-i'>    ";
                    log += (" Source: " + HttpUtility.HtmlEncode(ex.Source) + "<br/>");
                    log += (" StackTrace: " + HttpUtility.HtmlEncode(ex.StackTrace) + "<br/>");
                    log += ("  <hr/>  ");


                    while (ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                        log += ("inner :" + HttpUtility.HtmlEncode(ex.Message) + "\n");
                        log += (" <hr/>  ");
                        log += (" Source: " + HttpUtility.HtmlEncode(ex.Source) + "<br/>");
                        log += (" StackTrace: " + HttpUtility.HtmlEncode(ex.StackTrace) + "<br/>");
                        log += (" <hr/>  ");
                    }
                    log += ("</div></div>");


                    StreamWriter sw = new StreamWriter(HttpContext.Current.Server.MapPath("~/Logs/err_" + DateTime.Now.Year.ToString("0000") + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00") + ".htm"), true);
                    sw.WriteLine(log);
                    sw.Close();
                }
            }
            catch
            {
            }
        }
    }
}
