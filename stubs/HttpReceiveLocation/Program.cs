// Stand-in for the HTTP receive location that SigmaJoFotraWS posts its messages to: not part of
// the service. It listens on the prefix given on its command line, prints the path, Content-Type
// and body of each POST it receives and answers 200. Ctrl+C or SIGTERM stops it.
using System;
using System.IO;
using System.Net;

namespace HttpReceiveLocation
{
    static class Program
    {
        static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Listening on " + args[0]);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                if (context.Request.HttpMethod == "POST")
                {
                    string body = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding).ReadToEnd();
                    Console.WriteLine("POST " + context.Request.Url.AbsolutePath + " Content-Type: " + context.Request.ContentType);
                    Console.WriteLine(body);
                }
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
        }
    }
}
