// Stand-in for the Cimetrix CIMControlFramework host (Notifications), which can't be had: the
// services that components register, the requests the host posts to them, their responses and
// the published notifications.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Cimetrix.Library;
using Cimetrix.Value;

namespace Cimetrix.CimControlFramework.Notifications
{
    public enum ResponseCode
    {
        Acknowledge,
        OK,
        Failed,
        Rejected,
        Accepted
    }

    public static class ServiceComponentLocation
    {
        public const string None = "none";
    }

    public class Request
    {
        public Request(string component, string service, IDictionary<string, CxValue> parameters)
        {
            Component = component;
            Service = service;
            Parameters = parameters;
            Responses = new List<Response>();
        }

        public string Component { get; private set; }

        public string Service { get; private set; }

        public IDictionary<string, CxValue> Parameters { get; private set; }

        public List<Response> Responses { get; private set; }
    }

    public class Response
    {
        public Response(Request request, ResponseCode code, string text)
            : this(request, code, text, new Dictionary<string, string>())
        {
        }

        public Response(Request request, ResponseCode code, string text, Dictionary<string, string> data)
        {
            Request = request;
            Code = code;
            Text = text;
            Data = data;
        }

        public Request Request { get; private set; }

        public ResponseCode Code { get; private set; }

        public string Text { get; private set; }

        public Dictionary<string, string> Data { get; private set; }

        public override string ToString()
        {
            return string.Join(" ", new[] { "Response", Request.Component + "." + Request.Service, Code.ToString(), Text }
                .Concat(Data.Select(d => d.Key + "=" + d.Value)));
        }
    }

    public class RequestPostedEventArgs : EventArgs
    {
        public RequestPostedEventArgs(Request request)
        {
            Request = request;
        }

        public Request Request { get; private set; }
    }

    public interface INotificationClientService
    {
        void RegisterService(string component, string service, string location, string description, EventHandler<RequestPostedEventArgs> handler);

        void PostResponse(Response response);

        /// <summary>
        /// Posts a request to a registered service and returns the responses its handler posted;
        /// a request whose handler throws is answered Rejected.
        /// </summary>
        List<Response> PostRequest(string component, string service, IDictionary<string, CxValue> parameters);

        void Listen(string publisher, Action<string, string> listener);

        void PostNotification(string publisher, string method, string data);
    }

    public class NotificationClientService : INotificationClientService
    {
        private readonly ConcurrentDictionary<string, EventHandler<RequestPostedEventArgs>> mServices = new ConcurrentDictionary<string, EventHandler<RequestPostedEventArgs>>();
        private readonly ConcurrentDictionary<string, Action<string, string>> mListeners = new ConcurrentDictionary<string, Action<string, string>>();

        public void RegisterService(string component, string service, string location, string description, EventHandler<RequestPostedEventArgs> handler)
        {
            mServices[component + "." + service] = handler;
        }

        public void PostResponse(Response response)
        {
            lock (response.Request.Responses)
            {
                response.Request.Responses.Add(response);
            }
            Console.WriteLine(response);
        }

        public List<Response> PostRequest(string component, string service, IDictionary<string, CxValue> parameters)
        {
            EventHandler<RequestPostedEventArgs> handler;
            if (!mServices.TryGetValue(component + "." + service, out handler))
            {
                throw new ArgumentException("No service " + component + "." + service + " is registered.");
            }
            Request request = new Request(component, service, parameters);
            try
            {
                handler(this, new RequestPostedEventArgs(request));
            }
            catch (Exception e)
            {
                PostResponse(new Response(request, ResponseCode.Rejected, e.Message));
            }
            return request.Responses;
        }

        public void Listen(string publisher, Action<string, string> listener)
        {
            mListeners.AddOrUpdate(publisher, listener, (name, listeners) => listeners + listener);
        }

        public void PostNotification(string publisher, string method, string data)
        {
            Action<string, string> listeners;
            if (mListeners.TryGetValue(publisher, out listeners))
            {
                listeners(method, data);
            }
        }
    }

    /// <summary>
    /// Posts notifications under its name to whoever listens on that name.
    /// </summary>
    public class Publisher
    {
        private readonly string mName;

        public Publisher(string name)
        {
            mName = name;
        }

        public void PostNotification(string method, string data)
        {
            ServiceLocator<INotificationClientService, NotificationClientService>.Service.PostNotification(mName, method, data);
        }
    }
}
