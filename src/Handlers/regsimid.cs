/*
 * Talks to the Sim ID server over HTTP with JSON; its base address is the appSetting SimIdServerUrl.
 * Each call runs in the background and answers through the form: SendInfo with the new Sim ID,
 * ReceiveSimInfo with a sim's record and ReceiveLoginInfo with the technician. A refused request
 * answers "err1", a server error "err2" and any other failure "err3"; a login that can't reach the
 * server answers "err4".
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Systool3
{
    class regsimid
    {
        /// <summary>
        /// One HttpClient is shared by every instance. A request that runs past 10 seconds throws,
        /// which is answered as err3, or as err4 in Login.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        /// <summary>
        /// Form callbacks are made from a thread-pool thread, not from the thread that made the
        /// call.
        /// </summary>
        Form1 form;

        public regsimid(Form1 owner)
        {
            form = owner;
        }

        private static string BaseUrl
        {
            get { return (ConfigurationManager.AppSettings["SimIdServerUrl"] ?? "").TrimEnd('/') + "/"; }
        }

        private static async Task<HttpResponseMessage> Send(HttpMethod method, string route, object body = null)
        {
            HttpRequestMessage request = new HttpRequestMessage(method, BaseUrl + route);
            // A call without a body, such as the GET in SendSimID, sends no content. A body is
            // serialized with the property names as written, e.g. {"username":...,"password":...}.
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return await client.SendAsync(request).ConfigureAwait(false);
        }

        private static string ErrorOf(HttpResponseMessage response)
        {
            // Called only for unsuccessful responses, so 404 gives err1 and 503 gives err2. Every
            // failing code below 500 counts as refused.
            return (int)response.StatusCode >= 500 ? "err2" : "err1";
        }

        public void RegisterNewSimId(string name, string teamviewerID, string salesforceID, int userID, int orgID)
        {
            Task.Run(async () =>
            {
                try
                {
                    var response = await Send(HttpMethod.Post, "sims", new { name, teamviewerID, salesforceID, userID, orgID });
                    if (!response.IsSuccessStatusCode) { form.SendInfo(ErrorOf(response)); return; }
                    JObject answer = JObject.Parse(await response.Content.ReadAsStringAsync());
                    // If a success body has no simID property, answer["simID"] is null, ToString
                    // throws, and the catch answers err3.
                    form.SendInfo(answer["simID"].ToString());
                }
                catch (Exception)
                {
                    // Connection failures, timeouts and unparsable JSON all end up here.
                    form.SendInfo("err3");
                }
            });
        }

        public void SendSimID(string simID)
        {
            Task.Run(async () =>
            {
                try
                {
                    // Escaping keeps the ID as one path segment: "a/b" is sent as "sims/a%2Fb".
                    var response = await Send(HttpMethod.Get, "sims/" + Uri.EscapeDataString(simID));
                    // On success the raw body is passed on unparsed, so the form must tell a
                    // record from the err codes by its text.
                    form.ReceiveSimInfo(response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : ErrorOf(response));
                }
                catch (Exception)
                {
                    form.ReceiveSimInfo("err3");
                }
            });
        }

        public void SendSaveData(SaveInfo saved, string simID, string userID)
        {
            Task.Run(async () =>
            {
                try
                {
                    // The response is never checked and exceptions are dropped, so the form gets
                    // no answer from a save.
                    await Send(HttpMethod.Post, "sims/" + Uri.EscapeDataString(simID) + "/saves", new { userID, save = saved });
                }
                catch (Exception)
                {
                }
            });
        }

        public void Login(string username, string password)
        {
            Task.Run(async () =>
            {
                try
                {
                    var response = await Send(HttpMethod.Post, "login", new { username, password });
                    // Codes map differently here than in the other calls. 401 gives err1 and 5xx
                    // gives err2. Any other failure, such as 403, gives err3 with the code ("403")
                    // as a second argument, and err4 covers every exception.
                    if (response.IsSuccessStatusCode)
                        form.ReceiveLoginInfo(await response.Content.ReadAsStringAsync());
                    else if (response.StatusCode == HttpStatusCode.Unauthorized)
                        form.ReceiveLoginInfo("err1");
                    else if ((int)response.StatusCode >= 500)
                        form.ReceiveLoginInfo("err2");
                    else
                        form.ReceiveLoginInfo("err3", ((int)response.StatusCode).ToString());
                }
                catch (Exception)
                {
                    form.ReceiveLoginInfo("err4");
                }
            });
        }
    }
}
