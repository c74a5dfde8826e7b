/*
 * A generic Web API base. Its public Get, Put, Delete, Post and Patch actions each pass when
 * DisableSecurity is set or ApiUtility.CheckSecurity succeeds, then call a protected virtual hook
 * that throws NotImplementedException until a subclass overrides it. Filter and Helper objects
 * come from the query string, either as JSON or as key=value pairs turned into JSON, or from the
 * request body. Most actions pass hook exceptions to ApiUtility.ThrowEx. ApiFace drives a
 * controller in-process: it creates one with security disabled and hands over ready objects
 * through _Filter and _HelperForPostFile, so query and body parsing are skipped.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;

namespace System.Web.Http
{
    /// <summary>
    /// Allows any origin, header and method.
    /// </summary>
    [EnableCors("*", "*", "*")]
    public class ApiBaseController<Model, Filter, Helper, Actions, Iden> : ApiController where Model : class
    {
        // The query's key=value form as JSON: split on the raw query, then each run of encoded characters
        // decoded and escaped for JSON, so an encoded & = " or bracket stays in its value.
        static string QueryAsJson()
        {
            // "?name=a%26b&page=2" gives {"name":"a%26b","page":"2"}, and the regex then decodes
            // %26, giving {"name":"a&b","page":"2"}.
            return System.Text.RegularExpressions.Regex.Replace("{\"" + HttpContext.Current.Request.Url.Query.Substring(1).Replace("&", "\",\"").Replace("=", "\":\"").Replace("[", "[\"").Replace("]", "]\"") + "\"}", "(%[0-9A-Fa-f]{2}|\\+)+", m => HttpUtility.JavaScriptStringEncode(HttpContext.Current.Server.UrlDecode(m.Value)));
        }

        public ApiBaseController()
        {
            // Security checks are skipped unless a caller or subclass sets this to false.
            DisableSecurity = true;
        }
        public bool DisableSecurity { get; set; }

        /// <summary>
        /// When set, Get() uses this filter instead of the query string. It stays set on the
        /// instance for later calls.
        /// </summary>
        public Filter _Filter { get; set; }
        /// <summary>
        /// When set, Post(Iden) skips the body branch and passes this helper to Upload.
        /// </summary>
        public Helper _HelperForPostFile { get; set; }

        /// <summary>
        /// Api
        /// examples http://localhost:50354/api/squares
        ///          http://localhost:50354/api/squares?id=[1,2]&title=[a,b]&id1=[70]&id2=[80]&date=[1333/5/11,1333/1/14]
        /// </summary>
        protected virtual IEnumerable<Model> Search(Filter f)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Api
        /// examples http://localhost:50354/api/squares/2
        /// </summary>
        protected virtual Model Detail(Iden id)
        {
            throw new NotImplementedException();
        }

        // upload by id
        /// <summary>
        /// Api
        /// examples types 
        ///          post http://localhost:50354/api/squares/1/Logo/More
        /// </summary>
        protected virtual dynamic Upload(Iden id, Helper helper)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///  Api
        /// </summary>
        protected virtual dynamic Insert(Model model)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        ///  Api
        ///          put http://localhost:50354/api/squares/1
        /// </summary>
        protected virtual dynamic Update(Iden id, Model model)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        ///  Api
        ///          delete http://localhost:50354/api/squares/1
        /// </summary>
        protected virtual dynamic Remove(Iden id)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        ///  Api
        ///       post http://localhost:50354/api/squares/Action/1/More
        /// </summary>
        protected virtual dynamic Action(Actions action, Helper helper)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Api
        ///        post http://localhost:50354/api/squares/a2a44b38-7ef1-4f86-80f5-0feda61d5bdc/More
        /// </summary>
        protected virtual dynamic ActionKey(Guid key, Helper helper)
        {
            throw new NotImplementedException();
        }
        public  IEnumerable<Model> Get()
        {
            if (DisableSecurity || ApiUtility.CheckSecurity())
            {
                var t = typeof(Filter);
                // With no query string and no _Filter, this default-constructed instance goes to
                // Search.
                var filter = (Filter)t.Assembly.CreateInstance(t.FullName);
                if (_Filter == null)
                {
                    if (HttpContext.Current.Request.Url.Query.Length > 0)
                    {
                        // The whole query is decoded and the leading '?' dropped. Text starting
                        // with "{" is used as JSON; anything else is rebuilt from the raw query by
                        // QueryAsJson.
                        string query = HttpContext.Current.Server.UrlDecode(HttpContext.Current.Request.Url.Query).Substring(1);
                        if (!query.StartsWith("{"))
                        {
                            query = QueryAsJson();
                        }
                        filter = Newtonsoft.Json.JsonConvert.DeserializeObject<Filter>(query);
                    }
                }
                else
                    filter = _Filter;

                return Search(filter);
            }
            else
            {
                ApiUtility.ThrowEx("Unknown Error", null);
                // If ThrowEx returns, this throw still ends the call.
                throw new NotImplementedException();
            }
        }
        public Model Get(Iden id)
        {
            if (DisableSecurity || ApiUtility.CheckSecurity())
            {
                try
                {
                    return Detail(id);

                }
                catch (Exception ex)
                {
                    // Hook failures reach the client through ThrowEx, with "Unpredictable Error "
                    // prefixed to the message.
                    ApiUtility.ThrowEx("Unpredictable Error " + ex.Message, ex);
                }
            }
            // Reached when the security check fails, or when ThrowEx returns from the catch.
            ApiUtility.ThrowEx("Unknown Error", null);
            throw new NotImplementedException();
        }

        public dynamic Put(Iden id, Model model)
        {
            if (DisableSecurity || ApiUtility.CheckSecurity())
            {
                try
                {
                    return Update(id, model);

                }
                catch (Exception ex)
                {
                    ApiUtility.ThrowEx("Unpredictable Error " + ex.Message, ex);
                }
            }
            ApiUtility.ThrowEx("Unknown Error", null);
            throw new NotImplementedException();
        }
        public dynamic Delete(Iden id)
        {

            if (DisableSecurity || ApiUtility.CheckSecurity())
            {
                try
                {
                    return Remove(id);

                }
                catch (Exception ex)
                {
                    ApiUtility.ThrowEx("Unpredictable Error " + ex.Message, ex);
                }
            }
            ApiUtility.ThrowEx("Unknown Error", null);
            throw new NotImplementedException();
        }
        public dynamic Post(Iden id)
        {
            // This branch runs for a plain JSON post: no preset helper, no uploaded files, and the
            // check passes. A file upload or a preset helper goes to the Upload branch below.
            if (_HelperForPostFile == null && HttpContext.Current.Request.Files.Count == 0 && (DisableSecurity || ApiUtility.CheckSecurity()))
            {
                var body = HttpContext.Current.Request.BinaryRead(HttpContext.Current.Request.ContentLength);
                var json = System.Text.Encoding.UTF8.GetString(body);
                var t = typeof(Helper);
                var helper = (Helper)t.Assembly.CreateInstance(t.FullName);
                // The reflected instance is discarded; the helper comes entirely from the UTF-8
                // body JSON.
                helper = Newtonsoft.Json.JsonConvert.DeserializeObject<Helper>(json);
                // An id that converts to a Guid goes to ActionKey; any other id is treated as an
                // Actions value.
                if (id.Is<Guid>(default(Guid)))
                {

                    try
                    {
                        return ActionKey(id.To<Guid>(), helper);

                    }
                    catch (Exception ex)
                    {
                        ApiUtility.ThrowEx("Unpredictable Error " + ex.Message, ex);
                    }
                }
                // The id's numeric value picks the enum member, so an id of 1 selects the Actions
                // member whose value is 1.
                var action = Enum.ToObject(typeof(Actions), id);
                try
                {
                    return Action((Actions)action, helper);

                }
                catch (Exception ex)
                {
                    ApiUtility.ThrowEx("Unpredictable Error " + ex.Message, ex);
                }


            }
            if (DisableSecurity || ApiUtility.CheckSecurity())
            {
                try
                {
                    var t = typeof(Helper);
                    var helper = (Helper)t.Assembly.CreateInstance(t.FullName);
                    if (_HelperForPostFile == null)
                    {
                        if (HttpContext.Current.Request.Url.Query.Length > 0)
                        {
                            string query = HttpContext.Current.Server.UrlDecode(HttpContext.Current.Request.Url.Query).Substring(1);
                            if (!query.StartsWith("{"))
                            {
                                query = QueryAsJson();
                            }
                            // Same query handling as Get(): JSON if the text starts with "{",
                            // otherwise QueryAsJson.
                            helper = Newtonsoft.Json.JsonConvert.DeserializeObject<Helper>(query);
                        }
                    }
                    else
                        helper = _HelperForPostFile;
                    return Upload(id, helper);

                }
                catch (Exception ex)
                {
                    ApiUtility.ThrowEx("Unpredictable Error " + ex.Message, ex);
                }
            }
            ApiUtility.ThrowEx("Unknown Error", null);
            throw new NotImplementedException();
        }
        public dynamic Post(Model model)
        {
            if (DisableSecurity || ApiUtility.CheckSecurity())
            {
                try
                {
                    return Insert(model);

                }
                catch (Exception ex)
                {
                    ApiUtility.ThrowEx("Unpredictable Error " + ex.Message, ex);
                }
            }
            ApiUtility.ThrowEx("Unknown Error", null);
            throw new NotImplementedException();
        }
        /// <summary>
        /// Same enum mapping as Post(Iden), but with no try, so hook exceptions propagate directly
        /// instead of through ThrowEx.
        /// </summary>
        public dynamic Patch(int id, Helper helper)
        {
            if (DisableSecurity || ApiUtility.CheckSecurity())
            {
                dynamic act = 0;
                act = Enum.ToObject(typeof(Actions), id);
                return Action((Actions)act, helper);

            }
            else
            {
                ApiUtility.ThrowEx("Unknown Error", null);
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Hook exceptions propagate directly, as in Patch(int).
        /// </summary>
        public dynamic Patch(Guid id, Helper helper)
        {
            if (DisableSecurity || ApiUtility.CheckSecurity())
            {
                return ActionKey(id, helper);
            }
            else
            {
                ApiUtility.ThrowEx("Unknown Error", null);
                throw new NotImplementedException();
            }
        }
    }
    /// <summary>
    /// Controller of Api
    /// </summary>
    public class ApiFace<T, Model, Filter, Helper, Actions, Iden> where T : ApiBaseController<Model, Filter, Helper, Actions, Iden>
        where Model : class
    {
        public T Controller { get; set; }
        /// <summary>
        /// T is created by full name from its own assembly and needs a public parameterless
        /// constructor. Security is disabled, so in-process calls never run CheckSecurity.
        /// </summary>
        public ApiFace()
        {
            var t = typeof(T);
            Controller = (T)t.Assembly.CreateInstance(t.FullName);
            Controller.DisableSecurity = true;
        }
        //Search
        public IEnumerable<Model> Search(Filter f)
        {
            // The filter stays on the controller, so a later Get() on the same controller reuses
            // it.
            Controller._Filter = f;
            return Controller.Get();
        }
        //Detail
        public Model Detail(Iden id)
        {
            return Controller.Get(id);
        }
        //Upload
        public dynamic Upload(Iden id, Helper helper)
        {
            // A non-null helper makes Post(id) skip the body branch and call Upload with this
            // helper.
            Controller._HelperForPostFile = helper;
            return Controller.Post(id);
        }
        //Insert
        public dynamic Insert(Model model)
        {
            return Controller.Post(model);
        }
        //Update
        public dynamic Update(Iden id, Model model)
        {
            return Controller.Put(id, model);
        }
        //Remove
        public dynamic Remove(Iden id)
        {
            return Controller.Delete(id);
        }
        //Action
        public dynamic Action(int action, Helper helper)
        {
            // The int goes to Patch(int), which maps it to the Actions member with that value.
            return Controller.Patch(action, helper);
        }

        //Action
        public dynamic KeyAction(Guid action, Helper helper)
        {
            // The Guid goes to Patch(Guid) and then ActionKey.
            return Controller.Patch(action, helper);
        }
    }
}
