// Stand-in for the plug-in web service (MSPluginWebService/resources/MSPluginWS) that the add-in's
// DMRepoDAL talks to. It answers only the calls DMRepoDAL makes, the way DMRepoDAL reads them, and
// does the work in memory: users, projects, contacts and look-ups come from data.xml beside it;
// created issues and RFIs, uploaded documents, revisions and attachments are kept and served back.
// Usage: MSPluginWS <port>   (listens on 127.0.0.1 only)
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml.Linq;

namespace MSPluginWS
{
    static class Program
    {
        public const string ServicePath = "/MSPluginWebService/resources/MSPluginWS/";
        public const string WebPath = "/MSPluginWebService/web/";

        static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: MSPluginWS <port>");
                return 2;
            }
            var service = new Service(XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml")));
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + ServicePath);
            listener.Prefixes.Add("http://127.0.0.1:" + port + WebPath);
            listener.Start();
            Console.WriteLine("MSPluginWS listening on http://127.0.0.1:" + port + ServicePath);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => service.Handle(context));
            }
        }
    }
}
